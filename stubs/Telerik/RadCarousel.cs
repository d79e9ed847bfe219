// Stand-in for Telerik UI for WPF's RadCarousel, which isn't served: a plain items control that
// shows its items as the panel it is given lays them out, selects the item that is clicked, and
// raises SelectionChanged when its selected item changes.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Data;

namespace Telerik.Windows.Data
{
    public class SelectionChangeEventArgs : EventArgs
    {
    }
}

namespace Telerik.Windows.Controls
{
    public class RadCarousel : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem", typeof(object), typeof(RadCarousel),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, onSelectedItemChanged));

        public event EventHandler<SelectionChangeEventArgs> SelectionChanged;

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public void BringDataItemIntoView(object dataItem)
        {
            (ItemContainerGenerator.ContainerFromItem(dataItem) as FrameworkElement)?.BringIntoView();
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            var container = ContainerFromElement(e.OriginalSource as DependencyObject);
            if (container != null)
            {
                SelectedItem = ItemContainerGenerator.ItemFromContainer(container);
            }
            base.OnPreviewMouseLeftButtonDown(e);
        }

        private static void onSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var carousel = (RadCarousel)d;
            carousel.BringDataItemIntoView(e.NewValue);
            carousel.SelectionChanged?.Invoke(carousel, new SelectionChangeEventArgs());
        }
    }
}
