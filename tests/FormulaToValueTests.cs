/*
 * Convert the formulas of the selection to their values (FormulaToValueModule).
 */
using System.Windows.Forms;
using Xunit;

namespace xlQuickTools.Tests
{
    /// <summary>
    /// Each test runs rbConvertToValue on a small selection and checks cell values, formulas, the
    /// selection and the clipboard afterwards.
    /// </summary>
    public class FormulaToValueTests
    {
        [Fact]
        public void FormulasBecomeValuesAndTheSelectionAndClipboardStay()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws =>
                {
                    ws.Cell("A1").Value = 2; ws.Cell("A2").Value = 3;
                    // A3 is 2 × 3 = 6 and B1 is A3 + 1 = 7. B1 depends on A3, which is converted
                    // in the same run.
                    ws.Cell("A3").FormulaA1 = "A1*A2"; ws.Cell("B1").FormulaA1 = "A3+1";
                }))
                using (var d = new Dialogs("OK"))
                {
                    // Text placed on the clipboard beforehand shows afterwards whether the
                    // conversion left anything of its own there.
                    Clipboard.SetText("kept");
                    s.Run("select A1:B3");
                    s.Click(s.Manager.rbConvertToValue);
                    Assert.Empty(d.Seen);
                    Assert.Equal(6.0, s.Value("A3"));
                    Assert.Equal(7.0, s.Value("B1"));
                    Assert.Equal("6", s.Sheet.Range["A3", System.Type.Missing].Formula);
                    // Formula returns the plain text of a constant, so "6" and "7" show that no
                    // formula is left in either cell.
                    Assert.Equal("7", s.Sheet.Range["B1", System.Type.Missing].Formula);
                    Assert.Equal(2.0, s.Value("A1"));
                    Assert.Equal(3.0, s.Value("A2"));
                    // The selection is the same block after the conversion.
                    Assert.Equal("$A$1:$B$3", ((Microsoft.Office.Interop.Excel.Range)s.App.Selection).get_Address());
                    Assert.Equal("kept", Clipboard.GetText());
                }
            });
        }

        [Fact]
        public void ASelectionWithoutFormulasIsReported()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws => { ws.Cell("A1").Value = 2; ws.Cell("A2").Value = 3; }))
                using (var d = new Dialogs("OK"))
                {
                    s.Run("select A1:A2");
                    s.Click(s.Manager.rbConvertToValue);
                    // With constants only, the command reports instead of rewriting, and A1 keeps
                    // its value.
                    Assert.Contains("The selection contains no formulas.", d.All);
                    Assert.Equal(2.0, s.Value("A1"));
                }
            });
        }
    }
}
