// Stand-in for the I2 Localization package (I2.Loc.LocalizationManager): translations read from the game's
// term table, Terms.csv beside the game (columns Key, English, French).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static List<string[]> _rows;

        public static string CurrentLanguage { get; set; } = "English";

        /// <summary>The term in the current language; the term itself when the table lacks it.</summary>
        public static string GetTranslation(string term)
        {
            if (_rows == null)
                _rows = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Terms.csv")).Select(line => line.Split(',')).ToList();
            int column = Array.IndexOf(_rows[0], CurrentLanguage);
            var row = _rows.FirstOrDefault(r => r[0] == term);
            return row != null && column > 0 && column < row.Length ? row[column] : term;
        }
    }
}
