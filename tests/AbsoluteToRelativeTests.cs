/*
 * Turn the references of the selection's formulas absolute (rbAllToAbsolute) or relative
 * (rbAllToRelative) (AbsoluteToRelativeModule).
 */
using System;
using Xunit;

namespace xlQuickTools.Tests
{
    public class AbsoluteToRelativeTests
    {
        /// <summary>
        /// Type.Missing fills the optional Cell2 of the indexer, so a single address such as "C1"
        /// gives that one cell.
        /// </summary>
        static object Formula(Session s, string address) { return s.Sheet.Range[address, Type.Missing].Formula; }

        [Fact]
        public void ReferencesTurnAbsoluteAndBackRelative()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws =>
                {
                    ws.Cell("A1").Value = 1; ws.Cell("B1").Value = 2;
                    // The formula is written without '=', yet Formula reads it back with one
                    // (569).
                    ws.Cell("C1").FormulaA1 = "A1+$B$1";
                }))
                using (var d = new Dialogs("OK"))
                {
                    s.Run("select C1");
                    s.Click(s.Manager.rbAllToAbsolute);
                    // $B$1 was already absolute and stays as it is, while A1 gains both dollar
                    // signs. The relative pass then strips every dollar sign, including those $B$1
                    // started with.
                    Assert.Equal("=$A$1+$B$1", Formula(s, "C1"));
                    s.Click(s.Manager.rbAllToRelative);
                    Assert.Equal("=A1+B1", Formula(s, "C1"));
                    // The value is still 1 + 2 = 3, because only the way the cells are referenced
                    // changed.
                    Assert.Equal(3.0, s.Value("C1"));
                    Assert.Empty(d.Seen);
                }
            });
        }

        [Fact]
        public void RangesOtherSheetsTextAndValues()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(fillBook: b =>
                {
                    var ws = b.Worksheet("Sheet1");
                    ws.Cell("A1").Value = 1; ws.Cell("B1").Value = 2; ws.Cell("A2").Value = 3; ws.Cell("B2").Value = 4;
                    // C1 holds mixed references (A$1 and $B2) that both end fully absolute or
                    // fully relative. C2 refers to another sheet, where only the cell part
                    // changes. C3 has "B$2" inside a string literal, which stays untouched. C4 and
                    // C5 are constants, and C5's text looks like a reference.
                    ws.Cell("C1").FormulaA1 = "SUM(A$1:$B2)";
                    ws.Cell("C2").FormulaA1 = "Sheet2!A1*2";
                    ws.Cell("C3").FormulaA1 = "\"B$2\"&A1";
                    ws.Cell("C4").Value = 5; ws.Cell("C5").Value = "$A$1";
                    b.AddWorksheet("Sheet2").Cell("A1").Value = 9;
                }))
                using (var d = new Dialogs("OK"))
                {
                    s.Run("select C1:C5");
                    s.Click(s.Manager.rbAllToAbsolute);
                    Assert.Equal("=SUM($A$1:$B$2)", Formula(s, "C1"));
                    Assert.Equal("=Sheet2!$A$1*2", Formula(s, "C2"));
                    Assert.Equal("=\"B$2\"&$A$1", Formula(s, "C3"));
                    s.Click(s.Manager.rbAllToRelative);
                    Assert.Equal("=SUM(A1:B2)", Formula(s, "C1"));
                    Assert.Equal("=Sheet2!A1*2", Formula(s, "C2"));
                    Assert.Equal("=\"B$2\"&A1", Formula(s, "C3"));
                    // The values are worked out as follows. SUM(A1:B2) = 1 + 2 + 3 + 4 = 10.
                    // Sheet2!A1*2 = 9 * 2 = 18. "B$2"&A1 joins the text and the 1 into "B$21".
                    Assert.Equal(10.0, s.Value("C1"));
                    Assert.Equal(18.0, s.Value("C2"));
                    Assert.Equal("B$21", s.Value("C3"));
                    Assert.Equal(5.0, s.Value("C4"));
                    Assert.Equal("$A$1", s.Value("C5"));
                    Assert.Empty(d.Seen);
                }
            });
        }

        [Fact]
        public void ASelectionWithoutFormulasIsReported()
        {
            Ui.Run(() =>
            {
                // A text that looks like an absolute reference is not a formula. The selection
                // therefore counts as having no formulas, and A1 keeps its text.
                using (var s = Session.Start(ws => { ws.Cell("A1").Value = "$B$1"; ws.Cell("A2").Value = 3; }))
                using (var d = new Dialogs("OK"))
                {
                    s.Run("select A1:A2");
                    s.Click(s.Manager.rbAllToAbsolute);
                    Assert.Contains("The selection contains no formulas.", d.All);
                    Assert.Equal("$B$1", s.Value("A1"));
                }
            });
        }

        [Fact]
        public void ManyAreasAreConvertedBehindTheProgressWindow()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws =>
                {
                    // r runs 1, 3, …, 43, which gives 22 formulas in column B with a blank row
                    // between each pair. The selection in 643 is therefore 22 separate areas.
                    for (int r = 1; r <= 43; r += 2) ws.Cell(r, 2).FormulaA1 = "A" + r + "*2";
                }))
                using (var d = new Dialogs("OK"))
                {
                    var areas = new System.Collections.Generic.List<string>();
                    for (int r = 1; r <= 43; r += 2) areas.Add("B" + r);
                    s.Run("select " + string.Join(",", areas));
                    s.Click(s.Manager.rbAllToAbsolute);
                    // Only the first and last areas are checked. No dialog may be recorded along
                    // the way.
                    Assert.Equal("=$A$1*2", Formula(s, "B1"));
                    Assert.Equal("=$A$43*2", Formula(s, "B43"));
                    Assert.Empty(d.Seen);
                }
            });
        }
    }
}
