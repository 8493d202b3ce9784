/*
 * Plain data holder for one entry: a date, an integer and two text fields.
 */
using System;
using SQLite;

namespace MyDIY
{
    public class JournalEntry
    {
        
        public DateTime Date { get; set; }
        /// <summary>
        /// Text fields default to empty strings rather than null.
        /// </summary>
        public string Humeur { get; set; } = "";
        public int Envie { get; set; } 
        public string Note { get; set; } = "";
    }
}
