/*
 * Holds the progress state of a packing run so a view can bind to it. Each settable property
 * raises a change notification only when the new value differs from the stored one.
 * ItemsDescription and SizeDescription build their displayed text in the getter from the current
 * item, total and size. Their setters store to separate fields that those getters do not read. The
 * constructor sets the starting counts and the cleaning flag directly, without raising any
 * notifications.
 */
#region Usings
using ValreDex.Infraestructure;
#endregion

namespace ValreDex.ViewModels
{
    public class PackerProgressInfoViewModel : ViewModelBase
    {
        #region Properties
        public int TotalItems
        {
            get
            {
                return _totalItems;
            }
            set
            {
                if (value != _totalItems)
                {
                    _totalItems = value;
                    RaisePropertyChanged(() => TotalItems);
                }
            }
        }

        public int CurrentItem
        {
            get
            {
                return _currentItem;
            }
            set
            {
                if (value != _currentItem)
                {
                    _currentItem = value;
                    RaisePropertyChanged(() => CurrentItem);
                }
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (value != _description)
                {
                    _description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        /// The getter joins the current item and total with a slash, for example current 3 and
        /// total 10 give "3/10". The value passed to the setter is stored but does not change what
        /// the getter returns.
        /// </summary>
        public string ItemsDescription
        {
            get
            {
                return _currentItem + "/" + _totalItems;
            }
            set
            {
                if (value != _itemsDescription)
                {
                    _itemsDescription = value;
                    RaisePropertyChanged(() => ItemsDescription);
                }
            }
        }

        public long Size
        {
            get
            {
                return _size;
            }
            set
            {
                if (value != _size)
                {
                    _size = value;
                    RaisePropertyChanged(() => Size);
                }
            }
        }

        /// <summary>
        /// Sizes below 1024, including 0 and negative values, display as "1 KB". Larger sizes use
        /// integer division, which truncates, so 5000 gives 4 and shows "4 KB".
        /// </summary>
        public string SizeDescription
        {
            get
            {
                if (Size < 1024)
                {
                    return "1 KB";
                }

                return (Size / 1024) + " KB";
            }
            set
            {
                if (value != _sizeDescription)
                {
                    _sizeDescription = value;
                    RaisePropertyChanged(() => SizeDescription);
                }
            }
        }

        public bool CleaningComponentsFolder
        {
            get
            {
                return _cleaningComponentsFolder;
            }
            set
            {
                if (value != _cleaningComponentsFolder)
                {
                    _cleaningComponentsFolder = value;
                    RaisePropertyChanged(() => CleaningComponentsFolder);
                }
            }
        }

        /// <summary>
        /// Backing fields for the properties above. The two description fields are written only by
        /// their setters.
        /// </summary>
        private int _totalItems;
        private int _currentItem;
        private string _description;
        private string _itemsDescription;
        private long _size;
        private string _sizeDescription;
        private bool _cleaningComponentsFolder;
        #endregion

        #region Constructors
        /// <summary>
        /// Fields are assigned directly here, so no change notifications fire. Size stays 0 and
        /// Description stays null until they are set.
        /// </summary>
        public PackerProgressInfoViewModel(int currentItem, int totalItems, bool cleaningComponentsFolder)
        {
            _currentItem = currentItem;
            _totalItems = totalItems;
            _cleaningComponentsFolder = cleaningComponentsFolder;
        }
        #endregion
    }
}
