/*
 * Use the same selection on every sheet (TheSameSelectionModule, a toggle button).
 */
using ClosedXML.Excel;
using Xunit;

namespace xlQuickTools.Tests
{
    /// <summary>
    /// Tests the toggle that carries the selection to each sheet or window that becomes active:
    /// while pressed, sheet switches and opening another workbook keep every area of the selection,
    /// and after release they do not. It also checks that the pressed state and the ticked
    /// do-not-show-again box of its first notice survive a restart that keeps the settings.
    /// </summary>
    public class SameSelectionTests
    {
        /// <summary>
        /// Session.Start has already added Sheet1, so the book gets three sheets.
        /// </summary>
        static void ThreeSheets(XLWorkbook book)
        {
            book.AddWorksheet("Sheet2");
            book.AddWorksheet("Sheet3");
        }

        /// <summary>Presses or releases the toggle as a real click does.</summary>
        static void Toggle(Session s, bool pressed)
        {
            // Pressed is set before the click is raised with the same state, so the control and
            // the event agree.
            s.Manager.rbUseTheSameSelection.Pressed = pressed;
            s.Click(s.Manager.rbUseTheSameSelection, pressed);
        }

        static string Selection(Session s)
        {
            // Relative address without dollar signs, areas joined by commas, as in "A1:A2,C1".
            return ((ExcelStandIn.Range)s.App.Selection).get_Address(false, false);
        }

        [Fact]
        public void ActivatedSheetTakesTheSelectionWhilePressed()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(fillBook: ThreeSheets))
                {
                    using (var d = new Dialogs("OK"))
                    {
                        Toggle(s, true);
                        Assert.Contains("The same selection is on", d.All);
                    }
                    s.Run("select C3:D4");
                    s.Run("sheet Sheet2");
                    Assert.Equal("C3:D4", Selection(s));
                    // every area carries over
                    s.Run("select A1:A2,C1");
                    s.Run("sheet Sheet3");
                    Assert.Equal("A1:A2,C1", Selection(s));
                    // and so does a window activation (a new workbook)
                    var book = (ExcelStandIn.Workbook)s.App.ActiveWorkbook;
                    s.Run("open " + System.IO.Path.Combine(System.IO.Path.GetDirectoryName(s.Path), "New.xlsx"));
                    Assert.Equal("A1:A2,C1", Selection(s));
                    book.Activate();
                    // released, Sheet2's selection stays as it was
                    Toggle(s, false);
                    // E5 must not follow to Sheet2, which keeps the selection it had when A1:A2,C1
                    // was selected there.
                    s.Run("select E5");
                    s.Run("sheet Sheet2");
                    Assert.Equal("A1:A2,C1", Selection(s));
                }
            });
        }

        [Fact]
        public void ChoiceAndDoNotShowAgainAreKeptAcrossAReload()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(fillBook: ThreeSheets))
                using (var d = new Dialogs("+OK"))
                {
                    // The "+OK" answer ticks the notice's check box, so of three presses only the
                    // first shows it.
                    Toggle(s, true);
                    Toggle(s, false);
                    Toggle(s, true);
                    Assert.Single(d.Seen);
                }
                // clearSettings false keeps the options saved by the first session.
                using (var s = Session.Start(fillBook: ThreeSheets, clearSettings: false))
                using (var d = new Dialogs("OK"))
                {
                    // the ribbon's visibility query presses the toggle as saved
                    Assert.True(s.Manager.rbUseTheSameSelection.Pressed);
                    s.Run("select B2");
                    s.Run("sheet Sheet2");
                    Assert.Equal("B2", Selection(s));
                    Toggle(s, false);
                    Toggle(s, true);
                    // The ticked box was kept, so pressing again shows no notice.
                    Assert.Empty(d.Seen);
                }
            });
        }
    }
}
