/*
 * Describes one item to download: its URLs, checksum, names, relative path, size and download
 * state. Identity fields are fixed by the constructor, while the URL pair, the Downloaded flag and
 * the linked DownloadFile change later through SetUrl, IsDownloaded and SetFile.
 */
namespace ValreDex.Model.Download.Models
{
    public class DownloadItem
    {
        public string BaseUrl { get; private set; }
        public string RelativeUrl { get; private set; }
        public string MD5 { get; }
        public string Url { get; }
        public string Name { get; }
        public string ZipName { get; }
        public string RelativePath { get; }
        public long Size { get; }
        /// <summary>
        /// False from construction until IsDownloaded is called with true.
        /// </summary>
        public bool Downloaded { get; private set; }

        public DownloadFile File { get; private set; }

        public DownloadItem(string baseUrl, string relativeUrl, string md5, string url, string name, string zipName, string relativePath, long size)
        {
            BaseUrl = baseUrl;
            RelativeUrl = relativeUrl;
            MD5 = md5;
            Url = url;
            Name = name;
            ZipName = zipName;
            RelativePath = relativePath;
            Size = size;
        }

        /// <summary>
        /// Replaces both URL parts together; the separate Url property keeps its constructor value.
        /// </summary>
        public void SetUrl(string baseUrl, string relativeUrl)
        {
            BaseUrl = baseUrl;
            RelativeUrl = relativeUrl;
        }

        public void IsDownloaded(bool downloaded)
        {
            Downloaded = downloaded;
        }

        public void SetFile(DownloadFile downloadFile)
        {
            File = downloadFile;
        }
    }
}
