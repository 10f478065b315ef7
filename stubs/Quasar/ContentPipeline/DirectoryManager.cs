// Stand-in for the engine's Quasar.ContentPipeline.DirectoryManager: lists the XML assets of a
// folder of Content, by the names that ContentManager.Load takes.
using System;
using System.Collections.Generic;
using System.IO;

namespace Quasar.ContentPipeline
{
    public static class DirectoryManager
    {
        /// <summary>The folder of Content with that relative name.</summary>
        public static DirectoryInfo GetDirectory(string directory)
        {
            return new DirectoryInfo(directory);
        }

        public class DirectoryInfo
        {
            private readonly string directory;

            public DirectoryInfo(string directory)
            {
                this.directory = directory.TrimEnd('/', '\\');
            }

            /// <summary>The XML assets in the folder, in ordinal order of their names.</summary>
            public IEnumerable<FileInfo> GetFiles()
            {
                string[] names = Directory.GetFiles(Path.Combine(ContentManager.ContentRoot, directory), "*.xml");
                for (int i = 0; i < names.Length; i++)
                    names[i] = Path.GetFileNameWithoutExtension(names[i]);
                Array.Sort(names, StringComparer.Ordinal);
                List<FileInfo> files = new List<FileInfo>(names.Length);
                foreach (string name in names)
                    files.Add(new FileInfo(directory + "/" + name));
                return files;
            }
        }

        public class FileInfo
        {
            private readonly string fullPath;

            public FileInfo(string fullPath)
            {
                this.fullPath = fullPath;
            }

            /// <summary>The asset name relative to Content, without extension, as ContentManager.Load takes it.</summary>
            public string FullPath
            {
                get { return fullPath; }
            }
        }
    }
}
