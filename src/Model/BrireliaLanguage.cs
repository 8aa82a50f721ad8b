/*
 * Describes a selectable UI language by its code, a localized display name and a flag emoji.
 * English is the fallback for any code other than "it" or "en".
 */
using System.Collections.Generic;
using ZalraVex.Languages;

namespace ZalraVex.Model
{
    public class BrireliaLanguage
    {
        public string Code { get; }

        public string Name { get; }

        public string Flag { get; }

        /// <summary>
        /// Joins flag and name with one space, for pickers that show both.
        /// </summary>
        public string CompleteName => Flag + " " + Name;

        public BrireliaLanguage(string code)
        {
            Code = code;
            Name = GetName(code);
            Flag = GetFlag(code);
        }

        private string GetName(string code)
        {
            switch (code)
            {
                case "it":
                    return Lang.Italian;
                case "en":
                    return Lang.English;
            }
            // Any unlisted code, including null, falls through the switch and yields the English
            // name; GetFlag does the same with the English flag.
            return Lang.English;
        }

        private string GetFlag(string code)
        {
            switch (code)
            {
                case "it":
                    return "🇮🇹";
                case "en":
                    return "🇬🇧";
            }
            return "🇬🇧";
        }

        /// <summary>
        /// Creates new instances on each read, with Italian listed first.
        /// </summary>
        public static List<BrireliaLanguage> AvailableLanguages => new List<BrireliaLanguage>
        {
            new BrireliaLanguage("it"),
            new BrireliaLanguage("en")
        };
    }
}
