/*
 * Declares the skin and skin-part enumerations and draws a nine-slice frame from the bitmap and
 * rectangles of FormulaTrackerResourcesManager. Corners are copied at their natural size, edges
 * are stretched along one axis, and the center is stretched both ways. Corners are placed first
 * because each edge and the center are sized from them. FormulaTrackerResourcesManager.Initialize
 * must have run, since GetSkinBmp otherwise returns null and DrawImage throws on a null image.
 */
using System.Drawing;

using AddinExpress.AddIns.xlQuickTools;

namespace AddinExpress.AddIns.xlQuickTools
{
    public enum FormulaTrackerSkins
    {
        /// <summary>
        /// The only skin; GetSkinBmp returns a bitmap just for this value.
        /// </summary>
        Black
    }

    /// <summary>
    /// None and the three Center2 values have no rectangle in the resources manager and map to an
    /// empty one.
    /// </summary>
    public enum FormulaTrackerSkinParts
    {
        None,
        TopLeft, CenterLeft, Center2Left, BottomLeft,
        TopCenter, CenterCenter, Center2Center, BottomCenter,
        TopRight, CenterRight, Center2Right, BottomRight
    }

    internal static class FormulaTrackerAddinPainter
    {
        /// <summary>
        /// Worked example with Bounds (0,0,100,60). The corners land at (0,0,13,15), (0,53,13,7),
        /// (93,0,7,15) and (93,53,7,7). The edges are (0,15,13,38), (93,15,7,38), (13,0,80,15) and
        /// (13,53,80,7), and the center is (13,15,80,38). When Bounds is under 20 wide or 22 high,
        /// the middle pieces get zero or negative size.
        /// </summary>
        internal static void DrawMaximizedPaneBackground(Rectangle Bounds, Graphics g,
            FormulaTrackerSkins Skin)
        {
            // TopLeft
            Rectangle rectSrc = FormulaTrackerResourcesManager.GetSkinPart(FormulaTrackerSkinParts.TopLeft);
            // The top-left corner is anchored at Bounds' origin at the source's natural size. Its
            // Bottom and Right anchor the left edge and top edge.
            Rectangle rectTopLeft = new Rectangle(Bounds.X, Bounds.Y, rectSrc.Width, rectSrc.Height);

            g.DrawImage(
                FormulaTrackerResourcesManager.GetSkinBmp(Skin),
                rectTopLeft,
                rectSrc,
                GraphicsUnit.Pixel
            );
            // BottomLeft
            rectSrc = FormulaTrackerResourcesManager.GetSkinPart(FormulaTrackerSkinParts.BottomLeft);
            // The bottom-left corner is pinned to Bounds' bottom edge by subtracting its own
            // height.
            Rectangle rectBottomLeft = new Rectangle(Bounds.X, Bounds.Y + Bounds.Height - rectSrc.Height,
                rectSrc.Width, rectSrc.Height);

            g.DrawImage(
                FormulaTrackerResourcesManager.GetSkinBmp(Skin),
                rectBottomLeft,
                rectSrc,
                GraphicsUnit.Pixel
            );
            // CenterLeft
            rectSrc = FormulaTrackerResourcesManager.GetSkinPart(FormulaTrackerSkinParts.CenterLeft);
            // The 1-pixel-high source strip is stretched to fill the height between the two left
            // corners.
            Rectangle rectCenterLeft = new Rectangle(Bounds.X, rectTopLeft.Bottom,
                rectSrc.Width, Bounds.Height - rectTopLeft.Height - rectBottomLeft.Height);

            g.DrawImage(
                FormulaTrackerResourcesManager.GetSkinBmp(Skin),
                rectCenterLeft,
                rectSrc,
                GraphicsUnit.Pixel
            );
            // TopRight
            rectSrc = FormulaTrackerResourcesManager.GetSkinPart(FormulaTrackerSkinParts.TopRight);
            // The top-right corner is pinned to Bounds' right edge by subtracting its own width.
            Rectangle rectTopRight = new Rectangle(Bounds.X + Bounds.Width - rectSrc.Width, Bounds.Y,
                rectSrc.Width, rectSrc.Height);

            g.DrawImage(
                FormulaTrackerResourcesManager.GetSkinBmp(Skin),
                rectTopRight,
                rectSrc,
                GraphicsUnit.Pixel
            );
            // BottomRight
            rectSrc = FormulaTrackerResourcesManager.GetSkinPart(FormulaTrackerSkinParts.BottomRight);
            // The bottom-right corner is pinned to both the right and bottom edges.
            Rectangle rectBottomRight = new Rectangle(Bounds.X + Bounds.Width - rectSrc.Width,
                Bounds.Y + Bounds.Height - rectSrc.Height, rectSrc.Width, rectSrc.Height);

            g.DrawImage(
                FormulaTrackerResourcesManager.GetSkinBmp(Skin),
                rectBottomRight,
                rectSrc,
                GraphicsUnit.Pixel
            );
            // CenterRight
            rectSrc = FormulaTrackerResourcesManager.GetSkinPart(FormulaTrackerSkinParts.CenterRight);
            // The right edge is stretched to fill the height left between the two right corners.
            Rectangle rectCenterRight = new Rectangle(Bounds.X + Bounds.Width - rectSrc.Width, rectTopRight.Bottom,
                rectSrc.Width, Bounds.Height - rectTopRight.Height - rectBottomRight.Height);

            g.DrawImage(
                FormulaTrackerResourcesManager.GetSkinBmp(Skin),
                rectCenterRight,
                rectSrc,
                GraphicsUnit.Pixel
            );
            // TopCenter
            rectSrc = FormulaTrackerResourcesManager.GetSkinPart(FormulaTrackerSkinParts.TopCenter);
            // The top edge is stretched from the top-left corner's right side to the start of the
            // top-right corner.
            Rectangle rectTopCenter = new Rectangle(rectTopLeft.Right, Bounds.Y,
                Bounds.Width - rectTopLeft.Width - rectTopRight.Width, rectSrc.Height);

            g.DrawImage(
                FormulaTrackerResourcesManager.GetSkinBmp(Skin),
                rectTopCenter,
                rectSrc,
                GraphicsUnit.Pixel
            );
            // BottomCenter
            rectSrc = FormulaTrackerResourcesManager.GetSkinPart(FormulaTrackerSkinParts.BottomCenter);
            // The bottom edge spans the width left between the two bottom corners.
            Rectangle rectBottomCenter = new Rectangle(rectBottomLeft.Right, Bounds.Y + Bounds.Height - rectSrc.Height,
                Bounds.Width - rectBottomLeft.Width - rectBottomRight.Width, rectSrc.Height);

            g.DrawImage(
                FormulaTrackerResourcesManager.GetSkinBmp(Skin),
                rectBottomCenter,
                rectSrc,
                GraphicsUnit.Pixel
            );
            // CenterCenter
            rectSrc = FormulaTrackerResourcesManager.GetSkinPart(FormulaTrackerSkinParts.CenterCenter);
            // The 1×1 center pixel fills everything inside the edge strips.
            Rectangle rectCenterCenter = new Rectangle(rectCenterLeft.Right, rectTopCenter.Bottom,
                Bounds.Width - rectCenterLeft.Width - rectCenterRight.Width,
                Bounds.Height - rectTopCenter.Height - rectBottomCenter.Height);

            g.DrawImage(
                FormulaTrackerResourcesManager.GetSkinBmp(Skin),
                rectCenterCenter,
                rectSrc,
                GraphicsUnit.Pixel
            );
        }
    }
}
