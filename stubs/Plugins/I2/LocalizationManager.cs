// Stands in for I2 Localization (I2.Loc): LocalizationManager, TermData and ScriptLocalization.
// The terms are the game's data, Resources/I2Languages.csv (Key, then one column a language),
// loaded once; an empty cell falls back to the first language; a missing term translates to null.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public class TermData
    {
        public string Term;
        public string[] Languages;
    }

    public static class LocalizationManager
    {
        private static List<string> languages;
        private static Dictionary<string, TermData> terms;
        private static List<string> termOrder;
        private static string current;
        internal static readonly List<Localize> Active = new List<Localize>();

        static LocalizationManager()
        {
            EngineHost.ResetHooks += () =>
            {
                languages = null;
                current = null;
                Active.Clear();
            };
        }

        public static string CurrentLanguage
        {
            get
            {
                Load();
                return current;
            }
            set
            {
                Load();
                if (value == current || !languages.Contains(value))
                {
                    return;
                }
                current = value;
                foreach (Localize localize in Active.ToArray())
                {
                    if (localize != null)
                    {
                        localize.OnLocalize();
                    }
                }
            }
        }

        public static string GetTranslation(string Term)
        {
            Load();
            TermData data;
            if (Term == null || !terms.TryGetValue(Term, out data))
            {
                return null;
            }
            string text = data.Languages[languages.IndexOf(current)];
            return string.IsNullOrEmpty(text) ? data.Languages[0] : text;
        }

        /// <summary>
        /// SkipDisabled is ignored, so every language column is returned.
        /// </summary>
        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            Load();
            return new List<string>(languages);
        }

        public static TermData GetTermData(string term)
        {
            Load();
            TermData data;
            return term != null && terms.TryGetValue(term, out data) ? data : null;
        }

        public static List<string> GetTermsList(string Category = null)
        {
            Load();
            return Category == null ? new List<string>(termOrder) : termOrder.FindAll(t => t.StartsWith(Category + "/"));
        }

        /// <summary>
        /// Only an exact name matches here, because AllowDiscartingRegion, Initialize and
        /// SkipDisabled are ignored; I2 with AllowDiscartingRegion can also match a language that
        /// differs only in its region.
        /// </summary>
        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true)
        {
            Load();
            return Language != null && languages.Contains(Language);
        }

        private static void Load()
        {
            if (languages != null)
            {
                return;
            }
            languages = new List<string>();
            terms = new Dictionary<string, TermData>();
            termOrder = new List<string>();
            TextAsset asset = Resources.Load<TextAsset>("I2Languages");
            List<List<string>> rows = asset == null ? new List<List<string>>() : ParseCsv(asset.text);
            if (rows.Count > 0)
            {
                languages.AddRange(rows[0].GetRange(1, rows[0].Count - 1));
            }
            for (int r = 1; r < rows.Count; r++)
            {
                List<string> row = rows[r];
                if (row[0].Length == 0 || terms.ContainsKey(row[0]))
                {
                    continue;
                }
                string[] texts = new string[languages.Count];
                for (int i = 0; i < texts.Length; i++)
                {
                    texts[i] = i + 1 < row.Count ? row[i + 1] : string.Empty;
                }
                terms[row[0]] = new TermData { Term = row[0], Languages = texts };
                termOrder.Add(row[0]);
            }
            current = languages.Count > 0 ? languages[0] : null;
        }

        // RFC 4180 style: commas split cells, quoted cells may hold commas, "" and line breaks.
        private static List<List<string>> ParseCsv(string text)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        cell.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                }
                else if (c == '\n')
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else if (c != '\r')
                {
                    cell.Append(c);
                }
            }
            if (cell.Length > 0 || row.Count > 0)
            {
                row.Add(cell.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }

    public static class ScriptLocalization
    {
        public static string Get(string Term)
        {
            return LocalizationManager.GetTranslation(Term);
        }

        /// <summary>
        /// FixForRTL and maxLineLengthForRTL are ignored, so the text comes back as stored, where
        /// I2 can reorder it for right-to-left languages.
        /// </summary>
        public static string Get(string Term, bool FixForRTL, int maxLineLengthForRTL)
        {
            return LocalizationManager.GetTranslation(Term);
        }
    }
}
