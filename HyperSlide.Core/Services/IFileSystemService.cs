/*
 * File and folder operations used by the importer and the audio recorder.
 */
using System.Collections.Generic;


namespace HyperSlide.Core.Services
{
    public interface IFileSystemService
    {
        string ReadText(string path);
        void WriteText(string path, string text);
        void CreateDirectoryIfNotExists(string path);
        /// <summary>
        /// The importer makes one slide per returned path, in the order returned.
        /// </summary>
        IEnumerable<string> GetDirectoryFileList(string path);
        void RenameFile(string oldFilePath, string newFilePath);
        void DeleteFile(string filePath);
        bool FileExists(string filePath);
    }
}
