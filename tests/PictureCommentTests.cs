/*
 * Insert a picture as the comment of the selected cell (PictureCommentsModule).
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace xlQuickTools.Tests
{
    /// <summary>
    /// Tests that inserting a picture comment puts the image on the first selected cell only, keeps
    /// an existing comment's text, does nothing on Cancel, and warns instead on a protected sheet
    /// or a final workbook. Each test writes a 40-by-30 PNG next to the workbook and wraps the
    /// ribbon click in a PickFile, whose timer answers the modal file dialog the click opens. The
    /// dialogs that follow go to a Dialogs watcher that PickFile creates, and their texts are
    /// checked through All before the PickFile is disposed.
    /// </summary>
    public class PictureCommentTests
    {
        /// <summary>
        /// Answers the open-file dialog (Mono's: a DialogForm with a file-name box and an Open button) with a
        /// file name, or Cancel when it is null; once the dialog is gone, a Dialogs watcher answers the rest.
        /// </summary>
        sealed class PickFile : IDisposable
        {
            /// <summary>
            /// A Windows Forms timer ticks on the UI thread, so it still runs while the click is
            /// blocked inside the modal dialog's message loop.
            /// </summary>
            readonly Timer timer = new Timer { Interval = 50 };
            /// <summary>
            /// Created on the first tick that finds no file dialog open; until then All returns an
            /// empty string.
            /// </summary>
            Dialogs then;
            bool ready;

            /// <summary>The texts of the dialogs that followed the file dialog.</summary>
            public string All { get { return then == null ? "" : then.All; } }

            public PickFile(string path, params string[] answers)
            {
                timer.Tick += (s, e) =>
                {
                    Form form = System.Windows.Forms.Application.OpenForms.Cast<Form>()
                        .FirstOrDefault(f => f.Modal && f.Visible && f.GetType().FullName.EndsWith("CommonDialog+DialogForm"));
                    if (form == null)
                    {
                        if (then == null) then = new Dialogs(answers);
                        return;
                    }
                    // Clearing ready here means the answer comes at least one tick after the
                    // folder listing ends.
                    if (Listing(form)) { ready = false; return; }
                    // First quiet tick: wait one more before answering.
                    if (!ready) { ready = true; return; }
                    // A null path answers Cancel, so no file is chosen.
                    if (path == null) { ((IButtonControl)form.CancelButton).PerformClick(); return; }
                    // The file-name box is taken as the first control whose type is exactly
                    // ComboBox, not a subclass, with the editable DropDown style.
                    ComboBox name = Descendants(form).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                    name.Text = path;
                    ((IButtonControl)form.AcceptButton).PerformClick();
                };
                timer.Start();
            }

            /// <summary>
            /// True while Mono's dialog still lists the folder on its worker thread: closing the dialog before that
            /// thread reports back kills the process (the thread invokes on the gone window), so the answer waits
            /// for it and one more tick.
            /// </summary>
            static bool Listing(Form form)
            {
                const BindingFlags any = BindingFlags.Instance | BindingFlags.NonPublic;
                // Follows private fields from the dialog form to its FileDialog, then to its
                // file-system view and that view's worker thread; a thread that is not set counts
                // as not listing.
                object dialog = form.GetType().GetField("owner", any).GetValue(form);
                object vfs = typeof(FileDialog).GetField("vfs", any).GetValue(dialog);
                var worker = vfs.GetType().GetField("worker", any).GetValue(vfs) as System.Threading.Thread;
                return worker != null && worker.IsAlive;
            }

            /// <summary>
            /// Yields every nested control depth first, each parent before its children.
            /// </summary>
            static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
            {
                foreach (Control c in parent.Controls)
                {
                    yield return c;
                    foreach (Control d in Descendants(c)) yield return d;
                }
            }

            public void Dispose()
            {
                timer.Dispose();
                // The watcher exists only if a tick ran while no file dialog was open.
                if (then != null) then.Dispose();
            }
        }

        /// <summary>Writes a PNG of 40 by 30 pixels beside the workbook.</summary>
        static string Picture(Session s)
        {
            string png = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(s.Path), "picture.png");
            // Only the 40 by 30 size is checked, as "size 40x30" in the printed comment.
            using (var bitmap = new Bitmap(40, 30)) bitmap.Save(png, ImageFormat.Png);
            return png;
        }

        [Fact]
        public void FirstCellGetsACommentWithThePictureAndItsSize()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws => ws.Cell("A1").Value = 1))
                {
                    string png = Picture(s);
                    // A two-by-two selection, so the test can show that only its first cell, B2,
                    // gets the comment.
                    s.Run("select B2:C3");
                    using (var pick = new PickFile(png))
                    {
                        s.Click(s.Manager.rbAddComment);
                        // Empty means no dialog followed the file dialog.
                        Assert.Equal("", pick.All);
                    }
                    string print = s.Run("print");
                    // The new comment's text is a single space.
                    Assert.Contains("comment B2: \" \" size 40x30 picture " + png + "\n", print);
                    Assert.DoesNotContain("comment C3", print);
                }
            });
        }

        [Fact]
        public void AnOldCommentKeepsItsTextAndCancelChangesNothing()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws => { ws.Cell("A1").Value = 1; ws.Cell("B2").GetComment().AddText("note"); }))
                {
                    string png = Picture(s);
                    s.Run("select C3");
                    // Cancelling the file dialog must leave C3 without a comment.
                    using (new PickFile(null)) s.Click(s.Manager.rbAddComment);
                    Assert.DoesNotContain("comment C3", s.Run("print"));
                    s.Run("select B2");
                    // B2 already has the comment "note" written by ClosedXML; picking a file adds
                    // the picture and keeps that text.
                    using (new PickFile(png)) s.Click(s.Manager.rbAddComment);
                    Assert.Contains("comment B2: \"note\" size 40x30 picture " + png + "\n", s.Run("print"));
                }
            });
        }

        [Fact]
        public void ALockedCellOrAFinalWorkbookGetsNoCommentAndWarns()
        {
            Ui.Run(() =>
            {
                // A protected worksheet: the warning is answered OK and no cell anywhere gets a
                // comment.
                using (var s = Session.Start(ws => { ws.Cell("A1").Value = 1; ws.Protect(); }))
                using (var pick = new PickFile(Picture(s), "OK"))
                {
                    s.Run("select B2");
                    s.Click(s.Manager.rbAddComment);
                    Assert.Contains("The worksheet is protected", pick.All);
                    Assert.DoesNotContain("comment", s.Run("print"));
                }
                // The _MarkAsFinal custom property makes the workbook final, which must give its
                // own warning.
                using (var s = Session.Start(fillBook: book => book.CustomProperties.Add("_MarkAsFinal", true)))
                using (var pick = new PickFile(Picture(s), "OK"))
                {
                    s.Run("select B2");
                    s.Click(s.Manager.rbAddComment);
                    Assert.Contains("marked as final", pick.All);
                    Assert.DoesNotContain("comment", s.Run("print"));
                }
            });
        }
    }
}
