namespace AcademyMobileApp.Models
{
   public static class StaticValue
    {
        public static string WebServiceDomain = "http://api.school-host.example";
        public static string WebSiteDomain = "http://api.school-host.example";
        public static int PaymentType = 2;
    }
}
