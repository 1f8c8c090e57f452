// Stand-in for UnifiedIO (Asset Store file-IO library, UnifiedIO namespace): directories, listing their files,
// text reads and writes and deletes, handed on to System.IO. Every path is taken under the app's data folder, the
// folder BDD_DATA names, else <temp>/bdd-data ("/games" is <temp>/bdd-data/games); a path that leaves that
// folder is refused.
using System;

namespace UnifiedIO
{
    public static class Directory
    {
        public static void Create(string path)
        {
            System.IO.Directory.CreateDirectory(DataPath.Map(path));
        }

        public static bool Exists(string path)
        {
            return System.IO.Directory.Exists(DataPath.Map(path));
        }

        // The files in the directory, as paths under it ("/games/<name>").
        public static string[] GetFiles(string path)
        {
            string[] files = System.IO.Directory.GetFiles(DataPath.Map(path));
            for (int i = 0; i < files.Length; i++)
            {
                files[i] = path.TrimEnd('/') + "/" + System.IO.Path.GetFileName(files[i]);
            }
            return files;
        }
    }

    public static class File
    {
        public static void WriteText(string path, string text)
        {
            System.IO.File.WriteAllText(DataPath.Map(path), text);
        }

        public static string ReadText(string path)
        {
            return System.IO.File.ReadAllText(DataPath.Map(path));
        }

        // Deletes the file when there is one.
        public static void Delete(string path)
        {
            if (System.IO.File.Exists(DataPath.Map(path))) System.IO.File.Delete(DataPath.Map(path));
        }
    }

    internal static class DataPath
    {
        private static string Root
        {
            get
            {
                return System.IO.Path.GetFullPath(Environment.GetEnvironmentVariable("BDD_DATA")
                    ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bdd-data"));
            }
        }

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
