// Small working replacement for the I2 Localization plug-in, written from the game's calls: terms
// from the game's terms file (Resources/I2Languages.csv, Key,English), parameters filled from the
// registered params managers, Localize components writing into their text. Not I2's code.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;

namespace I2.Loc
{
    public interface ILocalizationParamsManager
    {
        string GetParameterValue(string Param);
    }

    public class TermData
    {
        /// <summary>
        /// This array holds a single entry, the English text from the terms file. I2 keeps one
        /// entry per configured language.
        /// </summary>
        public string[] Languages;
    }

    public static class LocalizationManager
    {
        public static List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();

        static Dictionary<string, string> s_Terms;

        static Dictionary<string, string> Terms
        {
            get
            {
                if (s_Terms != null) return s_Terms;
                s_Terms = new Dictionary<string, string>();
                TextAsset source = Resources.Load<TextAsset>("I2Languages");
                foreach (string line in (source?.text ?? string.Empty).Split('\n').Skip(1))
                {
                    List<string> fields = SplitCsv(line.TrimEnd('\r'));
                    if (fields.Count >= 2 && fields[0] != string.Empty) s_Terms[fields[0]] = fields[1];
                }
                return s_Terms;
            }
        }

        static List<string> SplitCsv(string line)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); i++; }
                else if (c == '"') quoted = !quoted;
                else if (c == ',' && !quoted) { fields.Add(field.ToString()); field.Clear(); }
                else field.Append(c);
            }
            fields.Add(field.ToString());
            return fields;
        }

        public static TermData GetTermData(string term)
        {
            return term != null && Terms.TryGetValue(term, out string english) ? new TermData { Languages = new[] { english } } : null;
        }

        /// <summary>The English text with each {[NAME]} filled by the first params manager that knows NAME; null for an unknown term.</summary>
        public static string GetTranslation(string Term)
        {
            TermData data = GetTermData(Term);
            if (data == null) return null;
            string text = data.Languages[0].Replace("\\n", "\n");
            int start;
            while ((start = text.IndexOf("{[")) >= 0)
            {
                int end = text.IndexOf("]}", start);
                if (end < 0) break;
                string param = text.Substring(start + 2, end - start - 2);
                string value = ParamManagers.ToList().Select(m => m.GetParameterValue(param)).FirstOrDefault(v => v != null);
                if (value == null) break;
                text = text.Substring(0, start) + value + text.Substring(end + 2);
            }
            return text;
        }

        /// <summary>
        /// Force is ignored here, and every Localize component found is refreshed on each call,
        /// while I2 uses Force to relocalize even when the language has not changed.
        /// </summary>
        public static void LocalizeAll(bool Force = false)
        {
            foreach (Localize localize in Engine.Find<Localize>()) localize.OnLocalize();
        }
    }

    [System.Serializable]
    public struct LocalizedString
    {
        public string mTerm;

        public static implicit operator LocalizedString(string term) { return new LocalizedString { mTerm = term }; }
        public static implicit operator string(LocalizedString s) { return s.ToString(); }
        public override string ToString() { return LocalizationManager.GetTranslation(mTerm); }
    }

    public class Localize : MonoBehaviour
    {
        public string mTerm;

        public string Term
        {
            get { return mTerm; }
            set { SetTerm(value); }
        }

        public void SetTerm(string primary)
        {
            mTerm = primary;
            OnLocalize();
        }

        void OnEnable() { OnLocalize(); }

        internal void OnLocalize()
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            string translation = LocalizationManager.GetTranslation(mTerm);
            // Only a TextMeshProUGUI on the same object receives the translation in this stub. I2
            // can also write into other targets, such as legacy UI Text or 3D TextMeshPro.
            TextMeshProUGUI label = GetComponent<TextMeshProUGUI>();
            if (translation != null && label != null) label.text = translation;
        }
    }
}
