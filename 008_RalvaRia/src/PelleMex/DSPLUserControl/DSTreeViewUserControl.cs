using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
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
            m_tree.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler((s, e) => ExpandedEvent?.Invoke(s, e)));
            m_tree.AddHandler(CheckBox.CheckedEvent, new RoutedEventHandler((s, e) => CheckedEvent?.Invoke(s, e)));
            m_tree.AddHandler(CheckBox.UncheckedEvent, new RoutedEventHandler((s, e) => CheckedEvent?.Invoke(s, e)));
            m_tree.SelectedItemChanged += (s, e) => ClickEvent?.Invoke(s, new RoutedEventArgs());
        }

        public IList<TreeModel> ItemsSourceData
        {
            get { return m_items; }
            set { m_items = value; m_tree.ItemsSource = value; }
        }
    }
}
