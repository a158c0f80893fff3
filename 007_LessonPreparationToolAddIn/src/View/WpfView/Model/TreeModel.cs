/*
 * A node for a WPF tree view: each node holds an id, name, icon path, visibility, check and expand
 * state, a parent link, a child list and an attached DsTreeNodeBK. Only IsVisible, IsChecked and
 * IsExpanded raise PropertyChanged, so bound views are not told when Id, Name, Icon, Parent or
 * Children change. SetChildrenChecked and SetChildrenExpanded walk Children recursively to push
 * one state onto every node below this one, leaving this node unchanged. Parent is never assigned
 * here and stays null unless a caller sets it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace LessonPreparationToolAddIn.View.WpfView.Model
{
    public class TreeModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts with an empty child list, unchecked, collapsed and with a default icon path;
        /// IsVisible keeps the enum's zero value, Visibility.Visible.
        /// </summary>
        public TreeModel()
        {
            Children = new List<TreeModel>();
            // Sets the field directly, so no PropertyChanged is raised during construction.
            _isChecked = false;
            IsExpanded = false;
            _icon = "Images/document_32.png";
        }

        #region 公开属性

        private string _id;
        /// <summary>
        /// ID
        /// </summary>
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _icon;
        /// <summary>
        /// 图片
        /// </summary>
        public string Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        private Visibility _isvisible;
        /// <summary>
        /// 是否可见
        /// </summary>
        public Visibility IsVisible
        {
            get { return _isvisible; }
            set
            {
                _isvisible = value;

                // Raises the event on every assignment, even when the value is unchanged, unlike
                // IsChecked and IsExpanded.
                this.NotifyPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// 悬浮提示
        /// </summary>
        public string ToolTip
        {
            // Id and Name are joined with no separator, and a null part formats as empty; for
            // example Id "A1" and Name "Intro" give "A1Intro".
            get { return string.Format("{0}{1}", this.Id, this.Name); }
        }

        private bool? _isChecked;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Null equals null here, so assigning null twice raises nothing; null acts as a
                // third, indeterminate state.
                if(value == _isChecked)
                {
                    return;
                }

                _isChecked = value;

                this.NotifyPropertyChanged("IsChecked");
            }
        }

        private bool _isExpanded;
        /// <summary>
        /// 是否展开
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if(value != _isExpanded)
                {
                    _isExpanded = value;
                    this.NotifyPropertyChanged("IsExpanded");
                }
            }
        }

        private TreeModel _parent;
        /// <summary>
        /// 父节点信息
        /// </summary>
        public TreeModel Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        private IList<TreeModel> _children;
        /// <summary>
        /// 子节点信息
        /// </summary>
        public IList<TreeModel> Children
        {
            get { return _children; }
            set { _children = value; }
        }

        private DsTreeNodeBK tagObject;
        /// <summary>
        /// 额外绑定的一个资源结构信息
        /// </summary>
        public DsTreeNodeBK TagObject
        {
            get { return tagObject; }
            // Only code in the same assembly can attach this object.
            internal set { tagObject = value; }
        }

        #endregion

        /// <summary>
        /// 子节点的选中状态
        /// </summary>
        /// <param name="isChecked"></param>
        public void SetChildrenChecked(bool? isChecked)
        {
            foreach (var item in this.Children)
            {
                // Every descendant takes the given state.
                item.IsChecked = isChecked;
                // The recursion goes on even when a child's value did not change, so the whole
                // subtree is always visited.
                item.SetChildrenChecked(isChecked);
            }
        }

        /// <summary>
        /// 子节点的展开状态
        /// </summary>
        /// <param name="isExpanded"></param>
        public void SetChildrenExpanded(bool isExpanded)
        {
            foreach (var item in this.Children)
            {
                item.IsExpanded = isExpanded;
                // Each child raises IsExpanded only when its own value actually changes.
                item.SetChildrenExpanded(isExpanded);
            }
        }

        #region INotifyPropertyChanged

        // Basic INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String info)
        {
            // The check avoids a NullReferenceException when no listener has subscribed.
            if(PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion
    }
}
