/*
 * Splits a file path into its name parts once, at construction, with System.IO.Path, and keeps
 * them beside a root directory.
 */
using System.IO;

namespace ValreDex.Model.Download.Models
{
    public class DownloadFile
    {
        public string FilePath { get; }
        public string Extension { get; }
        public string FileName { get; }
        public string FileNameWithoutExtension { get; }
        public string RootDirectory { get; }

        /// <summary>
        /// Example: "a/b/setup.zip" gives Extension ".zip", FileName "setup.zip" and
        /// FileNameWithoutExtension "setup"; the root directory is stored unchecked.
        /// </summary>
        public DownloadFile(string filePath, string rootDirectory)
        {
            FilePath = filePath;
            Extension = Path.GetExtension(filePath);
            FileName = Path.GetFileName(filePath);
            FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
            RootDirectory = rootDirectory;
        }
    }
}
