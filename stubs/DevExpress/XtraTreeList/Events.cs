/* Stand-in for the DevExpress tree list event arguments and hit info
 * (DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs, CalcNodeDragImageIndexEventArgs,
 * TreeListHitInfo, TreeListMultiSelection). */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawNodeCellEventArgs e);

    /// <summary>
    /// One cell about to be drawn; a handler that draws it itself sets Handled.
    /// </summary>
    public class CustomDrawNodeCellEventArgs : EventArgs
    {
        internal CustomDrawNodeCellEventArgs(Graphics graphics, TreeListNode node, TreeListColumn column, Rectangle bounds, AppearanceObject appearance, string cellText, object cellValue)
        {
            Graphics = graphics;
            Cache = new GraphicsCache(graphics);
            Node = node;
            Column = column;
            Bounds = bounds;
            Appearance = appearance;
            CellText = cellText;
            CellValue = cellValue;
        }

        public Graphics Graphics { get; private set; }
        public GraphicsCache Cache { get; private set; }
        public TreeListNode Node { get; private set; }
        public TreeListColumn Column { get; private set; }
        public Rectangle Bounds { get; private set; }
        public AppearanceObject Appearance { get; private set; }
        public string CellText { get; set; }
        public object CellValue { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void CalcNodeDragImageIndexEventHandler(object sender, CalcNodeDragImageIndexEventArgs e);

    /// <summary>
    /// Raised while something is dragged over a node; ImageIndex picks the drop image (-1: none).
    /// </summary>
    public class CalcNodeDragImageIndexEventArgs : EventArgs
    {
        internal CalcNodeDragImageIndexEventArgs(TreeListNode node, DragEventArgs dragArgs)
        {
            Node = node;
            DragArgs = dragArgs;
        }

        public TreeListNode Node { get; private set; }
        public DragEventArgs DragArgs { get; private set; }
        public int ImageIndex { get; set; }
    }

    /// <summary>
    /// What lies under a point of the tree: the node (null on the header or below the rows) and
    /// the column.
    /// </summary>
    public class TreeListHitInfo
    {
        internal TreeListHitInfo(Point mousePoint, TreeListNode node, TreeListColumn column)
        {
            MousePoint = mousePoint;
            Node = node;
            Column = column;
        }

        public Point MousePoint { get; private set; }
        public TreeListNode Node { get; private set; }
        public TreeListColumn Column { get; private set; }
    }

    /// <summary>
    /// The selected nodes, in the order they were selected. Every change raises the tree's
    /// SelectionChanged.
    /// </summary>
    public class TreeListMultiSelection : IEnumerable<TreeListNode>
    {
        private readonly TreeList owner;
        private readonly List<TreeListNode> list = new List<TreeListNode>();

        internal TreeListMultiSelection(TreeList owner) { this.owner = owner; }

        public int Count { get { return list.Count; } }

        public TreeListNode this[int index] { get { return list[index]; } }

        public bool Contains(TreeListNode node) { return list.Contains(node); }

        public void Add(TreeListNode node)
        {
            if (node == null || list.Contains(node)) return;
            list.Add(node);
            owner.SelectionModified(node);
        }

        public void Remove(TreeListNode node)
        {
            if (list.Remove(node)) owner.SelectionModified(node);
        }

        public void Clear()
        {
            if (list.Count == 0) return;
            list.Clear();
            owner.SelectionModified(null);
        }

        /// <summary>
        /// Replaces the selection without raising SelectionChanged; the tree raises it once.
        /// </summary>
        internal bool SetQuiet(IEnumerable<TreeListNode> nodes)
        {
            List<TreeListNode> next = new List<TreeListNode>(nodes);
            bool same = next.Count == list.Count && next.TrueForAll(list.Contains);
            list.Clear();
            list.AddRange(next);
            return !same;
        }

        /// <summary>
        /// Drops nodes that are no longer in the tree; true when any was dropped.
        /// </summary>
        internal bool RemoveGone(TreeListNodes nodes)
        {
            return list.RemoveAll(n => nodes.IndexOf(n) < 0) > 0;
        }

        public IEnumerator<TreeListNode> GetEnumerator() { return list.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }
}
