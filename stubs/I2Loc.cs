// Stand-in for the I2 Localization library (I2.Loc): the terms that the scripts read, each looked
// up in the game's language data (Resources/I2Languages.csv, shipped with the game's assembly).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, string[]> terms;
        static string[] languages;

        public static string CurrentLanguage { get; set; } = "English";

        /// <summary>
        /// The term's text in the current language, or null where the data has none.
        /// </summary>
        public static string GetTranslation(string term)
        {
            if (terms == null)
            {
                string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv"));
                languages = lines[0].Split(',');
                terms = lines.Skip(1).Where(line => line.Length > 0).Select(line => line.Split(',')).ToDictionary(cells => cells[0]);
            }
            int column = Array.IndexOf(languages, CurrentLanguage);
            return column > 0 && terms.TryGetValue(term, out string[] cells) && column < cells.Length ? cells[column] : null;
        }
    }

    public static class ScriptLocalization
    {
        public static string TNPCName_Lockjaw => LocalizationManager.GetTranslation("TNPCName_Lockjaw");
        public static string TNPC_Lockjaw => LocalizationManager.GetTranslation("TNPC_Lockjaw");
        public static string TNPC_Lockjaw_R1 => LocalizationManager.GetTranslation("TNPC_Lockjaw_R1");
    }
}
