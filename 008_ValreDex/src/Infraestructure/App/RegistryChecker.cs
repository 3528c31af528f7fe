/*
 * Makes sure the long-path value under the local machine file system registry key equals 1,
 * writing it as a DWORD when it is missing or different, and returns whether it wrote. Opening the
 * key for writing needs administrator rights, and that failure is rethrown with its own message.
 * Any other failure becomes a plain Exception that carries only the inner message.
 */
using Microsoft.Win32;

using Serilog;

using System;

namespace ValreDex.Infraestructure.App
{
    public class RegistryChecker
    {
        public static bool EnsureLongPathSupport()
        {
            const string subKeyPath = @"SYSTEM\CurrentControlSet\Control\FileSystem";
            const string valueName = "LongPathsEnabled";

            bool wasModified = false;

            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(subKeyPath, true))
                {
                    if (key == null)
                        Log.Error("The registry key {keyPath} was not found.", subKeyPath);

                    var value = key.GetValue(valueName) as int?;
                    if (value != 1)
                    {
                        key.SetValue(valueName, 1, RegistryValueKind.DWord);
                        wasModified = true;
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                throw new UnauthorizedAccessException("Administrator privileges are required to modify the registry.");
            }

            catch (Exception ex)
            {
                throw new Exception($"An error occurred while ensuring long path support: {ex.Message}");
            }

            return wasModified;
        }

    }
}
