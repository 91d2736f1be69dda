/*
 * Delete blank rows, blank columns and empty sheets (DeleteBlankModule).
 */
using System.Linq;
using Xunit;

namespace xlQuickTools.Tests
{
    /// <summary>
    /// Each test builds a sheet in which some rows, columns or sheets are empty, clicks a ribbon
    /// command, and then checks the message text (a count with a singular or plural noun) and which
    /// values moved up or left.
    /// </summary>
    public class DeleteBlankTests
    {
        static void Fill(ClosedXML.Excel.IXLWorksheet ws, int rows, params int[] blankRows)
        {
            // Each non-blank row r gets r * 10 + c in columns A to C, so 41 is row 4, column A. A
            // value therefore shows its original row after rows close up.
            for (int r = 1; r <= rows; r++)
                if (!blankRows.Contains(r))
                    for (int c = 1; c <= 3; c++) ws.Cell(r, c).Value = r * 10 + c;
        }

        [Fact]
        public void BlankRowsOfTheSelectionAreDeletedAndCounted()
        {
            Ui.Run(() =>
            {
                // Rows 3 and 5 are left empty among rows 1 to 7.
                using (var s = Session.Start(ws => Fill(ws, 7, 3, 5)))
                using (var d = new Dialogs("OK"))
                {
                    s.Run("select A1:C7");
                    s.Click(s.Manager.rbDeleteBlankRows);
                    Assert.Contains("2 blank rows have been deleted.", d.All);
                    // After the two deletions, 11, 21, 41, 61 and 71 close up into A1:A5, and A6
                    // is empty.
                    Assert.Equal(new object[] { 11.0, 21.0, 41.0, 61.0, 71.0, null },
                        new[] { "A1", "A2", "A3", "A4", "A5", "A6" }.Select(a => s.Value(a)).ToArray());
                    // a selection outside the data deletes nothing and says so (not the last count)
                    s.Run("select E10:F12");
                    s.Click(s.Manager.rbDeleteBlankRows);
                    // Seen.Last() checks the newest message, so it must report 0 even though the
                    // previous run reported 2.
                    Assert.Contains("0 blank rows have been deleted.", d.Seen.Last());
                }
            });
        }

