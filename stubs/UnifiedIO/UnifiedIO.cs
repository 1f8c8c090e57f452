// Stand-in for UnifiedIO (Asset Store file-IO library, UnifiedIO namespace): directory creation and
// text writes handed on to System.IO. Every path is taken under the app's data folder,
// <temp>/bdd-data ("/games" is <temp>/bdd-data/games); a path that leaves that folder is refused.
using System;

namespace UnifiedIO
{
    public static class Directory
    {
        public static void Create(string path)
        {
            System.IO.Directory.CreateDirectory(DataPath.Map(path));
        }
    }

    public static class File
    {
        public static void WriteText(string path, string text)
        {
            System.IO.File.WriteAllText(DataPath.Map(path), text);
        }
    }

    internal static class DataPath
    {
        private static readonly string Root =
            System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bdd-data"));

        public static string Map(string path)
        {
            if (path == null) throw new ArgumentNullException("path");
            string full = System.IO.Path.GetFullPath(System.IO.Path.Combine(Root, path.TrimStart('/', '\\')));
            if (full != Root && !full.StartsWith(Root + System.IO.Path.DirectorySeparatorChar, StringComparison.Ordinal))
                throw new ArgumentException("UnifiedIO: path leaves the data folder: " + path, "path");
            return full;
        }
    }
}
