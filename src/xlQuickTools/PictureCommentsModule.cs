/*
 * Puts a picture into a cell comment from a ribbon button. doAddComment asks for one image file
 * and checks that the selection is a range that is neither final nor protected. It then passes the
 * selection's top-left cell and the file path to addPictureComment. addPictureComment reuses the
 * cell's comment or creates one, sizes the comment shape to the image, and fills it with the
 * picture.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using AddinExpress.MSO;
using Microsoft.Office.Interop.Excel;
using AddinExpress.AddIns.Common;
using AddinExpress.AddIns.Templates;
using AddinExpress.AddIns.XL;
using AddinExpress.AddIns.xlQuickTools.Localization;
using AddinImages = AddinExpress.AddIns.xlQuickTools.Properties.Resources;

#pragma warning disable 1591

namespace AddinExpress.AddIns.xlQuickTools
{
    [ComVisible(false)]
    public class PictureCommentsModule : IxneNexModule
    {
        private string productNameQuickTools
        {
            get
            {
                return ModuleInstance.productNameQuickTools;
            }
        }

        public ADXRibbonButton rbAddComment
        {
            get
            {
                return ModuleInstance.rbAddComment;
            }
        }

        public override void OnRibbonButtonClick(object sender, IRibbonControl control, bool pressed)
        {
            if (sender == this.rbAddComment)
            {
                doAddComment();
            }

            base.OnRibbonButtonClick(sender, control, pressed);
        }

        /// <summary>
        /// The button follows the protection state of the selection on every change.
        /// </summary>
        public override void OnProtectedSelectionChanged(bool value)
        {
            SetRibbonButtonsEnabled(!ProtectedSelection);
            base.OnProtectedSelectionChanged(value);
        }

        /// <summary>
        /// Forces the button off when the module is not activated, whatever value was passed in.
        /// Enabled is written only when it differs from the current state.
        /// </summary>
        public void SetRibbonButtonsEnabled(bool enabled)
        {
            if (!IsActivated)
            {
                enabled = this.IsActivated;
            }

            if (rbAddComment.Enabled != enabled)
            {
                rbAddComment.Enabled = enabled;
            }
        }

        public PictureCommentsModule()
            : base()
        {
        }

        /// <summary>
        /// Reads the cell's comment first and creates an empty one only when there is none;
        /// hadComment records which case applied, so existing comment text is kept. Any failure is
        /// logged, and the COM objects obtained here are released; commentedCell stays with the
        /// caller.
        /// </summary>
        private void addPictureComment(Range commentedCell, string imagePath)
        {
            AddinManager.Logger.AddMessage(" #### PictureCommentsModule.AddPictureComment");
            Comment cellComment = null;
            Shape commentShape = null;
            FillFormat commentFill = null;

            try
            {
                cellComment = commentedCell.Comment;
                bool hadComment = true;

                if (cellComment == null)
                {
                    hadComment = false;
                    commentedCell.AddComment(Type.Missing);
                    cellComment = commentedCell.Comment;
                }

                if (cellComment != null)
                {
                    commentShape = cellComment.Shape;

                    if (commentShape != null)
                    {
                        commentFill = commentShape.Fill;
                        if (commentFill != null)
                        {
                            // The image is opened only for its pixel size; e.g. a 300 x 200 image
                            // sets width 300 and height 200 on the shape. It is disposed before
                            // UserPicture so the file is no longer held open by the Image object.
                            Image image = Image.FromFile(imagePath);

                            commentShape.Width = image.Width;
                            commentShape.Height = image.Height;

                            image.Dispose();

                            commentFill.UserPicture(imagePath);

                            // Only a comment created here gets a single space as its text; an
                            // existing comment's text is left unchanged.
                            if (!hadComment)
                            {
                                cellComment.Text(" ", Type.Missing, Type.Missing);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddinManager.Logger.AddException(" #### PictureCommentsModule.AddPictureComment", ex);
            }
            finally
            {
                if (cellComment != null) Marshal.ReleaseComObject(cellComment);
                cellComment = null;
                if (commentShape != null) Marshal.ReleaseComObject(commentShape);
                commentShape = null;
                if (commentFill != null) Marshal.ReleaseComObject(commentFill);
                commentFill = null;
            }
        }

        /// <summary>
        /// The dialog allows one file, filtered by Consts.OpenImageFilter, and nothing is done in
        /// Excel unless it returns OK.
        /// </summary>
        private void doAddComment()
        {
            AddinManager.Logger.AddMessage(" #### PictureCommentsModule.DoAddComment");
            OpenFileDialog fileDialog = new OpenFileDialog();

            fileDialog.Multiselect = false;
            fileDialog.Filter = Consts.OpenImageFilter;
            fileDialog.Title = ui.OpenImageCaption;

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                object selection = null;
                Range cellsRange = null;
                Range commentedRange = null;

                try
                {
                    selection = ExcelApp.Selection;

                    if (selection != null)
                    {
                        if (selection is Range)
                        {
                            // A final or protected selection stops the command before any comment
                            // is made; both checks receive the product name and icon for their
                            // messages.
                            if (adxRangeUtils.IsFinal(selection as Range, true, productNameQuickTools, AddinImages.insert_picture_all_16_64))
                            {
                                return;
                            }

                            if (adxRangeUtils.IsProtected(selection as Range, true, productNameQuickTools, AddinImages.insert_picture_all_16_64))
                            {
                                return;
                            }

                            cellsRange = (selection as Range).Cells;

                            if (cellsRange != null)
                            {
                                // Only the first cell of the selection gets the picture; e.g.
                                // selecting B2:D5 adds the comment to B2.
                                commentedRange = cellsRange[1, 1] as Range;

                                if (commentedRange != null)
                                {
                                    addPictureComment(commentedRange, fileDialog.FileName);
                                }
                            }
                        }
                        else
                        {
                            Messages.ShowWarning(AddinImages.insert_picture_all_16_64, AddinExpress.AddIns.Templates.Localization.messages.WarningSelectionIsNotRange, productNameQuickTools);
                        }
                    }
                }
                catch (Exception ex)
                {
                    AddinManager.Logger.AddException(" #### PictureCommentsModule.DoAddComment", ex);
                }
                finally
                {
                    if (selection != null) Marshal.ReleaseComObject(selection);
                    selection = null;
                    if (cellsRange != null) Marshal.ReleaseComObject(cellsRange);
                    cellsRange = null;
                    if (commentedRange != null) Marshal.ReleaseComObject(commentedRange);
                    commentedRange = null;
                    // The early returns above skip the Dispose below.
                    fileDialog.Dispose();
                }
            }

            fileDialog.Dispose();

            // Runs after the dialog whether or not it returned OK, but not after the early returns
            // for a final or protected selection.
            global::AddIns.Templates.Statistic.Statistic.Increase(global::AddIns.Templates.Statistic.Addin.InsertPictureComments, global::AddIns.Templates.Statistic.IncreaseType.FREQUENCY);
        }
    }
}
