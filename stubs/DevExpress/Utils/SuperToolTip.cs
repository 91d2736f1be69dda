/* Stand-in for the DevExpress super tooltips (DevExpress.Utils.SuperToolTip, ToolTipTitleItem,
 * ToolTipItem): a title and text lines that the stand-in bar buttons show as a plain tooltip. */
using System.Collections.Generic;

namespace DevExpress.Utils
{
    public class ToolTipItem
    {
        public string Text { get; set; }
        public int LeftIndent { get; set; }
    }

    public class ToolTipTitleItem : ToolTipItem
    {
    }

    public class SuperToolTip
    {
        public SuperToolTip() { Items = new List<ToolTipItem>(); }

        public List<ToolTipItem> Items { get; private set; }

        /// <summary>
        /// The items' texts, one per line.
        /// </summary>
        internal string ToText()
        {
            List<string> lines = new List<string>();
            foreach (ToolTipItem item in Items)
            {
                if (!string.IsNullOrEmpty(item.Text)) lines.Add(item.Text);
            }
            return string.Join("\n", lines);
        }
    }
}
