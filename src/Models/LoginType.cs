/*
 * The explicit values 1 and 2 leave 0, the default, matching neither role.
 */
namespace AcademyMobileApp.Models
{
    public enum LoginType
    {
        Student = 1,
        Teacher = 2
    }
}
