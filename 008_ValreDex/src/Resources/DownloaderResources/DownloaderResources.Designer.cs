using System.Resources;

namespace ValreDex.Resources.DownloaderResources
{
    /// <summary>
    /// The program's texts. The error and download-step texts are read by name, without a property.
    /// </summary>
    public class DownloaderResources
    {
        private static ResourceManager _resourceManager;

        private static ResourceManager ResourceManager =>
            _resourceManager ??= new ResourceManager("ValreDex.Resources.DownloaderResources.DownloaderResources", typeof(DownloaderResources).Assembly);

        public static string Account => ResourceManager.GetString("Account");
        public static string AnErrorHasOcurred => ResourceManager.GetString("AnErrorHasOcurred");
        public static string Cancel => ResourceManager.GetString("Cancel");
        public static string CleaningComponentsFolder => ResourceManager.GetString("CleaningComponentsFolder");
        public static string Close => ResourceManager.GetString("Close");
        public static string DownloadDone => ResourceManager.GetString("DownloadDone");
        public static string ErrorDeterminingCats => ResourceManager.GetString("ErrorDeterminingCats");
        public static string ErrorLoadingAccount => ResourceManager.GetString("ErrorLoadingAccount");
        public static string ErrorLoadingProducts => ResourceManager.GetString("ErrorLoadingProducts");
        public static string ErrorUnexpected => ResourceManager.GetString("ErrorUnexpected");
        public static string FileBrowserDialogDescription => ResourceManager.GetString("FileBrowserDialogDescription");
        public static string FileBrowserDialogDescriptionNote => ResourceManager.GetString("FileBrowserDialogDescriptionNote");
        public static string Logout => ResourceManager.GetString("Logout");
        public static string No => ResourceManager.GetString("No");
        public static string OtherDownload => ResourceManager.GetString("OtherDownload");
        public static string PackagingFiles => ResourceManager.GetString("PackagingFiles");
        public static string PublicationsNotFound => ResourceManager.GetString("PublicationsNotFound");
        public static string QuestionToCancelDownloadProcess => ResourceManager.GetString("QuestionToCancelDownloadProcess");
        public static string SearchProduct => ResourceManager.GetString("SearchProduct");
        public static string SelectProduct => ResourceManager.GetString("SelectProduct");
        public static string SelectVersion => ResourceManager.GetString("SelectVersion");
        public static string Starting => ResourceManager.GetString("Starting");
        public static string TryAgain => ResourceManager.GetString("TryAgain");
        public static string TryDirectDownloadHere => ResourceManager.GetString("TryDirectDownloadHere");
        public static string Wait => ResourceManager.GetString("Wait");
        public static string Yes => ResourceManager.GetString("Yes");
    }
}
