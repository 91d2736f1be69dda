/*
 * Calculate on the selection (RangeOperationsModule) and the recent-operations menu.
 */
using Xunit;

namespace xlQuickTools.Tests
{
    public class CalculateTests
    {
        /// <summary>Chooses the operation (drop-down index) and value, then presses Apply.</summary>
        static void Apply(Session s, int operation, string value)
        {
            // The shown cases give these indexes. Index 0 adds (7 + 5 = 12), 2 multiplies, 3
            // divides, and 4 with "50" multiplies by 0.5. Index 5 with 10 turns 200 into 220.
            s.Manager.rdOperation.PerformAction(operation);
            // The value is typed into the box before Apply. The box's change handling can rewrite
            // what was typed (723, 729).
            s.Manager.reValue.PerformChange(value);
            s.Click(s.Manager.rbApply);
        }

        [Fact]
        public void MultiplyChangesNumbersAndFormulasAndSkipsText()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws =>
                {
                    ws.Cell("A1").Value = 10;
                    ws.Cell("A2").Value = 20;
                    ws.Cell("A3").FormulaA1 = "A1+A2";
                    ws.Cell("A4").Value = "text";
                }))
                using (var d = new Dialogs("OK"))
                {
                    s.Run("select A1:A4");
                    // The numbers become 10 → 20 and 20 → 40. The formula in A3 is wrapped instead
                    // of replaced, so it evaluates (20 + 40) * 2 = 120. The text in A4 is left as
                    // it was.
                    Apply(s, 2, "2");
                    Assert.Equal(20.0, s.Value("A1"));
                    Assert.Equal(40.0, s.Value("A2"));
                    Assert.Equal("=(A1+A2)*2", s.Sheet.Range["A3", System.Type.Missing].Formula);
                    Assert.Equal(120.0, s.Value("A3"));
                    Assert.Equal("text", s.Value("A4"));
                    Assert.Empty(d.Seen);
                    // under a comma-decimal culture a fraction still goes into the formula with a point
                    var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                    try
                    {
                        // Under de-DE, "1,5" is read as one and a half but written into the
                        // formula as 1.5. Index 4 with "50" adds *0.5. A3 becomes ((60 * 2) * 1.5)
                        // * 0.5 = 90.
                        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                        s.Run("select A3");
                        Apply(s, 2, "1,5");
                        Apply(s, 4, "50");
                    }
                    finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
                    Assert.Equal("=(((A1+A2)*2)*1.5)*0.5", s.Sheet.Range["A3", System.Type.Missing].Formula);
                    Assert.Equal(90.0, s.Value("A3"));
                }
            });
        }

        [Fact]
        public void PlusPercentDivideByZeroAndTheValueBoxChecks()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws => { ws.Cell("A1").Value = 200; ws.Cell("B1").Value = 7; }))
                using (var d = new Dialogs("OK"))
                {
                    s.Run("select B1");
                    Apply(s, 0, "5");
                    Assert.Equal(12.0, s.Value("B1"));
                    // a percentage with a negative value turns positive
                    s.Run("select A1");
                    // The minus sign is dropped, so the box shows "10". The cell becomes 200 + 10%
                    // of 200 = 220.
                    Apply(s, 5, "-10");
                    Assert.Equal("10", s.Manager.reValue.Text);
                    // The comparison uses 9 decimal places, because the percentage result is a
                    // floating-point number that need not be exactly 220.
                    Assert.Equal(220.0, (double)s.Value("A1"), 9);
                    Assert.Empty(d.Seen);
                    // a text that is no number warns and the last value is put back
                    s.Manager.reValue.PerformChange("abc");
                    Assert.Contains("Enter a number", d.All);
                    Assert.Equal("10", s.Manager.reValue.Text);
                    // dividing by zero warns and changes nothing
                    Apply(s, 3, "0");
                    Assert.Contains("Cannot divide by zero", d.All);
                    Assert.Equal(220.0, (double)s.Value("A1"), 9);
                }
            });
        }

        [Fact]
        public void LockedCellsAreSkippedAndCountedAndALockedSelectionDoesNotStick()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws =>
                {
                    ws.Cell("A1").Value = 1;
                    ws.Cell("A2").Value = 2;
                    // Only A1 is unlocked before the sheet is protected. A2 stays locked, so it is
                    // skipped and counted: A1 goes 1 + 5 = 6 and A2 stays 2.
                    ws.Cell("A1").Style.Protection.Locked = false;
                    ws.Protect();
                }, book => book.AddWorksheet("Sheet2").Cell("A1").Value = 3))
                using (var d = new Dialogs("OK"))
                {
                    s.Run("select A1:A2");
                    Apply(s, 0, "5");
                    Assert.Equal(6.0, s.Value("A1"));
                    Assert.Equal(2.0, s.Value("A2"));
                    Assert.Contains("1 of the selected cells was locked", d.All);
                    // a locked selection changes nothing; a selection on an unprotected sheet afterwards is changed
                    s.Run("select A2");
                    Apply(s, 0, "5");
                    Assert.Contains("no numbers or formulas to calculate, or it is protected", d.All);
                    s.Run("sheet Sheet2");
                    s.Run("select A1");
                    Apply(s, 0, "5");
                    Assert.Equal(8.0, s.Value("A1"));
                }
            });
        }

        [Fact]
        public void RecentMenuReappliesAnOperationAndSurvivesAReload()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws => ws.Cell("A1").Value = 3))
                {
                    s.Run("select A1");
                    // A1 goes 3 * 2 = 6, then + 1 = 7. The recent list puts the newest operation
                    // first, and the third entry stays hidden because only two operations were
                    // used.
                    Apply(s, 2, "2");
                    Apply(s, 0, "1");
                    Assert.Equal(7.0, s.Value("A1"));
                    Assert.Equal("+ 1", s.Manager.rbRecentlyUsed1.Caption);
                    Assert.Equal("* 2", s.Manager.rbRecentlyUsed2.Caption);
                    Assert.False(s.Manager.rbRecentlyUsed3.Visible);
                    // Reapplying "* 2" from the menu gives 7 * 2 = 14 and moves that entry to the
                    // top.
                    s.Click(s.Manager.rbRecentlyUsed2);
                    Assert.Equal(14.0, s.Value("A1"));
                    // applied again, "* 2" moves to the top without a repeat
                    Assert.Equal("* 2", s.Manager.rbRecentlyUsed1.Caption);
                    Assert.Equal("+ 1", s.Manager.rbRecentlyUsed2.Caption);
                }
                // clearSettings: false keeps the stored recent list for the new session. That
                // session starts A1 at 3 again, so "* 2" gives 6.
                using (var s = Session.Start(ws => ws.Cell("A1").Value = 3, clearSettings: false))
                {
                    Assert.Equal("* 2", s.Manager.rbRecentlyUsed1.Caption);
                    Assert.Equal("+ 1", s.Manager.rbRecentlyUsed2.Caption);
                    s.Run("select A1");
                    s.Click(s.Manager.rbRecentlyUsed1);
                    Assert.Equal(6.0, s.Value("A1"));
                }
            });
        }
    }
}
