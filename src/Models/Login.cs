/*
 * Carries login credentials; UserName, Password and LoginType are marked [Required] by
 * DataAnnotations, while Name, Pic and Token have no attribute and can stay unset.
 */
using System.ComponentModel.DataAnnotations;

namespace AcademyMobileApp.Models
{
    public class Login
    {
        public int Id { get; set; }
        [Required]
        public string UserName { get; set; }
        [Required]
        public string Password { get; set; }
        public string Name { get; set; }
        public string Pic{get;set;}
        public string Token { get; set; }
        [Required]
        public LoginType LoginType { get; set; }
    }
}
