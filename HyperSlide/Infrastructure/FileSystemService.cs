/*
 * Wraps System.IO file and directory calls for the store and the importers. Reads return an empty
 * string for a blank or missing path, writes create the parent folder first, and deleting a blank
 * or missing file does nothing. Listing and renaming let System.IO errors through.
 */
using HyperSlide.Core.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace HyperSlide.Infrastructure
{
    public class FileSystemService : IFileSystemService
    {
        public bool FileExists(string filePath)
        {
            return File.Exists(filePath);
        }

        public string ReadText(string path)
        {
            // JsonStoreRepository treats this empty result as "no database yet" and starts a new
            // one.
            if(string.IsNullOrWhiteSpace(path) || File.Exists(path) == false)
            {
                return string.Empty;
            }

            return File.ReadAllText(path);
        }

        /// <summary>
        /// The parent folder is cut from the path and created first, so the first save into a new
        /// store folder does not fail.
        /// </summary>
        public void WriteText(string path, string text)
        {
            var folder = extractDirectory(path);
            CreateDirectoryIfNotExists(folder);
            File.WriteAllText(path, text);     
        }

        public void CreateDirectoryIfNotExists(string path)
        {
            if(string.IsNullOrWhiteSpace(path))
            {
                return;
            }

            if(Directory.Exists(path) == false)
            {
                Directory.CreateDirectory(path);
            }
        }

        public IEnumerable<string> GetDirectoryFileList(string path)
        {
            // Sorted by name as Windows lists them, since slides are built in this order.
            return Directory.EnumerateFiles(path).OrderBy(file => file, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// File.Move throws if the target already exists or the source is missing.
        /// </summary>
        public void RenameFile(string oldFilePath, string newFilePath)
        {
            File.Move(oldFilePath, newFilePath);
        }

        public void DeleteFile(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath) ||
                FileExists(filePath) == false)
            {                
                return;
            }

            File.Delete(filePath);
        }

        /// <summary>
        /// Only the platform separator is searched, so a path written with the other slash is cut
        /// in the wrong place.
        /// </summary>
        private string extractDirectory(string path)
        {
            // Cuts at the last platform separator, e.g. "C:\\a\\b.json" gives "C:\\a" on Windows; a
            // path with no separator makes Substring throw.
            return path.Substring(0, path.LastIndexOf(Path.DirectorySeparatorChar));
        }
    }
}
