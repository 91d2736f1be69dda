/* Stand-in for the DevExpress tree list nodes (DevExpress.XtraTreeList.Nodes.TreeListNode,
 * TreeListNodes): a flat list of rows, each holding its values by column field name. */
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal TreeListNode(TreeList treeList, int id)
        {
            TreeList = treeList;
            Id = id;
        }

        public TreeList TreeList { get; private set; }

        public int Id { get; private set; }

        /// <summary>
        /// Whether the node is in the tree's selection; setting it adds or removes it.
        /// </summary>
        public bool Selected
        {
            get { return TreeList.Selection.Contains(this); }
            set
            {
                if (value) TreeList.Selection.Add(this);
                else TreeList.Selection.Remove(this);
            }
        }

        /// <summary>
        /// The value of a column, given as the column, its field name or its index in Columns.
        /// </summary>
        public object GetValue(object columnID)
        {
            object value;
            return values.TryGetValue(FieldOf(columnID), out value) ? value : null;
        }

        public void SetValue(object columnID, object value)
        {
            values[FieldOf(columnID)] = value;
            TreeList.InvalidateNode(this);
        }

        private string FieldOf(object columnID)
        {
            TreeListColumn column = columnID as TreeListColumn;
            if (column != null) return column.FieldName ?? string.Empty;
            if (columnID is int) return TreeList.Columns[(int)columnID].FieldName ?? string.Empty;
            return Convert.ToString(columnID) ?? string.Empty;
        }
    }

    /// <summary>
    /// The tree's nodes in display order.
    /// </summary>
    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        private readonly TreeList owner;
        internal readonly List<TreeListNode> List = new List<TreeListNode>();

        internal TreeListNodes(TreeList owner) { this.owner = owner; }

        public int Count { get { return List.Count; } }

        public TreeListNode this[int index] { get { return List[index]; } }

        public TreeListNode FirstNode { get { return List.Count > 0 ? List[0] : null; } }

        public TreeListNode LastNode { get { return List.Count > 0 ? List[List.Count - 1] : null; } }

        public int IndexOf(TreeListNode node) { return List.IndexOf(node); }

        /// <summary>
        /// Removes every node (and so clears the selection).
        /// </summary>
        public void Clear()
        {
            List.Clear();
            owner.NodesRemoved();
        }

        public IEnumerator<TreeListNode> GetEnumerator() { return List.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return List.GetEnumerator(); }
    }
}
