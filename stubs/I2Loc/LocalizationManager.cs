// Stand-in for I2 Localization (I2.Loc namespace): the current language and the terms data the client
// ships, a text file of `term<TAB>text` lines ('#' starts a comment line, "\n" in a text is a line break).
using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static string termsFile;
        private static Dictionary<string, string> terms;

        public static string CurrentLanguage { get; set; } = "English";

        /// <summary>
        /// Path of the terms file; set by a host or test. When not set, Localization/terms.tsv under the
        /// current directory is used, else 002_Assets/Localization/terms.tsv in it or a parent directory.
        /// Setting it makes the next look-up load the new file.
        /// </summary>
        public static string TermsFile
        {
            get { return termsFile; }
            set { termsFile = value; terms = null; }
        }

        internal static string Lookup(string term)
        {
            if (terms == null) terms = Load(termsFile ?? FindTermsFile());
            string text;
            return term != null && terms.TryGetValue(term, out text) ? text : null;
        }

        private static string FindTermsFile()
        {
            string dir = Directory.GetCurrentDirectory();
            string local = Path.Combine(dir, "Localization", "terms.tsv");
            if (File.Exists(local)) return local;
            for (; dir != null; dir = Path.GetDirectoryName(dir))
            {
                string candidate = Path.Combine(dir, "002_Assets", "Localization", "terms.tsv");
                if (File.Exists(candidate)) return candidate;
            }
            return null;
        }

        private static Dictionary<string, string> Load(string path)
        {
            var result = new Dictionary<string, string>();
            if (path == null || !File.Exists(path))
            {
                Console.WriteLine("I2.Loc: no terms file found (" + (path ?? "Localization/terms.tsv") + "); every term is unknown");
                return result;
            }
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.TrimEnd('\r');
                if (line.Length == 0 || line[0] == '#') continue;
                int tab = line.IndexOf('\t');
                string term = tab < 0 ? line : line.Substring(0, tab);
                string text = tab < 0 ? string.Empty : line.Substring(tab + 1).Replace("\\n", "\n");
                result[term] = text;
            }
            return result;
        }
    }
}
