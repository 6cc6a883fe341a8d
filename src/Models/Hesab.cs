/*
 * Holds an entry's integer id plus its title, date, amount and type, all kept as strings.
 */
using System;

namespace AcademyMobileApp.Models
{
   public class Hesab
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Date { get; set; }
        public string Amount { get; set; }
        public string Type { get; set; }
    }
}
