/*
 * Filter the data by the selected values (rbAdd) and clear that filter (rbClearAll).
 */
using System;
using System.Linq;
using AddinExpress.AddIns.xlQuickTools;
using ClosedXML.Excel;
using Microsoft.Win32;
using Xunit;

namespace xlQuickTools.Tests
{
    /// <summary>
    /// Each test filters the same six data rows and reads back which rows are hidden, so every
    /// expectation is a list of row numbers.
    /// </summary>
    public class FilterByTests
    {
        static void Fill(IXLWorksheet ws)
        {
            ws.Cell("A1").Value = "Name"; ws.Cell("B1").Value = "City"; ws.Cell("C1").Value = "Qty";
            string[] names = { "Ann", "Bob", "Cid", "Dan", "Eve", "Fay" };
            // Paris is in rows 2 and 5, Rome in rows 3 and 6, and Oslo in rows 4 and 7; Qty in
            // rows 2 to 7 is 1, 2, 3, 4, 5, 2.
            string[] cities = { "Paris", "Rome", "Oslo", "Paris", "Rome", "Oslo" };
            int[] qty = { 1, 2, 3, 4, 5, 2 };
            for (int i = 0; i < 6; i++)
            {
                ws.Cell(i + 2, 1).Value = names[i]; ws.Cell(i + 2, 2).Value = cities[i]; ws.Cell(i + 2, 3).Value = qty[i];
            }
        }

        /// <summary>The hidden rows among the data rows 2..7.</summary>
        static string Hidden(Session s)
        {
            // Hidden rows are listed in ascending order, and an empty string means no row is
            // hidden.
            return string.Join(",", Enumerable.Range(2, 6).Where(r => (bool)s.Sheet.Range["A" + r, Type.Missing].EntireRow.Hidden));
        }

        [Fact]
        public void FilterBySelectedCitiesThenByQtyAndClear()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(Fill))
                using (var d = new Dialogs("OK"))
                {
                    s.Run("select B2:B3");
                    s.Click(s.Manager.rbAdd);
                    // B2:B3 select Paris and Rome, so only the Oslo rows, 4 and 7, are hidden.
                    Assert.Equal("4,7", Hidden(s));
                    Assert.True(s.Sheet.AutoFilterMode);
                    // a second column, from two areas, filters on top of the first
                    s.Run("select C2,C6");
                    s.Click(s.Manager.rbAdd);
                    // C2 and C6 hold 1 and 5, which keep rows 2 and 6; together with the city
                    // filter that hides 3, 4, 5 and 7.
                    Assert.Equal("3,4,5,7", Hidden(s));
                    Assert.True(s.Manager.SelectionFiltered);
                    s.Click(s.Manager.rbClearAll);
                    Assert.Equal("", Hidden(s));
                    // The sheet had no AutoFilter before, so clearing removes it too.
                    Assert.False(s.Sheet.AutoFilterMode);
                    Assert.False(s.Manager.SelectionFiltered);
                    Assert.Empty(d.Seen);
                }
            });
        }

        [Fact]
        public void ClearKeepsTheAutoFilterTheSheetHadBefore()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws => { Fill(ws); ws.Range("A1:C7").SetAutoFilter(); }))
                {
                    s.Run("select B4");
                    s.Click(s.Manager.rbAdd);
                    // B4 is Oslo, so rows 4 and 7 stay and the other four are hidden.
                    Assert.Equal("2,3,5,6", Hidden(s));
                    s.Click(s.Manager.rbClearAll);
                    Assert.Equal("", Hidden(s));
                    // Here the AutoFilter existed before the filter, so clearing keeps it.
                    Assert.True(s.Sheet.AutoFilterMode);
                }
            });
        }

        [Fact]
        public void AnEmptyCellOutsideTheDataWarnsAndMoreCellsThanTheLimitAskFirst()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws => { Fill(ws); ws.Cell("E1").Value = "Note"; }))
                using (var d = new Dialogs("OK", "OK", "Cancel", "OK"))
                {
                    // column D holds no values (inside the used area), column G lies past the data
                    foreach (string cell in new[] { "D3", "G3" })
                    {
                        s.Run("select " + cell);
                        s.Click(s.Manager.rbAdd);
                    }
                    Assert.Equal(2, d.Seen.Count);
                    Assert.All(d.Seen, t => Assert.Contains("outside the data", t));
                    Assert.Equal("", Hidden(s));
                    Assert.False(s.Sheet.AutoFilterMode);
                    // two cells over a limit of one: the question, closed, stops; answered OK, filters
                    Registry.CurrentUser.CreateSubKey(AddinManager.OptionsKey).SetValue("MaxValuesCountToFilter", 1);
                    s.Run("select B2,B5");
                    s.Click(s.Manager.rbAdd);
                    // The first ask of the two-cell selection gets Cancel, and nothing is
                    // filtered.
                    Assert.Equal("", Hidden(s));
                    s.Click(s.Manager.rbAdd);
                    Assert.Equal(4, d.Seen.Count);
                    Assert.Contains("more than 1 cells", d.Seen[3]);
                    // B2 and B5 are both Paris, so the second click, answered OK, keeps rows 2 and
                    // 5.
                    Assert.Equal("3,4,6,7", Hidden(s));
                }
            });
        }
    }
}
