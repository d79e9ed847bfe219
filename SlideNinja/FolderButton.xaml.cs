using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SlideNinja
{
    /// <summary>
    /// A folder's button, showing the FolderModel it is given as DataContext.
    /// </summary>
    public partial class FolderButton : Button
    {
        public FolderButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The button's Click, under the name the folder screen handles it by.
        /// </summary>
        public event RoutedEventHandler AddButtonClick
        {
            add { this.AddHandler(ButtonBase.ClickEvent, value); }
            remove { this.RemoveHandler(ButtonBase.ClickEvent, value); }
        }
    }
}
