/*
 * Loads one skin image from an embedded resource, hands it out by skin value, and maps each skin
 * part to a fixed source rectangle inside that image. Initialize must run before GetSkinBmp can
 * return a bitmap. Dispose releases the bitmap and clears the field, after which GetSkinBmp
 * returns null. The painter combines the bitmap and these rectangles to draw a stretched frame.
 */
using System.Drawing;
using System.Reflection;
using AddinExpress.XL;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Excel;

namespace AddinExpress.AddIns.xlQuickTools {
    public static class FormulaTrackerResourcesManager
    {
        /// <summary>
        /// Shared bitmap for the Black skin. It is null before Initialize and after Dispose.
        /// </summary>
        public static Bitmap BlackSkinBmp;

        public static void Initialize()
        {
            Log.AddMessage(" #### ResourcesManager.Initialize");
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            // The resource name must match the embedded resource exactly, including its namespace
            // prefix and folder path.
            System.IO.Stream skinStream = executingAssembly.GetManifestResourceStream("AddinExpress.AddIns.xlFormulaTracker.Resources.Skins.skin_ct.png");
            // The bitmap is copied, because a bitmap made from a stream needs that stream for its
            // whole life and the stream is closed below.
            using (System.Drawing.Bitmap loaded = new System.Drawing.Bitmap(skinStream))
                BlackSkinBmp = new System.Drawing.Bitmap(loaded);
            if (skinStream != null)
            {
                skinStream.Dispose();
            }
            skinStream = null;
            executingAssembly = null;
            // The parameterless MakeTransparent treats the color of the bitmap's lower-left pixel
            // as transparent, so the skin's background color is not drawn.
            BlackSkinBmp.MakeTransparent();
        }

        public static void Dispose()
        {
            if (BlackSkinBmp != null)
            {
                BlackSkinBmp.Dispose();
            }
            BlackSkinBmp = null;
        }

        /// <summary>
        /// Only Black has a bitmap; any other value returns null.
        /// </summary>
        public static Bitmap GetSkinBmp(FormulaTrackerSkins Skin)
        {
            if (Skin == FormulaTrackerSkins.Black)
            {
                return BlackSkinBmp;
            }
            return null;
        }

        /// <summary>
        /// The image is a grid: the left column is 13 wide at x 0, the center column is 1 wide at x
        /// 14, and the right column is 7 wide at x 17. The top row is 15 high at y 0, the middle
        /// row is 1 high at y 16, and the bottom row is 7 high at y 19. None and the Center2 parts
        /// fall to the empty rectangle.
        /// </summary>
        public static Rectangle GetSkinPart(FormulaTrackerSkinParts Part)
        {
            switch (Part)
            {
                case FormulaTrackerSkinParts.TopLeft:
                    return new Rectangle(0, 0, 13, 15);
                case FormulaTrackerSkinParts.CenterLeft:
                    return new Rectangle(0, 16, 13, 1);
                case FormulaTrackerSkinParts.BottomLeft:
                    return new Rectangle(0, 19, 13, 7);
                case FormulaTrackerSkinParts.TopCenter:
                    return new Rectangle(14, 0, 1, 15);
                case FormulaTrackerSkinParts.CenterCenter:
                    return new Rectangle(14, 16, 1, 1);
                case FormulaTrackerSkinParts.BottomCenter:
                    return new Rectangle(14, 19, 1, 7);
                case FormulaTrackerSkinParts.TopRight:
                    return new Rectangle(17, 0, 7, 15);
                case FormulaTrackerSkinParts.CenterRight:
                    return new Rectangle(17, 16, 7, 1);
                case FormulaTrackerSkinParts.BottomRight:
                    return new Rectangle(17, 19, 7, 7);

                default :
                    return new Rectangle(0, 0, 0, 0);
            }
        }
    }
}
