namespace AcademyMobileApp.Models
{
    /// <summary>
    /// MenuPage and MainPage name the same items differently; each pair shares its value.
    /// </summary>
    public enum MenuItemType
    {
        Home = 0,
        Browse = 0,
        AboutUs = 1,
        About = 1,
        PhotoGallery = 2,
        Register = 3,
        CreateAccount = 3,
        ContactUs = 4,
        ContacUs = 4,
        Loguot = 5,
        Logout = 5,
        Courses = 6,
        CourseItems = 6,
        Department = 7,
        Panel = 8,
        Login = 9
    }
}