        [Fact]
        public void HiddenRowsAndFormulasReturningNothingAreKept()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws =>
                {
                    // Rows 2, 3 and 5 have no values. Row 2 is then hidden and B3 gets a formula,
                    // so only row 5 is blank in the sense the command uses.
                    Fill(ws, 6, 2, 3, 5);
                    ws.Row(2).Hide();
                    // A1 holds 11, so the IF returns the empty string: B3 looks empty but holds a
                    // formula, and row 3 stays.
                    ws.Cell("B3").FormulaA1 = "IF(A1>0,\"\",1)";
                }))
                using (var d = new Dialogs("OK"))
                {
                    s.Run("select A1:C6");
                    s.Click(s.Manager.rbDeleteBlankRows);
                    Assert.Contains("1 blank row has been deleted.", d.All);
                    Assert.True((bool)s.Sheet.Range["A2", System.Type.Missing].EntireRow.Hidden);
                    Assert.True((bool)s.Sheet.Range["B3", System.Type.Missing].HasFormula);
                    Assert.Equal(41.0, s.Value("A4"));
                    // Only row 5 went: 41 is still in A4, and 61 moved up from A6 to A5.
                    Assert.Equal(61.0, s.Value("A5"));
                }
            });
        }

        [Fact]
        public void BlankColumnInsideTheDataIsDeleted()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws =>
                {
                    Fill(ws, 3);
                    // Column B is emptied, and D1 gives column D a value, so the selection A1:D3
                    // has one blank column between filled ones.
                    ws.Column(2).Clear();
                    ws.Cell("D1").Value = "x";
                }))
                using (var d = new Dialogs("OK"))
                {
                    s.Run("select A1:D3");
                    s.Click(s.Manager.rbDeleteBlankColumns);
                    Assert.Contains("1 blank column has been deleted.", d.All);
                    Assert.Equal(13.0, s.Value("B1"));
                    // Deleting B shifts 13 from C1 to B1 and "x" from D1 to C1.
                    Assert.Equal("x", s.Value("C1"));
                }
            });
        }

        [Fact]
        public void ASingleCellInATableDeletesTheTablesBlankRowsAfterTheQuestion()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws =>
                {
                    ws.Cell("A1").Value = "Name"; ws.Cell("B1").Value = "Qty";
                    ws.Cell("A2").Value = "a"; ws.Cell("B2").Value = 1;
                    ws.Cell("A4").Value = "c"; ws.Cell("B4").Value = 3;
                    ws.Range("A1:B4").CreateTable("T1");
                    // Row 3 of table T1 is empty, and D3 sits on the same sheet row outside the
                    // table.
                    ws.Cell("D3").Value = "outside";
                }))
                using (var d = new Dialogs("OK"))
                {
                    // A single cell inside the table widens the scope to the whole table, after a
                    // notice that the "OK" answer closes.
                    s.Run("select A2");
                    s.Click(s.Manager.rbDeleteBlankRows);
                    Assert.Contains("Blank rows will be deleted in the whole table.", d.All);
                    Assert.Contains("1 blank row has been deleted.", d.All);
                    Assert.Equal("c", s.Value("A3"));
                    Assert.Equal("outside", s.Value("D3"));
                    // D3 keeps its place, so only the table's own row was removed rather than the
                    // sheet row, and the table shrinks to A1:B3.
                    Assert.Equal("$A$1:$B$3", s.Sheet.Range["A1", System.Type.Missing].ListObject.Range.get_Address());
                }
            });
        }

        [Fact]
        public void SelectionsItCannotTakeAreReportedAndLeftAlone()
        {
            Ui.Run(() =>
            {
                // The first sheet has rows 1 to 5 with row 3 blank. The book also gets an empty
                // sheet and a protected sheet filled the same way.
                using (var s = Session.Start(ws => Fill(ws, 5, 3), book =>
                {
                    book.AddWorksheet("Empty");
                    Fill(book.AddWorksheet("Locked"), 5, 3);
                    book.Worksheet("Locked").Protect();
                }))
                {
                    using (var d = new Dialogs("OK"))
                    {
                        s.Run("select A1:C2,A4:C5");
                        s.Click(s.Manager.rbDeleteBlankRows);
                        // A selection of two areas is refused with a message instead of being
                        // processed area by area.
                        Assert.Contains("does not work on a selection of several areas", d.All);
                        s.Run("sheet Empty");
                        s.Click(s.Manager.rbDeleteBlankColumns);
                        // An empty sheet is not an error: it reports a count of zero.
                        Assert.Contains("0 blank columns have been deleted.", d.All);
                        s.Run("sheet Locked");
                        s.Run("select A1:C5");
                        s.Click(s.Manager.rbDeleteBlankRows);
                        Assert.Contains("The worksheet is protected.", d.All);
                        // Exactly three messages, one per click. A3 on the protected sheet is
                        // still empty, whereas a deleted row 3 would have brought 41 up into it.
                        Assert.Equal(3, d.Seen.Count);
                        Assert.Null(s.Value("A3"));
                    }
                    // another command on the protected sheet is none of this module's business
                    using (var d = new Dialogs("OK"))
                    {
                        s.Click(s.Manager.rcbFullPath, true);
                        // A command from another module on the protected sheet raises no message.
                        Assert.Empty(d.Seen);
                    }
                }
            });
        }

        [Fact]
        public void EmptySheetsGoAfterOkAndStayAfterCancel()
        {
            Ui.Run(() =>
            {
                // The data sheet plus two empty sheets gives three sheets in all.
                using (var s = Session.Start(ws => ws.Cell("A1").Value = 1, book => { book.AddWorksheet("Empty1"); book.AddWorksheet("Empty2"); }))
                {
                    using (var d = new Dialogs("Cancel"))
                    {
                        s.Click(s.Manager.rbDeleteEmptySheets);
                        Assert.Contains("2 empty sheets will be deleted.", d.All);
                        // With Cancel the book keeps all three sheets.
                        Assert.Equal(3, s.App.ActiveWorkbook.Worksheets.Count);
                    }
                    using (var d = new Dialogs("OK"))
                    {
                        s.Click(s.Manager.rbDeleteEmptySheets);
                        Assert.Equal(1, s.App.ActiveWorkbook.Worksheets.Count);
                        // With OK only the data sheet remains, and its value is untouched.
                        Assert.Equal(1.0, s.Value("A1"));
                    }
                }
            });
        }

        [Fact]
        public void SheetsThatCannotGoAreKeptWithAMessage()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start())
                using (var d = new Dialogs("OK"))
                {
                    s.Click(s.Manager.rbDeleteEmptySheets);
                    // A book with a single sheet is refused even though that sheet is empty.
                    Assert.Contains("The workbook has only one sheet.", d.All);
                    Assert.Equal(1, s.App.ActiveWorkbook.Worksheets.Count);
                }
                // Book-level Protect locks the structure, so the empty sheet cannot be removed and
                // both sheets stay.
                using (var s = Session.Start(ws => ws.Cell("A1").Value = 1, book => { book.AddWorksheet("Empty"); book.Protect(); }))
                using (var d = new Dialogs("OK"))
                {
                    s.Click(s.Manager.rbDeleteEmptySheets);
                    Assert.Contains("The structure of this workbook is protected", d.All);
                    Assert.Equal(2, s.App.ActiveWorkbook.Worksheets.Count);
                }
            });
        }
    }
}
