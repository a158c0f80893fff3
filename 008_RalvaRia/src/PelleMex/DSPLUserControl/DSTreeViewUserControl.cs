using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using RalvaRia.PelleMex.DSPLUserControl.Model;

namespace RalvaRia.PelleMex.DSPLUserControl
{
    /// <summary>
    /// The chapter tree of the upload window: a TreeView over ItemsSourceData that reports a
    /// node's check box, click and expansion.
    /// </summary>
    public class DSTreeViewUserControl : UserControl
    {
        private readonly TreeView m_tree = new TreeView();
        private IList<TreeModel> m_items;

        public event RoutedEventHandler CheckedEvent;
        public event RoutedEventHandler ClickEvent;
        public event RoutedEventHandler ExpandedEvent;

        public DSTreeViewUserControl()
        {
            Content = m_tree;
            // Each node is a check box showing Name and bound to IsChecked; its children are Children.
            FrameworkElementFactory cb = new FrameworkElementFactory(typeof(CheckBox));
            cb.SetBinding(ContentControl.ContentProperty, new Binding("Name"));
            cb.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsChecked") { Mode = BindingMode.TwoWay });
            m_tree.ItemTemplate = new HierarchicalDataTemplate { ItemsSource = new Binding("Children"), VisualTree = cb };
            // Expanded reports the tree (the item is the OriginalSource); the check events report
            // the check box, whose DataContext is its TreeModel.
            m_tree.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler((s, e) => ExpandedEvent?.Invoke(s, e)));
            m_tree.AddHandler(CheckBox.CheckedEvent, new RoutedEventHandler((s, e) => CheckedEvent?.Invoke(e.OriginalSource, e)));
            m_tree.AddHandler(CheckBox.UncheckedEvent, new RoutedEventHandler((s, e) => CheckedEvent?.Invoke(e.OriginalSource, e)));
            m_tree.SelectedItemChanged += (s, e) => ClickEvent?.Invoke(s, new RoutedEventArgs());
        }

        public IList<TreeModel> ItemsSourceData
        {
            get { return m_items; }
            set { m_items = value; m_tree.ItemsSource = value; }
        }
    }
}
