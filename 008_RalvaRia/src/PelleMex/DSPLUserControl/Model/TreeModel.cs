/*
 * Models one node of a checkable, expandable tree for data binding, with an id, name, icon,
 * visibility flag, parent link, child list and a tag object. Only IsChecked and IsExpanded raise
 * PropertyChanged, and only when their value really changes, so the other properties change
 * silently. SetChildrenChecked and SetChildrenExpanded walk all descendants depth-first, setting
 * each child before recursing into it. They leave the node they are called on unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using RalvaRia.PelleMex.DSPLWindow;

namespace RalvaRia.PelleMex.DSPLUserControl.Model
{
    public class TreeModel : INotifyPropertyChanged
    {
        public TreeModel()
        {
            _isvisible = true;
            // Starts as an empty list so the recursive setters work on leaf nodes, and assigning
            // null later would make them throw.
            Children = new List<TreeModel>();
            _isChecked = false;
            IsExpanded = false;
            _icon = "";
        }

        #region Properties

        private string _id;
        private string _name;
        private string _icon;
        private bool _isvisible;
        private bool? _isChecked;
        private bool _isExpanded;
        private IList<TreeModel> _children;
        /// <summary>
        /// Parent is never set from Children here, so whoever builds the tree must set both sides.
        /// </summary>
        private TreeModel _parent;
        private DsTreeNodeBK m_tagObject;
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public string Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }
        public bool IsVisible
        {
            get { return _isvisible; }
            set { _isvisible = value; }
        }
        public string ToolTip
        {
            get
            {
                // For Id 7 and Name Math this gives 7:Math, and a null Id gives :Math.
                return string.Format("{0}:{1}", Id, Name);
            }
        }
        public bool? IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                // Equal values, including null to null, return early, so no event fires when
                // nothing changes.
                if (_isChecked == value)
                    return;
                _isChecked = value;
                NotifyPropertyChanged("IsChecked");
            }
        }
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    NotifyPropertyChanged("IsExpanded");
                }
            }
        }
        public TreeModel Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }

        public IList<TreeModel> Children
        {
            get
            {
                return _children;
            }
            set
            {
                _children = value;
            }
        }

        public DsTreeNodeBK TagObject
        {
            get { return m_tagObject; }
            // Only code in the same assembly can set TagObject.
            internal set { m_tagObject = value; }
        }

        #endregion

        #region Methods

        public void SetChildrenChecked(bool? isChecked)
        {
            foreach (TreeModel item in Children)
            {
                // Each descendant raises its own IsChecked change, and passing null sets every
                // descendant to null.
                item.IsChecked = isChecked;
                item.SetChildrenChecked(isChecked);
            }
        }
        public void SetChildrenExpanded(bool isExpanded)
        {
            foreach (TreeModel item in Children)
            {
                item.IsExpanded = isExpanded;
                item.SetChildrenExpanded(isExpanded);
            }
        }

        #endregion

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                // The string passed must match a property name exactly for bound views to refresh.
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion

    }
}
