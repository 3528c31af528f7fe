using ValreDex.Application.Abstractions.Services;
using ValreDex.Application.Exceptions;
using ValreDex.Application.Exceptions.Errors;
using ValreDex.Data.Abstractions.Repositories;
using ValreDex.Infraestructure.Helpers;
using ValreDex.Model.Helpers;

using SymeZa;

using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace ValreDex.Infraestructure.Managers
{
    /// <summary>
    /// Checks for and applies updates. When an update is applied, the process ends inside
    /// UpdateDownloader.
    /// </summary>
    internal sealed class AutoUpdateManager
    {
        /// <summary>
        /// The update check at start: when the update service has a version newer than this
        /// program's, hands over to UpdateDownloader with the start's arguments. A failure is
        /// logged as CustomException&lt;UpdateErrors&gt; and the start goes on.
        /// </summary>
        public static async Task UpdateAtStartAsync(IUpdatesRepository updatesRepository, ILogServices logService, string[] args)
        {
            try
            {
                // Compares against the full four-part version string of the executing assembly.
                var update = await CheckNewVersionAsync(updatesRepository, Assembly.GetExecutingAssembly().GetName().Version.ToString());
                // UpdateDownloader ends this process, so start-up continues only when no update
                // was found or the update failed.
                if (update.HasNewVersion)
                    UpdateDownloader(update.FileUri, args);
            }
            catch (Exception ex)
            {
                var error = ex as CustomException<UpdateErrors> ?? new CustomException<UpdateErrors>(UpdateErrors.ErrorGettingUpdate, ex);
                logService.Log(error, null, null, null, error.Message);
            }
        }

        /// <summary>
        /// Asks the update service whether a version newer than the given one exists; no reply
        /// means none. Any failure becomes CustomException&lt;UpdateErrors&gt;.
        /// </summary>
        public static async Task<CheckNewVersionResult> CheckNewVersionAsync(IUpdatesRepository updatesRepository, string version)
        {
            try
            {
                var response = await updatesRepository.GetUpdateAsync(version);
                return new CheckNewVersionResult { HasNewVersion = response?.hasNewVersion ?? false, FileUri = response?.FileUri };
            }
            catch (Exception ex)
            {
                throw new CustomException<UpdateErrors>(UpdateErrors.ErrorGettingUpdate, ex);
            }
        }

        /// <summary>
        /// Downloads the zip, unpacks it to %TEMP%\ValreDex, writes the command file and hands over
        /// to the executor. Leftovers from an earlier attempt are removed first so stale files are
        /// not copied.
        /// </summary>
        public static void UpdateDownloader(string fileUri, string[] args = null)
        {
            //File that will be created in temporary folder
            string cmdFileName = Path.Combine(Path.GetTempPath(), "ValreDex.comandos");

            //File .zip that will be downloaded
            var zipFile = Path.Combine(Path.GetTempPath(), "ValreDex.zip");

            //Folder where the .zip will be uncompressed
            var updateFolder = Path.Combine(Path.GetTempPath(), "ValreDex");

            //Path from which the application is run.
            var destFolder = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);

            //Remove if exists all files from previous attempts
            if (File.Exists(cmdFileName))
            {
                File.Delete(cmdFileName);
            }

            if (File.Exists(zipFile))
            {
                File.Delete(zipFile);
            }

            if (Directory.Exists(updateFolder))
            {
                Directory.Delete(updateFolder, true);
            }

            Directory.CreateDirectory(updateFolder);

            // Download zip file
            const int maxRetries = 3;
            // At most three attempts. A non-success status counts as a failure just like an
            // exception, and after the third failure the last error's message is thrown.
            var retries = 0;

            while (retries < maxRetries)
            {
                try
                {
                    using (var httpClient = new HttpClient())
                    {
                        // A new client for each attempt. The 3-minute timeout covers the whole
                        // download.
                        httpClient.Timeout = TimeSpan.FromMinutes(3);
                        var response = httpClient.GetAsync(fileUri).Result;

                        if (response.IsSuccessStatusCode)
                        {
                            File.WriteAllBytes(zipFile, response.Content.ReadAsByteArrayAsync().Result);
                            break;
                        }
                        else
                        {
                            throw new Exception(response.StatusCode.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    retries++;
                    if (retries == maxRetries)
                    {
                        throw new Exception($"Failed to download after {maxRetries} retries. Last error: {ex.Message}");
                    }
                }
            }          

            SymeZa.eZip.ExplodirTodoArquivoZIP(zipFile, updateFolder, true, true);

            // Only the unpacked files are copied, so the zip is no longer needed.
            File.Delete(zipFile);

            //Creates command file to update process
            CreateCommandToCopy(updateFolder, destFolder, args).Save(cmdFileName);

            // Execute commands
            CommandsExecutor.Execute("\"" + cmdFileName + "\"");
        }

        /// <summary>
        /// Creates command file to update process
        /// </summary>
        /// <param name="sourceFolder">Source files to be copied</param>
        /// <param name="destFolder">Destination files</param>
        /// <param name="args">arguments from current exe to pass to the new executable</param>   
        /// <returns></returns>
        private static XElement CreateCommandToCopy(string sourceFolder, string destFolder, string[] args = null)
        {
            //Gets all files from folder directory
            var files = new DirectoryInfo(sourceFolder).GetFiles("*.*", SearchOption.AllDirectories);

            //Builds main main <comandos> element
            XElement mainElem = new XElement("comandos", "");

            //Declare elements that will be reused
            XElement cmdElement;
            XElement parameterElement = new XElement("parametro", "");

            //Iterate through files to build commands to copy it
            foreach (var file in files)
            {
                //Element representing a command
                cmdElement = new XElement("comando", "");
                cmdElement.Add(new XAttribute("id", "copiar"));

                //Parameter of origin of file
                parameterElement = new XElement("parametro", "");
                parameterElement.Add(new XAttribute("id", "origem"));
                parameterElement.Add(new XAttribute("valor", file.FullName));
                cmdElement.Add(parameterElement);

                //Parameter of destination of file
                parameterElement = new XElement("parametro", "");
                parameterElement.Add(new XAttribute("id", "destino"));

                // Path relative to the unpack folder. For example, %TEMP%\ValreDex\lib\a.dll
                // becomes \lib\a.dll, then lib\a.dll, and is copied to destFolder\lib\a.dll.
                var fileDest = file.FullName.Replace(sourceFolder, "");

                // Path.Combine treats "\lib\a.dll" as rooted and would drop destFolder, so the
                // leading separator is removed.
                if (fileDest.StartsWith(@"\"))
                {
                    fileDest = fileDest.Remove(0, 1);
                }

                parameterElement.Add(new XAttribute("valor", Path.Combine(destFolder, fileDest)));
                cmdElement.Add(parameterElement);
                mainElem.Add(cmdElement);
            }

            //Command to execute .exe
            var xCmdExecutar = new XElement("comando", "");
            xCmdExecutar.Add(new XAttribute("id", "executarArquivo"));
            parameterElement = new XElement("parametro", "");
            parameterElement.Add(new XAttribute("id", "arquivo"));
            // The file started after copying is named after this assembly, so the update must
            // contain a file of that name.
            parameterElement.Add(new XAttribute("valor", Path.Combine(destFolder, Path.GetFileName(Assembly.GetExecutingAssembly().Location))));
            xCmdExecutar.Add(parameterElement);

            #region Parametros
            // Each argument is quoted and followed by a space. For example, {"a b", "c"} becomes
            // "a b" "c" with a trailing space.
            if (args != null && args.Length > 0)
            {
                var arguments = string.Empty;

                foreach (string arg in args)
                {
                    arguments += ("\"" + arg + "\" ");
                }

                parameterElement = new XElement("parametro", "");
                parameterElement.Add(new XAttribute("id", "parametros"));
                parameterElement.Add(new XAttribute("valor", arguments));
                xCmdExecutar.Add(parameterElement);
            }
            #endregion
            mainElem.Add(xCmdExecutar);

            //Command to delete temporary files 
            var xCmdDeletar = new XElement("comando", "");
            xCmdDeletar.Add(new XAttribute("id", "deletar"));

            parameterElement = new XElement("parametro", "");
            parameterElement.Add(new XAttribute("id", "destino"));
            // Same path as updateFolder in UpdateDownloader; the two must change together.
            parameterElement.Add(new XAttribute("valor", Path.Combine(Path.GetTempPath(), "ValreDex")));
            xCmdDeletar.Add(parameterElement);
            mainElem.Add(xCmdDeletar);

            return mainElem;
        }
    }
}
