/*
 * Keeps one static instance, created by the static field initializer through the private
 * constructor, which gives it an empty dictionary keyed by string with object values.
 */
using System.Collections.Generic;

namespace ValreDex.Infraestructure.App
{
    public class AppInfo
    {
        // Constructor

        #region Constructor
        private AppInfo()
        {
            _appData = new Dictionary<string, object>();
        }
        #endregion

        private static AppInfo instance = new AppInfo();
        public const string DOWNLOADER = "ValreDex";
        Dictionary<string, object> _appData;
    }
}
