/*
 * Holds contact channels, a logo reference and a merchant-status flag as plain settable properties
 * with no logic.
 */
namespace AcademyMobileApp.Models
{
    public class ContactWays
    {
        public string Tell { get; set; }
        public string Email { get; set; }
        public string Telegram { get; set; }
        public string Instagram { get; set; }
        public string Logo { get; set; }
        public bool MerchantStatus { get; set; }
    }
}
