/*
 * Presents one vote entry as an editable text box that tells its owner, through two events, when
 * it gains focus and when it is removed. The public properties pass straight through to the inner
 * text box, so reading or setting them acts on its current state.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RalvaRia.SyreMex.Windows.UserControls
{
    /// <summary>
    /// VoteItem.xaml 的交互逻辑
    /// </summary>
    public partial class VoteItem : UserControl
    {
        public delegate void GetFocusedDelegate(VoteItem sender);
        public event GetFocusedDelegate GetFocused;
        public delegate void RemoveCurruntItemDelegate(VoteItem sender);
        public event RemoveCurruntItemDelegate RemoveCurruntItem;

        public int selectionstart 
        {
            get { return m_richTextBox.SelectionStart; }
            set { m_richTextBox.SelectionStart = value; }
        }

        public bool ReadOnly
        {
            get { return m_richTextBox.IsReadOnly; }
            set { m_richTextBox.IsReadOnly = value; }
        }

        public string VoteText
        {
            get { return m_richTextBox.Text; }
            set { m_richTextBox.Text = value; }
        }

        public TextBox VoteTextBox
        {
            get { return m_richTextBox; }
        }

        public 
            VoteItem()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Needs the item to sit directly in a StackPanel. It leaves the panel first, so
        /// RemoveCurruntItem handlers already see the panel without it.
        /// </summary>
        private void OnClick_Removebtn(object sender, RoutedEventArgs e)
        {
            ((StackPanel)this.Parent).Children.Remove(this);
            RemoveCurruntItem(this);
        }
        
        private void OnGotFocus_richTextBox(object sender, EventArgs e)
        {
            GetFocused(this);
        }
        private void OnLoad_SingleVote(object sender, RoutedEventArgs e)
        {
            m_richTextBox.SelectionStart = 0;
            // Subscribing here, before Focus(), means the focus taken at load already raises
            // GetFocused.
            m_richTextBox.GotFocus += OnGotFocus_richTextBox;
            m_richTextBox.Focus();
        }
    }
}
