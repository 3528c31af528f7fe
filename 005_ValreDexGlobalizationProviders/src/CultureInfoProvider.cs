/*
 * Keeps the machine's culture when its language is Portuguese, Spanish or English, otherwise uses
 * en-US, and applies that choice to both the current thread and threads started later.
 */
using System.Globalization;
using System.Threading;

namespace ValreDex.Globalization.Providers
{
    public sealed class CultureInfoProvider
    {
        public static void SetCurrentCulture()
        {
            var currentThread = Thread.CurrentThread;
            var defaultCulture = GetDefaultCulture();
            CultureInfo.DefaultThreadCurrentCulture = defaultCulture;
            CultureInfo.DefaultThreadCurrentUICulture = defaultCulture;
            currentThread.CurrentCulture = defaultCulture;
            currentThread.CurrentUICulture = defaultCulture;
        }

        /// <summary>
        /// For example, pt-BR gives "pt" and is kept, while fr-FR gives "fr" and falls back to
        /// en-US.
        /// </summary>
        public static CultureInfo GetDefaultCulture() =>
            (CultureInfo.CurrentCulture
             ?? CultureInfo.CurrentCulture ?? CultureInfo.InstalledUICulture).TwoLetterISOLanguageName?.ToLower() switch
             {
                 "pt" or "es" or "en" => CultureInfo.CurrentCulture,
                 _ => CultureInfo.CreateSpecificCulture("en-US") // Default culture
             };
    }
}
