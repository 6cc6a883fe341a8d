/*
 * Holds string-typed id, title, text, picture and description values plus an ItemType
 * classification.
 */
using System;

namespace AcademyMobileApp.Models
{
    public class Item
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string Pic { get; set; }
        public string Description { get; set; }
        public ItemType Type { get; set; }
    }
}
