// Stand-in for the VSTO ribbon types (Microsoft.Office.Tools.Ribbon) that 007 builds at run time.
// Not the real library: plain objects holding what the add-in sets; the host (or a test) raises
// a control's Click through PerformClick as a user's click would.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Microsoft.Office.Tools.Ribbon
{
    public interface RibbonControlEventArgs
    {
        RibbonControl Control { get; }
    }

    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public interface RibbonComponent
    {
        string Name { get; set; }
        object Tag { get; set; }
        RibbonComponent Parent { get; }
    }

    public interface RibbonControl : RibbonComponent
    {
        bool Visible { get; set; }
        string Label { get; set; }
    }

    public interface RibbonButton : RibbonControl
    {
        Image Image { get; set; }
        event RibbonControlEventHandler Click;
    }

    public interface RibbonToggleButton : RibbonControl
    {
        bool Checked { get; set; }
        Image Image { get; set; }
        event RibbonControlEventHandler Click;
    }

    public interface RibbonSplitButton : RibbonControl
    {
        bool Checked { get; set; }
        Image Image { get; set; }
        IList<RibbonControl> Items { get; }
        event RibbonControlEventHandler Click;
    }

    public interface RibbonGroup : RibbonComponent
    {
        IList<RibbonControl> Items { get; }
        string Label { get; set; }
        bool Visible { get; set; }
    }

    public interface RibbonTab : RibbonComponent
    {
        IList<RibbonGroup> Groups { get; }
        string Label { get; set; }
        bool Visible { get; set; }
        void SuspendLayout();
        void ResumeLayout();
    }

    /// <summary>Creates the ribbon controls (Globals.Factory.GetRibbonFactory()).</summary>
    public class RibbonFactory
    {
        public RibbonTab CreateRibbonTab() { return new RibbonTabItem(); }
        public RibbonGroup CreateRibbonGroup() { return new RibbonGroupItem(); }
        public RibbonButton CreateRibbonButton() { return new RibbonButtonItem(); }
        public RibbonToggleButton CreateRibbonToggleButton() { return new RibbonToggleButtonItem(); }
        public RibbonSplitButton CreateRibbonSplitButton() { return new RibbonSplitButtonItem(); }
    }

    /// <summary>A list of child controls that sets the Parent of what is added.</summary>
    internal class ChildList<T> : List<T>, IList<T> where T : class
    {
        private readonly RibbonComponentItem owner;
        public ChildList(RibbonComponentItem owner) { this.owner = owner; }
        void ICollection<T>.Add(T item) { ((RibbonComponentItem)(object)item).Parent = owner; Add(item); }
    }

    public abstract class RibbonComponentItem : RibbonComponent
    {
        public string Name { get; set; }
        public object Tag { get; set; }
        public RibbonComponent Parent { get; internal set; }
        public bool Visible { get; set; } = true;
        public string Label { get; set; }
    }

    /// <summary>A clickable control; the host (or a test) clicks it with PerformClick.</summary>
    public abstract class RibbonControlItem : RibbonComponentItem, RibbonControl, RibbonControlEventArgs
    {
        public Image Image { get; set; }
        public RibbonControl Control { get { return this; } }

        public event RibbonControlEventHandler Click;

        /// <summary>A user's click on the control.</summary>
        public void PerformClick()
        {
            Click?.Invoke(this, this);
        }
    }

    public class RibbonButtonItem : RibbonControlItem, RibbonButton
    {
    }

    public class RibbonToggleButtonItem : RibbonControlItem, RibbonToggleButton
    {
        public bool Checked { get; set; }
    }

    public class RibbonSplitButtonItem : RibbonControlItem, RibbonSplitButton
    {
        public RibbonSplitButtonItem() { Items = new ChildList<RibbonControl>(this); }
        public bool Checked { get; set; }
        public IList<RibbonControl> Items { get; }
    }

    public class RibbonGroupItem : RibbonComponentItem, RibbonGroup
    {
        public RibbonGroupItem() { Items = new ChildList<RibbonControl>(this); }
        public IList<RibbonControl> Items { get; }
    }

    public class RibbonTabItem : RibbonComponentItem, RibbonTab
    {
        public RibbonTabItem() { Groups = new ChildList<RibbonGroup>(this); }
        public IList<RibbonGroup> Groups { get; }
        public void SuspendLayout() { }
        public void ResumeLayout() { }
    }
}
