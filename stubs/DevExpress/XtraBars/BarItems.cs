/* Stand-in for the DevExpress bar items (DevExpress.XtraBars.BarItem, BarButtonItem, BarShortcut,
 * BarItemVisibility, ItemClickEventArgs, LinkPersistInfo): a command with a caption, image index,
 * shortcut and tooltip. Every tool strip button or menu entry that shows it is kept as a link, so
 * Enabled, Caption and Visibility changes reach them; PerformClick raises ItemClick. */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }

    public class BarShortcut
    {
        public BarShortcut(Keys key) { Key = key; }

        public Keys Key { get; private set; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item) { Item = item; }

        public BarItem Item { get; private set; }
    }

    /// <summary>
    /// An item shown in a bar or popup menu; BeginGroup puts a separator before it.
    /// </summary>
    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false) { }

        public LinkPersistInfo(BarItem item, bool beginGroup)
        {
            Item = item;
            BeginGroup = beginGroup;
        }

        public BarItem Item { get; private set; }
        public bool BeginGroup { get; private set; }
    }

    public class BarItem : System.ComponentModel.Component
    {
        private string caption = string.Empty;
        private bool enabled = true;
        private BarItemVisibility visibility = BarItemVisibility.Always;
        private readonly List<ToolStripItem> links = new List<ToolStripItem>();

        public event ItemClickEventHandler ItemClick;

        public string Name { get; set; }
        public int Id { get; set; }
        public int ImageIndex { get; set; } = -1;
        public BarShortcut ItemShortcut { get; set; }
        public SuperToolTip SuperTip { get; set; }

        public string Caption
        {
            get { return caption; }
            set
            {
                caption = value ?? string.Empty;
                foreach (ToolStripItem link in links) link.Text = caption;
            }
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                foreach (ToolStripItem link in links) link.Enabled = value;
            }
        }

        public BarItemVisibility Visibility
        {
            get { return visibility; }
            set
            {
                visibility = value;
                foreach (ToolStripItem link in links) link.Visible = IsShown;
            }
        }

        internal bool IsShown
        {
            get { return visibility == BarItemVisibility.Always || visibility == BarItemVisibility.OnlyInRuntime; }
        }

        /// <summary>
        /// Raises ItemClick when the item is enabled.
        /// </summary>
        public void PerformClick()
        {
            if (!enabled) return;
            if (ItemClick != null) ItemClick(this, new ItemClickEventArgs(this));
        }

        /// <summary>
        /// Sets up a tool strip item (button or menu entry) that shows this item and clicks it.
        /// </summary>
        internal void AddLink(ToolStripItem link, ImageList images)
        {
            link.Text = caption;
            link.Enabled = enabled;
            link.Visible = IsShown;
            if (images != null && ImageIndex >= 0 && ImageIndex < images.Images.Count)
            {
                link.Image = images.Images[ImageIndex];
            }
            if (SuperTip != null) link.ToolTipText = SuperTip.ToText();
            ToolStripMenuItem menuItem = link as ToolStripMenuItem;
            if (menuItem != null && ItemShortcut != null)
            {
                menuItem.ShortcutKeyDisplayString = new KeysConverter().ConvertToString(ItemShortcut.Key);
            }
            link.Click += (s, e) => PerformClick();
            link.Disposed += (s, e) => links.Remove(link);
            links.Add(link);
        }
    }

    public class BarButtonItem : BarItem
    {
    }
}
