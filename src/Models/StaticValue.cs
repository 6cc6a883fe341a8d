/*
 * Public static, non-readonly fields shared app-wide; TeacherService prefixes every request path
 * with WebServiceDomain.
 */
namespace AcademyMobileApp.Models
{
   public static class StaticValue
    {
        public static string WebServiceDomain = "https://api.school-host.example";
        public static string WebSiteDomain = "https://api.school-host.example";
        public static int PaymentType = 2;
    }
}
