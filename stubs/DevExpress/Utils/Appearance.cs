/* Stand-in for the DevExpress appearance objects (DevExpress.Utils.AppearanceObject and its options,
 * text options and WordWrap, DevExpress.Utils.Drawing.GraphicsCache): colours and a font that the
 * stand-in controls apply or draw with; GetStringFormat and DrawString draw a cell's text. */
using System;
using System.Drawing;

namespace DevExpress.Utils
{
    public enum WordWrap { Default, Wrap, NoWrap }

    public class TextOptions
    {
        private readonly AppearanceObject owner;
        private WordWrap wordWrap = WordWrap.Default;

        internal TextOptions(AppearanceObject owner) { this.owner = owner; }

        public WordWrap WordWrap
        {
            get { return wordWrap; }
            set { wordWrap = value; owner.Options.UseTextOptions = true; owner.OnChanged(); }
        }
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseImage { get; set; }
        public bool UseTextOptions { get; set; }
    }

    /// <summary>
    /// Colours and font of a part of a control. Setting a value also turns on its Use flag, and
    /// Changed tells the owning control to apply it.
    /// </summary>
    public class AppearanceObject
    {
        private Color backColor = Color.Empty;
        private Color foreColor = Color.Empty;
        private Font font;

        public AppearanceObject()
        {
            Options = new AppearanceOptions();
            TextOptions = new TextOptions(this);
        }

        public event EventHandler Changed;

        public AppearanceOptions Options { get; private set; }
        public TextOptions TextOptions { get; private set; }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; Options.UseBackColor = true; OnChanged(); }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; Options.UseForeColor = true; OnChanged(); }
        }

        public Font Font
        {
            get { return font; }
            set { font = value; Options.UseFont = true; OnChanged(); }
        }

        internal void OnChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Near-aligned, vertically centred text on one line, or wrapped when TextOptions asks for it.
        /// </summary>
        public StringFormat GetStringFormat()
        {
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;
            if (TextOptions.WordWrap != WordWrap.Wrap)
            {
                sf.FormatFlags |= StringFormatFlags.NoWrap;
            }
            return sf;
        }

        /// <summary>
        /// Draws the text with this appearance's font and fore colour (the control's font and black
        /// when they are not set).
        /// </summary>
        public void DrawString(DevExpress.Utils.Drawing.GraphicsCache cache, string text, Rectangle bounds, StringFormat strFormat)
        {
            Font f = font ?? SystemFonts.DefaultFont;
            Color c = foreColor.IsEmpty ? SystemColors.WindowText : foreColor;
            using (SolidBrush brush = new SolidBrush(c))
            {
                cache.Graphics.DrawString(text ?? string.Empty, f, brush, bounds, strFormat);
            }
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>
    /// Wraps the Graphics a cell is drawn on.
    /// </summary>
    public class GraphicsCache
    {
        public GraphicsCache(Graphics graphics) { Graphics = graphics; }

        public Graphics Graphics { get; private set; }
    }
}
