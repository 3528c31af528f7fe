// Stand-in for the vendor's zip helper (SymeZa.eZip), which can't be had: it extracts a whole zip
// into a folder with System.IO.Compression. See README.md, "stubs/".
using System.IO;
using System.IO.Compression;

namespace SymeZa
{
    public static class eZip
    {
        /// <summary>Extracts every entry of the zip under the folder, keeping the entries' folders when asked.</summary>
        public static void ExplodirTodoArquivoZIP(string arquivoZip, string pastaDestino, bool sobrescrever, bool manterPastas)
        {
            using (var zip = ZipFile.OpenRead(arquivoZip))
            {
                foreach (var entry in zip.Entries)
                {
                    if (string.IsNullOrEmpty(entry.Name))
                    {
                        continue;
                    }

                    var destino = Path.GetFullPath(Path.Combine(pastaDestino, manterPastas ? entry.FullName : entry.Name));
                    if (!destino.StartsWith(Path.GetFullPath(pastaDestino)))
                    {
                        throw new InvalidDataException(entry.FullName);
                    }

                    Directory.CreateDirectory(Path.GetDirectoryName(destino));
                    entry.ExtractToFile(destino, sobrescrever);
                }
            }
        }
    }
}
