using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using LessonPreparationToolAddIn.View.WpfView.Model;

namespace LessonPreparationToolAddIn.View.WpfView
{
    /// <summary>
    /// The textbook tree of the upload view: a TreeView of TreeModel nodes, each a check box with
    /// the node's name. It raises ExpandedEvent (sender: the TreeView, source: the expanded
    /// TreeViewItem), CheckedEvent when a box is checked and ClickEvent on a click in the tree.
    /// </summary>
    public class DSTreeViewUserControl : UserControl
    {
        public delegate void ExpandedEventDelegate(object sender, RoutedEventArgs e);
        public delegate void CheckedEventDelegate(object sender, RoutedEventArgs e);
        public delegate void ClickEventDelegate(object sender, RoutedEventArgs e);

        public event ExpandedEventDelegate ExpandedEvent;
        public event CheckedEventDelegate CheckedEvent;
        public event ClickEventDelegate ClickEvent;

        private readonly TreeView tree = new TreeView();

        public DSTreeViewUserControl()
        {
            FrameworkElementFactory box = new FrameworkElementFactory(typeof(CheckBox));
            box.SetBinding(ContentControl.ContentProperty, new Binding("Name"));
            box.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsChecked") { Mode = BindingMode.TwoWay });
            box.SetBinding(FrameworkElement.ToolTipProperty, new Binding("ToolTip"));
            tree.ItemTemplate = new HierarchicalDataTemplate(typeof(TreeModel)) { ItemsSource = new Binding("Children"), VisualTree = box };
            Style itemStyle = new Style(typeof(TreeViewItem));
            itemStyle.Setters.Add(new Setter(TreeViewItem.IsExpandedProperty, new Binding("IsExpanded") { Mode = BindingMode.TwoWay }));
            tree.ItemContainerStyle = itemStyle;
            tree.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler((s, e) => ExpandedEvent?.Invoke(tree, e)));
            tree.AddHandler(ToggleButtonCheckedEvent, new RoutedEventHandler((s, e) => CheckedEvent?.Invoke(e.OriginalSource, e)));
            tree.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler((s, e) => ClickEvent?.Invoke(tree, e)), true);
            Content = tree;
        }

        private static RoutedEvent ToggleButtonCheckedEvent { get { return System.Windows.Controls.Primitives.ToggleButton.CheckedEvent; } }

        public IList<TreeModel> ItemsSourceData
        {
            get { return tree.ItemsSource as IList<TreeModel>; }
            set { tree.ItemsSource = value; }
        }
    }
}
