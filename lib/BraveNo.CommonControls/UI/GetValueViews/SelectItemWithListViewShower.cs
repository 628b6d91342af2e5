using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BraveNo.Common.Model;

namespace BraveNo.CommonControls.UI.GetValueViews
{
    /// <summary>
    /// Shows a SelectItemViewModel in a window with a list and OK/Cancel; Show gives the picked
    /// value, or default when cancelled.
    /// </summary>
    public class SelectItemWithListViewShower<T>
    {
        private readonly SelectItemViewModel<T> _viewModel;

        public SelectItemWithListViewShower(SelectItemViewModel<T> viewModel, string title, bool setLocationByMouse)
        {
            _viewModel = viewModel;
            var list = new ListBox { DisplayMemberPath = "Name", Height = 300 };
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Items"));
            list.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding("SelectedItem"));
            var ok = new Button { Content = "OK", Command = viewModel.OkCommand };
            var cancel = new Button { Content = "Cancel", Command = viewModel.CancelCommand };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var panel = new StackPanel();
            panel.Children.Add(list);
            panel.Children.Add(buttons);
            Window = new Window { Title = title, Content = panel, DataContext = viewModel, Width = 300, SizeToContent = SizeToContent.Height,
                                  WindowStartupLocation = setLocationByMouse ? WindowStartupLocation.Manual : WindowStartupLocation.CenterScreen };
            viewModel.Close += result => Window.DialogResult = result;
        }

        public Window Window { get; }

        public T Show()
        {
            return Window.ShowDialog() == true && _viewModel.SelectedItem != null ? _viewModel.SelectedItem.Value : default(T);
        }
    }
}
