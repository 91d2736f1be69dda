/* Stand-in for the DevExpress bar manager (DevExpress.XtraBars.BarManager, Bar, BarDockStyle,
 * StandaloneBarDockControl, BarDockControl, PopupMenu): each bar is shown as a ToolStrip inside its
 * standalone dock control, a popup menu as a ContextMenuStrip, and the items' shortcuts are pressed
 * through the manager's form (its KeyDown, with KeyPreview on). */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }

    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; }
        public bool DisableCustomization { get; set; }
        public bool DrawDragBorder { get; set; }
    }

    public class BarAppearances
    {
        public BarAppearances() { Normal = new AppearanceObject(); }

        public AppearanceObject Normal { get; private set; }
    }

    /// <summary>
    /// Links of a bar or popup menu; a change rebuilds what shows them.
    /// </summary>
    public class LinksInfo : List<LinkPersistInfo>
    {
        internal Action Changed;

        public new void Add(LinkPersistInfo info)
        {
            base.Add(info);
            if (Changed != null) Changed();
        }

        public new void AddRange(IEnumerable<LinkPersistInfo> infos)
        {
            base.AddRange(infos);
            if (Changed != null) Changed();
        }

        /// <summary>
        /// Fills a tool strip item collection with one entry per link.
        /// </summary>
        internal void FillItems(ToolStripItemCollection target, Func<ToolStripItem> newItem, ImageList images)
        {
            foreach (LinkPersistInfo info in this)
            {
                if (info.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
                ToolStripItem link = newItem();
                info.Item.AddLink(link, images);
                target.Add(link);
            }
        }
    }

    public class Bar
    {
        private StandaloneBarDockControl dockControl;

        public Bar()
        {
            BarAppearance = new BarAppearances();
            OptionsBar = new BarOptions();
            LinksPersistInfo = new LinksInfo();
            LinksPersistInfo.Changed = Rebuild;
        }

        internal BarManager Manager { get; set; }

        public BarAppearances BarAppearance { get; private set; }
        public string BarName { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; }
        public Point FloatLocation { get; set; }
        public LinksInfo LinksPersistInfo { get; private set; }
        public BarOptions OptionsBar { get; private set; }
        public string Text { get; set; }

        public StandaloneBarDockControl StandaloneBarDockControl
        {
            get { return dockControl; }
            set { dockControl = value; Rebuild(); }
        }

        /// <summary>
        /// Shows the bar's links as buttons in its standalone dock control.
        /// </summary>
        internal void Rebuild()
        {
            if (dockControl == null) return;
            ToolStrip strip = dockControl.Strip;
            strip.SuspendLayout();
            foreach (ToolStripItem old in new List<ToolStripItem>(System.Linq.Enumerable.Cast<ToolStripItem>(strip.Items)))
            {
                old.Dispose();
            }
            strip.Items.Clear();
            ImageList images = (Manager != null) ? Manager.Images as ImageList : null;
            LinksPersistInfo.FillItems(strip.Items, () => new ToolStripButton { DisplayStyle = ToolStripItemDisplayStyle.ImageAndText }, images);
            strip.ResumeLayout();
        }
    }

    public class Bars : List<Bar>
    {
        private readonly BarManager manager;

        internal Bars(BarManager manager) { this.manager = manager; }

        public new void Add(Bar bar)
        {
            base.Add(bar);
            bar.Manager = manager;
            bar.Rebuild();
        }

        public new void AddRange(IEnumerable<Bar> bars)
        {
            foreach (Bar bar in bars) Add(bar);
        }
    }

    public class BarItems : List<BarItem>
    {
    }

    public class BarDockControls : List<Control>
    {
    }

    public class BarManager : Component, ISupportInitialize
    {
        private Control form;
        private object images;

        public BarManager() : this(null) { }

        public BarManager(IContainer container)
        {
            if (container != null) container.Add(this);
            Bars = new Bars(this);
            Items = new BarItems();
            DockControls = new BarDockControls();
        }

        public Bars Bars { get; private set; }
        public BarItems Items { get; private set; }
        public BarDockControls DockControls { get; private set; }
        public int MaxItemId { get; set; }

        /// <summary>
        /// An ImageList whose images the items take by ImageIndex.
        /// </summary>
        public object Images
        {
            get { return images; }
            set { images = value; RebuildBars(); }
        }

        /// <summary>
        /// The control whose key presses fire the items' shortcuts.
        /// </summary>
        public Control Form
        {
            get { return form; }
            set
            {
                if (form != null) form.KeyDown -= Form_KeyDown;
                form = value;
                if (form != null)
                {
                    form.KeyDown += Form_KeyDown;
                    Form f = form as Form;
                    if (f != null) f.KeyPreview = true;
                }
            }
        }

        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            foreach (BarItem item in Items)
            {
                if (item.ItemShortcut != null && item.ItemShortcut.Key == e.KeyData && item.Enabled && item.IsShown)
                {
                    item.PerformClick();
                    e.Handled = true;
                    return;
                }
            }
        }

        private void RebuildBars()
        {
            foreach (Bar bar in Bars) bar.Rebuild();
        }

        public void BeginInit() { }

        public void EndInit() { RebuildBars(); }
    }

    /// <summary>
    /// A dock area that the manager's bars would use; the stand-in shows no bar in it.
    /// </summary>
    public class BarDockControl : Control
    {
    }

    /// <summary>
    /// Holds a bar placed anywhere on a form, shown as a ToolStrip filling the control.
    /// </summary>
    public class StandaloneBarDockControl : Control
    {
        public StandaloneBarDockControl()
        {
            Appearance = new AppearanceObject();
            Strip = new ToolStrip();
            Strip.GripStyle = ToolStripGripStyle.Hidden;
            Strip.Dock = DockStyle.Fill;
            Strip.CanOverflow = true;
            Controls.Add(Strip);
        }

        public AppearanceObject Appearance { get; private set; }

        internal ToolStrip Strip { get; private set; }
    }

    /// <summary>
    /// A context menu of bar items; ShowPopup shows it at a screen point.
    /// </summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        private ContextMenuStrip menu;

        public PopupMenu() : this(null) { }

        public PopupMenu(IContainer container)
        {
            if (container != null) container.Add(this);
            LinksPersistInfo = new LinksInfo();
        }

        public BarManager Manager { get; set; }
        public string Name { get; set; }
        public LinksInfo LinksPersistInfo { get; private set; }

        public void ShowPopup(Point point)
        {
            if (menu == null) menu = new ContextMenuStrip();
            foreach (ToolStripItem old in new List<ToolStripItem>(System.Linq.Enumerable.Cast<ToolStripItem>(menu.Items)))
            {
                old.Dispose();
            }
            menu.Items.Clear();
            ImageList images = (Manager != null) ? Manager.Images as ImageList : null;
            LinksPersistInfo.FillItems(menu.Items, () => new ToolStripMenuItem(), images);
            if (menu.Items.Count > 0) menu.Show(point);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && menu != null) menu.Dispose();
            base.Dispose(disposing);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
