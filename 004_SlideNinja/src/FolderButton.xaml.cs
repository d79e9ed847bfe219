using System.Windows;
using System.Windows.Controls;

namespace SlideNinja
{
    /// <summary>
    /// A folder's button, showing the FolderModel it is given as DataContext.
    /// </summary>
    public partial class FolderButton : UserControl
    {
        public FolderButton()
        {
            InitializeComponent();
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            // Re-raised as a bubbling routed event from this control, so handlers get the
            // FolderButton, with its Tag, as the sender.
            this.RaiseEvent(new RoutedEventArgs(FolderButton.Add_Click));
        }

        public event RoutedEventHandler AddButtonClick
        {
            add { this.AddHandler(FolderButton.Add_Click, value); }
            remove { this.RemoveHandler(FolderButton.Add_Click, value); }
        }

        public static readonly RoutedEvent Add_Click = EventManager.RegisterRoutedEvent("Add_Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FolderButton));
    }
}
