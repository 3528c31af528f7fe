// Stand-in for the vendor's command executor (SymeZa.ExecutorDeComandos.exe), which can't be had:
// it carries out the command file AutoUpdateManager writes, then ends. See README.md, "stubs/".
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace SymeZa.ExecutorDeComandos
{
    public static class Program
    {
        /// <summary>
        /// args[0]: the command file. Its &lt;comando id="..."&gt; elements run in order: copiar
        /// (origem to destino), executarArquivo (arquivo with parametros), deletar (destino).
        /// </summary>
        public static int Main(string[] args)
        {
            foreach (var comando in XElement.Load(args[0]).Elements("comando"))
            {
                string Parametro(string id) => comando.Elements("parametro").FirstOrDefault(p => (string)p.Attribute("id") == id)?.Attribute("valor")?.Value;

                switch ((string)comando.Attribute("id"))
                {
                    case "copiar":
                        Directory.CreateDirectory(Path.GetDirectoryName(Parametro("destino")));
                        Copiar(Parametro("origem"), Parametro("destino"));
                        break;
                    case "executarArquivo":
                        Process.Start(new ProcessStartInfo(Parametro("arquivo"), Parametro("parametros") ?? string.Empty) { UseShellExecute = false });
                        break;
                    case "deletar":
                        if (Directory.Exists(Parametro("destino"))) Directory.Delete(Parametro("destino"), true);
                        else if (File.Exists(Parametro("destino"))) File.Delete(Parametro("destino"));
                        break;
                }
            }

            return 0;
        }

        /// <summary>The program being replaced may still be ending: a locked file is tried again for a while.</summary>
        private static void Copiar(string origem, string destino)
        {
            for (var tentativa = 1; ; tentativa++)
            {
                try
                {
                    File.Copy(origem, destino, true);
                    return;
                }
                catch (IOException) when (tentativa < 20)
                {
                    Thread.Sleep(500);
                }
            }
        }
    }
}
