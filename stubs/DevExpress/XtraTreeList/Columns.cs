/* Stand-in for the DevExpress tree list columns (DevExpress.XtraTreeList.Columns.TreeListColumn,
 * TreeListColumnCollection, column options): a column shows the node values of its FieldName; the
 * visible ones are drawn in VisibleIndex order. */
using System.Collections.Generic;

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowSort { get; set; } = true;
    }

    public class TreeListColumn
    {
        private string caption = string.Empty;
        private bool visible;
        private int visibleIndex = -1;
        private int width = 75;

        public TreeListColumn() { OptionsColumn = new TreeListOptionsColumn(); }

        public TreeList TreeList { get; internal set; }
        public string Name { get; set; }
        public string FieldName { get; set; }
        public TreeListOptionsColumn OptionsColumn { get; private set; }

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? string.Empty; Changed(); }
        }

        /// <summary>
        /// Showing a column without a visible index puts it after the visible ones; hiding it
        /// clears its visible index.
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (value && visibleIndex < 0)
                {
                    visibleIndex = (TreeList != null) ? TreeList.VisibleColumns.Count : 0;
                }
                else if (!value)
                {
                    visibleIndex = -1;
                }
                visible = value;
                Changed();
            }
        }

        /// <summary>
        /// Position among the visible columns; a negative value hides the column.
        /// </summary>
        public int VisibleIndex
        {
            get { return visibleIndex; }
            set
            {
                visibleIndex = value < 0 ? -1 : value;
                visible = value >= 0;
                Changed();
            }
        }

        public int Width
        {
            get { return width; }
            set { width = value; Changed(); }
        }

        private void Changed()
        {
            if (TreeList != null) TreeList.Invalidate();
        }
    }

    public class TreeListColumnCollection : List<TreeListColumn>
    {
        private readonly TreeList owner;

        internal TreeListColumnCollection(TreeList owner) { this.owner = owner; }

        public new void Add(TreeListColumn column)
        {
            column.TreeList = owner;
            base.Add(column);
            owner.Invalidate();
        }

        public new void AddRange(IEnumerable<TreeListColumn> columns)
        {
            foreach (TreeListColumn column in columns) Add(column);
        }

        /// <summary>
        /// The column with this field name, or null.
        /// </summary>
        public TreeListColumn this[string fieldName]
        {
            get { return Find(c => string.Equals(c.FieldName, fieldName, System.StringComparison.OrdinalIgnoreCase)); }
        }
    }
}
