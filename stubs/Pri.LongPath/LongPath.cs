// Stand-in for the Pri.LongPath library; not the real library.
// Only the members the parts call, each handing on to System.IO.
using System;

namespace Pri.LongPath
{
    public static class Path
    {
        public static readonly char DirectorySeparatorChar = System.IO.Path.DirectorySeparatorChar;

        public static string Combine(string path1, string path2) => System.IO.Path.Combine(path1, path2);
        public static string GetFileName(string path) => System.IO.Path.GetFileName(path);
        public static string GetFullPath(string path) => System.IO.Path.GetFullPath(path);
    }

    public static class File
    {
        public static bool Exists(string path) => System.IO.File.Exists(path);
        public static void Copy(string sourceFileName, string destFileName, bool overwrite) => System.IO.File.Copy(sourceFileName, destFileName, overwrite);
        public static System.IO.FileStream Create(string path) => System.IO.File.Create(path);
        public static System.IO.FileStream OpenRead(string path) => System.IO.File.OpenRead(path);
    }

    public static class Directory
    {
        public static bool Exists(string path) => System.IO.Directory.Exists(path);
        public static System.IO.DirectoryInfo CreateDirectory(string path) => System.IO.Directory.CreateDirectory(path);
        public static string[] GetFileSystemEntries(string path) => System.IO.Directory.GetFileSystemEntries(path);
    }

    public class DirectoryInfo
    {
        private readonly System.IO.DirectoryInfo _info;

        public DirectoryInfo(string path)
        {
            _info = new System.IO.DirectoryInfo(path);
        }

        public string Name => _info.Name;
        public string FullName => _info.FullName;
        public DateTime CreationTime => _info.CreationTime;
        public DirectoryInfo Parent => _info.Parent == null ? null : new DirectoryInfo(_info.Parent.FullName);

        public DirectoryInfo[] GetDirectories() => Array.ConvertAll(_info.GetDirectories(), d => new DirectoryInfo(d.FullName));
        public System.IO.FileInfo[] GetFiles() => _info.GetFiles();
        public void Delete() => _info.Delete();
        public void Delete(bool recursive) => _info.Delete(recursive);
    }
}
