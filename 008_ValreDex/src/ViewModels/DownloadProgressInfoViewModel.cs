/*
 * Adds the current download step to the packer's progress counters, and lets the byte size be set
 * once it is known rather than at construction.
 */
using ValreDex.Model.Download.Enums;

namespace ValreDex.ViewModels
{
    /// <summary>
    /// Progress of one package's download: the packer's counters, plus the step it is in.
    /// </summary>
    public class DownloadProgressInfoViewModel : PackerProgressInfoViewModel
    {
        private eDownloadSteps _downloadSteps;

        public eDownloadSteps DownloadSteps
        {
            get
            {
                return _downloadSteps;
            }
            set
            {
                // Only a real change raises PropertyChanged, so setting the same step again does
                // not refresh bindings.
                if (value != _downloadSteps)
                {
                    _downloadSteps = value;
                    RaisePropertyChanged(() => DownloadSteps);
                }
            }
        }

        /// <summary>
        /// The third base argument is always false for a download.
        /// </summary>
        public DownloadProgressInfoViewModel(int currentItem, int totalItems)
            : base(currentItem, totalItems, false)
        {
        }

        public void SetFileSize(long size)
        {
            Size = size;
        }
    }
}
