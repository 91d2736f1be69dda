/*
 * Loads one of two embedded skin images, chosen by whether Excel reports version 2013, into a
 * shared static bitmap, and maps each skin part to its source rectangle in that image. GetSkinBmp
 * returns null until Initialize runs, and again after Dispose clears the field.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
using AddinExpress.AddIns.Common.XL;

namespace AddinExpress.AddIns.xlQuickTools
{
    public static class ColumnAssistantResourcesManager
    {
        public static Bitmap SkinBmp;

        public static void Initialize()
        {
            var assembly = Assembly.GetExecutingAssembly();
            Stream stream = null;

            // Excel 2013 gets the metro skin; every other version gets the default one.
            if (adxExcelUtils.Application.appVersion == ExcelVersion.Excel2013)
            {
                stream = assembly.GetManifestResourceStream("AddinExpress.AddIns.xlQuickTools.Column_Assistant.skin_metro.png");
            }
            else
            {
                stream = assembly.GetManifestResourceStream("AddinExpress.AddIns.xlQuickTools.Column_Assistant.skin.png");
            }
            
            // Copied, as a bitmap made from a stream needs that stream for its whole life.
            using (Bitmap loaded = new Bitmap(stream))
                SkinBmp = new Bitmap(loaded);
            // The copy no longer depends on the stream, so it can be released here.
            if (stream != null)
                stream.Dispose();
            stream = null;
            assembly = null;

        }
        public static void Dispose()
        {
            // The null check lets Dispose run before Initialize or twice in a row.
            if (SkinBmp != null)
                SkinBmp.Dispose();
            SkinBmp = null;
        }
        public static Bitmap GetSkinBmp()
        {
            return SkinBmp;
        }
        public static Rectangle GetSkinPart(ColumnAssistantSkinParts Part)
        {
            // Normal parts sit at x 1, 5 and 9, and focused parts at x 14, 18 and 22, each 2 wide
            // and 26 tall from y 1.
            switch (Part)
            {
                case ColumnAssistantSkinParts.NodeLeft:
                    return new Rectangle(1, 1, 2, 26);
                case ColumnAssistantSkinParts.NodeCenter:
                    return new Rectangle(5, 1, 2, 26);
                case ColumnAssistantSkinParts.NodeRight:
                    return new Rectangle(9, 1, 2, 26);
                case ColumnAssistantSkinParts.FocusedNodeLeft:
                    return new Rectangle(14, 1, 2, 26);
                case ColumnAssistantSkinParts.FocusedNodeCenter:
                    return new Rectangle(18, 1, 2, 26);
                case ColumnAssistantSkinParts.FocusedNodeRight:
                    return new Rectangle(22, 1, 2, 26);
            }
            // Any part without a case yields Rectangle.Empty.
            return Rectangle.Empty;
        }
    }
}
