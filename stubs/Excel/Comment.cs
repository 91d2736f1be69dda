/*
 * Excel stand-in: a cell's Comment (a ClosedXML comment), its Shape and the shape's FillFormat. The
 * comment box's size and the picture set with UserPicture are kept beside the comment (ClosedXML keeps
 * no fill picture), and the stand-in's print shows them.
 */
using System;
using System.Runtime.InteropServices;
using ClosedXML.Excel;
using XL = Microsoft.Office.Interop.Excel;

namespace ExcelStandIn
{
    /// <summary>What Excel's comment shape holds beyond ClosedXML's comment.</summary>
    public class CommentExtras
    {
        public float Width = 96, Height = 55;
        public string Picture;
    }

    /// <summary>Stand-in object behind the add-in's Comment interface.</summary>
    public class CellComment
    {
        readonly Worksheet sheet;
        readonly IXLCell cell;

        internal CellComment(Worksheet sheet, IXLCell cell)
        {
            this.sheet = sheet;
            this.cell = cell;
        }

        internal CommentExtras Extras
        {
            get
            {
                IXLComment c = cell.GetComment();
                CommentExtras e;
                if (!sheet.Book.CommentExtras.TryGetValue(c, out e)) sheet.Book.CommentExtras[c] = e = new CommentExtras();
                return e;
            }
        }

        public XL.Shape Shape { get { return new CommentShape(this); } }

        /// <summary>Returns the text; with Text given and no Start, replaces it; with Start, inserts there (or overwrites when Overwrite is true).</summary>
        public string Text([Optional] object Text, [Optional] object Start, [Optional] object Overwrite)
        {
            IXLComment c = cell.GetComment();
            if (!Range.Missing(Text))
            {
                string now = c.Text, add = Convert.ToString(Text);
                int start = Range.Missing(Start) ? 1 : Convert.ToInt32(Start);
                bool overwrite = !Range.Missing(Overwrite) && Convert.ToBoolean(Overwrite);
                int at = Math.Min(now.Length, Math.Max(0, start - 1));
                string result = Range.Missing(Start) ? add
                    : overwrite ? now.Substring(0, at) + add + (at + add.Length < now.Length ? now.Substring(at + add.Length) : "")
                    : now.Insert(at, add);
                c.ClearText();
                c.AddText(result);
            }
            return c.Text;
        }
    }

    public class CommentShape : XL.Shape
    {
        readonly CellComment comment;

        internal CommentShape(CellComment comment) { this.comment = comment; }

        public dynamic Fill { get { return EmbeddedTypes.Wrap("FillFormat", new CommentFill(comment)); } }

        public float Width
        {
            get { return comment.Extras.Width; }
            set { comment.Extras.Width = value; }
        }

        public float Height
        {
            get { return comment.Extras.Height; }
            set { comment.Extras.Height = value; }
        }
    }

    /// <summary>Stand-in object behind the add-in's FillFormat interface.</summary>
    public class CommentFill
    {
        readonly CellComment comment;

        internal CommentFill(CellComment comment) { this.comment = comment; }

        public void UserPicture(string PictureFile)
        {
            if (!System.IO.File.Exists(PictureFile)) throw new COMException("The specified file wasn't found.", unchecked((int)0x80070002));
            comment.Extras.Picture = PictureFile;
        }
    }
}
