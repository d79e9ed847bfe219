/*
 * A user control with two untyped dependency properties, Value and SelectedColor, that turns a
 * click on its add button into a bubbling routed event. The constructor makes LayoutRoot's data
 * context the control itself, so bindings inside its markup read these properties directly. A
 * parent subscribes through AddButtonClick, which attaches handlers to the Add_Click routed event.
 */
using System.Windows;
using System.Windows.Controls;

namespace SlideNinja
{
    public partial class AddFolderView : UserControl
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(object), typeof(AddFolderView), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(object), typeof(AddFolderView), new PropertyMetadata(null));

        public AddFolderView()
        {
            this.InitializeComponent();
            // The data context is set on LayoutRoot rather than on the control, so the control's
            // own DataContext still comes from its parent and outside bindings to Value keep
            // working.
            this.LayoutRoot.DataContext = this;
        }

        public object Value
        {
            get { return this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        public object SelectedColor
        {
            get { return this.GetValue(SelectedColorProperty); }
            set { this.SetValue(SelectedColorProperty, value); }
        }


        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The event bubbles from this control up through its ancestors until a handler marks
            // it handled.
            this.RaiseEvent(new RoutedEventArgs(AddFolderView.Add_Click));
        }

        public event RoutedEventHandler AddButtonClick
        {
            add { this.AddHandler(AddFolderView.Add_Click, value); }
            remove { this.RemoveHandler(AddFolderView.Add_Click, value); }
        }
        public static readonly RoutedEvent Add_Click = EventManager.RegisterRoutedEvent("Add_Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AddFolderView));
    }
}
