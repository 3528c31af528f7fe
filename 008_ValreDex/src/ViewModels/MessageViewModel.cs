/*
 * Base for modal messages. It fixes the message, title and button texts at construction, filling a
 * null title with AppInfo.DOWNLOADER and a null close text with the Close text from
 * DownloaderResources, and gives every modal a command that closes it through the modal store.
 * Derived modals add their own commands and can change the type later.
 */
using System.Windows.Input;
using ValreDex.Commands;
using ValreDex.Infraestructure;
using ValreDex.Infraestructure.App;
using ValreDex.Model.Commom.Enums;
using ValreDex.Resources.DownloaderResources;
using ValreDex.Stores;

namespace ValreDex.ViewModels
{
    /// <summary>
    /// A modal message. ButtonValue is the text of the derived modals' action button,
    /// BtnCloseContent that of the button that closes or declines.
    /// </summary>
    public class MessageViewModel : ViewModelBase
    {
        public string Message { get; }
        public string Title { get; }
        public MessageType MessageType { get; private set; }
        public string ButtonValue { get; }
        public string BtnCloseContent { get; }
        public ICommand CloseCommand { get; }

        /// <summary>
        /// type defaults to Error, so a caller passing only the store, message and name gets an
        /// error modal.
        /// </summary>
        public MessageViewModel(ModalNavigationStore modalNavigationStore, string message, string applicationCurrentName,
            MessageType type = MessageType.Error, string buttonValue = null, string btnCloseContent = null)
        {
            Message = message;
            Title = applicationCurrentName ?? AppInfo.DOWNLOADER;
            // ButtonValue stays null when not given; only the close text has a fallback.
            ButtonValue = buttonValue;
            BtnCloseContent = btnCloseContent ?? DownloaderResources.Close;
            CloseCommand = new CloseModalCommand(modalNavigationStore);
            SetMessageType(type);
        }

        /// <summary>
        /// Besides the constructor, this is the only way to change MessageType, whose setter is
        /// private.
        /// </summary>
        protected void SetMessageType(MessageType type)
        {
            MessageType = type;
        }
    }
}
