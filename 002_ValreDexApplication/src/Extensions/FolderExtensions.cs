/*
 * Derives the "files" and "Install" subfolders of a components folder with Path.Combine, so
 * "C:\comp" gives "C:\comp\files".
 */
using System.IO;

namespace ValreDex.Application.Extensions
{
    internal static class FolderExtensions
    {        
        public static string FilesFolder(this string componentsFolder) => Path.Combine(componentsFolder, "files");

        public static string InstallFolder(this string componentsFolder) => Path.Combine(componentsFolder, "Install");
    }
}
