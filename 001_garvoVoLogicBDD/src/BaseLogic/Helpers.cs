using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace garvoVo.BaseLogic.Helpers
{
    public static class EmbeddedRessourceReader
    {
        /// <summary>
        /// Reads the lines of the resource embedded in the assembly under that name; throws if
        /// there is none.
        /// </summary>
        public static string[] ReadAllLinesFromEmbeddedRessource(string name, Assembly assembly)
        {
            Stream stream = assembly.GetManifestResourceStream(name);
            if (stream == null)
            {
                throw new FileNotFoundException("No embedded resource " + name, name);
            }
            var lines = new List<string>();
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lines.Add(line);
                }
            }
            return lines.ToArray();
        }
    }
}
