// Stand-in for the I2 Localization plug-in: terms and their translations read from the CSV text asset
// Resources/I2Languages.csv (header "Key,<language>,<language>..."; one row per term; quoted fields may hold
// commas, quotes and newlines). The chosen language is kept in PlayerPrefs "I2 Language". A view's label carries a
// Localize component naming its term.
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        /// <summary>The term in the current language; an empty cell falls back to the first language that has the term
        /// (I2's fallback for a missing translation); a term nobody holds comes back as "$term$".</summary>
        public static string Get(string term)
        {
            int lang;
            foreach (LanguageSource s in LocalizationManager.Sources)
                if (s.ContainsTerm(term) && (lang = s.mLanguages.IndexOf(LocalizationManager.CurrentLanguage)) >= 0)
                {
                    string[] texts = s.GetTermData(term).Languages;
                    return texts[lang].Length > 0 ? texts[lang] : System.Array.Find(texts, t => t.Length > 0) ?? "";
                }
            return "$" + term + "$";
        }
    }

    public static class LocalizationManager
    {
        const string PrefsKey = "I2 Language";
        static List<LanguageSource> s_Sources;
        static string s_Current;

        public static List<LanguageSource> Sources
        {
            get
            {
                if (s_Sources == null)
                {
                    s_Sources = new List<LanguageSource>();
                    var csv = Resources.Load<TextAsset>("I2Languages");
                    if (csv != null) s_Sources.Add(LanguageSource.FromCsv(csv.text));
                    else Debug.LogError("I2 Localization: Resources/I2Languages.csv not found");
                }
                return s_Sources;
            }
        }

        public static List<string> GetAllLanguages()
        {
            var all = new List<string>();
            foreach (LanguageSource s in Sources)
                foreach (string l in s.mLanguages)
                    if (!all.Contains(l)) all.Add(l);
            return all;
        }

        /// <summary>Starts as the saved choice, else the system language, else the first language.</summary>
        public static string CurrentLanguage
        {
            get
            {
                if (s_Current == null)
                {
                    List<string> all = GetAllLanguages();
                    string saved = PlayerPrefs.GetString(PrefsKey, ""), system = Application.systemLanguage.ToString();
                    s_Current = all.Contains(saved) ? saved : all.Contains(system) ? system : all.Count > 0 ? all[0] : "";
                }
                return s_Current;
            }
            set
            {
                if (!GetAllLanguages().Contains(value))
                {
                    Debug.LogError("I2 Localization: no language " + value);
                    return;
                }
                s_Current = value;
                PlayerPrefs.SetString(PrefsKey, value);
                foreach (Localize l in Object.FindObjectsOfType<Localize>()) l.OnLocalize();
            }
        }
    }

    /// <summary>Puts its term, in the current language, on the text of the widget beside it (NGUI's label, which the
    /// plug-in does not know by type) when it is enabled and when the language changes.</summary>
    public class Localize : MonoBehaviour
    {
        public string mTerm;

        void OnEnable() => OnLocalize();

        public void OnLocalize()
        {
            foreach (Component c in GetComponents<Component>())
            {
                PropertyInfo text = c.GetType().GetProperty("text", typeof(string));
                if (text != null && text.CanWrite)
                {
                    text.SetValue(c, ScriptLocalization.Get(mTerm));
                    return;
                }
            }
        }
    }

    public class TermData
    {
        public string Term;
        /// <summary>One translation per language of the source, in the source's language order.</summary>
        public string[] Languages;
    }

    public class LanguageSource
    {
        internal readonly List<string> mLanguages = new List<string>();
        readonly Dictionary<string, TermData> m_Terms = new Dictionary<string, TermData>();

        public bool ContainsTerm(string term) => term != null && m_Terms.ContainsKey(term);

        public TermData GetTermData(string term)
        {
            TermData t;
            return term != null && m_Terms.TryGetValue(term, out t) ? t : null;
        }

        internal static LanguageSource FromCsv(string text)
        {
            var src = new LanguageSource();
            List<List<string>> rows = ReadCsv(text);
            if (rows.Count == 0) return src;
            for (int i = 1; i < rows[0].Count; i++) src.mLanguages.Add(rows[0][i].Trim());
            for (int r = 1; r < rows.Count; r++)
            {
                List<string> row = rows[r];
                if (row.Count == 0 || row[0].Length == 0) continue;
                var t = new TermData { Term = row[0], Languages = new string[src.mLanguages.Count] };
                for (int i = 0; i < t.Languages.Length; i++) t.Languages[i] = i + 1 < row.Count ? row[i + 1] : "";
                src.m_Terms[t.Term] = t;
            }
            return src;
        }

        static List<List<string>> ReadCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    row.Add(field.ToString());
                    field.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else field.Append(c);
            }
            if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); rows.Add(row); }
            return rows;
        }
    }
}
