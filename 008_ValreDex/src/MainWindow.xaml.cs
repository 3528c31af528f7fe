/*
 * Code-behind for the main window; the constructor only loads its XAML.
 */
namespace ValreDex
{
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
