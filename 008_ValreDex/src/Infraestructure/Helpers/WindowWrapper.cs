using System;
using System.Windows.Forms;

namespace ValreDex.Infraestructure.Helpers
{
    /// <summary>
    /// Class to provide a WPF (WindowsBase) modal window.
    /// </summary>
    public class WindowWrapper : IWin32Window
    {
        #region Properties

        /// <summary>
        /// Wraps a raw window handle so WinForms dialogs can take a WPF window as owner. The handle
        /// is stored as given and never checked.
        /// </summary>
        public System.IntPtr Handle => _hwnd;  

        #endregion Properties

        #region Private Fields

        private System.IntPtr _hwnd;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowWrapper"/>
        ///     class.
        /// </summary>
        /// <param name="handle">
        /// Pointer of window to be child, modal of this.
        /// </param>
        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        #endregion Public Constructors
    }
}
