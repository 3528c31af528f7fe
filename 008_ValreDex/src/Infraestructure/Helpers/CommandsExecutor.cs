/*
 * Starts the command executor program in the application's base directory with the given argument
 * string, then ends the current process immediately after the start. A missing executor raises
 * FileNotFoundException before anything runs. A failure during the start or the kill is wrapped in
 * an Exception, and the Process object is closed either way.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace ValreDex.Infraestructure.Helpers
{
    public sealed class CommandsExecutor
    {
        static readonly string EXECUTOR = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SymeZa.ExecutorDeComandos.exe");

        public static void Execute(string parameter)
        {
            if (!File.Exists(EXECUTOR))
            {
                throw new FileNotFoundException(EXECUTOR);
            }

            ProcessStartInfo photoshopAppStartInfo = new ProcessStartInfo(EXECUTOR, parameter);
            photoshopAppStartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var processo = new Process();
            processo.StartInfo = photoshopAppStartInfo;

            try
            {
                processo.Start();
                Process.GetCurrentProcess().Kill();
            }
            catch (Exception exception)
            {
                throw new Exception("Error executing commands", exception);
            }
            finally
            {
                processo.Close();
            }
        }
    }
}
