/*
 * The Column Assistant task pane (ColumnAssistantModule -> Column.ColumnAssistantPane hosting
 * ColumnAssistantForm) moves and auto-fits the columns of the selection's data range.
 */
using System;
using System.Linq;
using System.Reflection;
using AddinExpress.AddIns.Common;
using AddinExpress.AddIns.xlQuickTools;
using AddinExpress.AddIns.xlQuickTools.Column;
using ClosedXML.Excel;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using Xunit;

namespace xlQuickTools.Tests
{
    /// <summary>
    /// The tests open the pane on a small sheet, work its private toolbar buttons and tree by
    /// reflection, and then check two things after each step: the cells and column widths on the
    /// worksheet, and the order of the nodes in the tree.
    /// </summary>
    public class ColumnAssistantTests
    {
        /// <summary>Name, City, Qty with four rows in A1:C5, widths 11, 22, 7.</summary>
        static void Fill(IXLWorksheet ws)
        {
            ws.Cell("A1").Value = "Name"; ws.Cell("B1").Value = "City"; ws.Cell("C1").Value = "Qty";
            // Qty is r * 10, so rows 2 to 5 hold 20 to 50. The three widths differ, so after a
            // move a width alone tells which column now sits where.
            for (int r = 2; r <= 5; r++) { ws.Cell(r, 1).Value = "n" + r; ws.Cell(r, 2).Value = "c" + r; ws.Cell(r, 3).Value = r * 10; }
            ws.Column(1).Width = 11; ws.Column(2).Width = 22; ws.Column(3).Width = 7;
        }

        /// <summary>Shows the pane as the module does once its licence check has passed; gives the hosted screen.</summary>
        static ColumnAssistantForm Open(Session s)
        {
            // enableTaskPane is set by hand before ShowTaskPane, so the pane comes up enabled
            // without the ribbon click; the last test takes the ribbon path and finds the pane
            // shown but disabled.
            s.Manager.enableTaskPane = true;
            XlTaskPanesManager.ShowTaskPane(s.Manager.TaskPaneItem, true);
            Assert.True(s.Manager.TaskPaneItem.TaskPaneInstance.Active);
            return Current(s);
        }

        static T Field<T>(ColumnAssistantForm form, string name)
        {
            // GetField gives null for a name that is not a private instance field, so a misspelt
            // name fails here with a NullReferenceException rather than at compile time. A field
            // of another type fails at the cast.
            return (T)typeof(ColumnAssistantForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        static ColumnAssistantForm Current(Session s)
        {
            // Single with the Visible filter needs exactly one visible form among the pane's
            // controls and throws on none or several. The selection test calls this again after
            // each change instead of keeping the first form.
            return s.Manager.TaskPaneItem.TaskPaneInstance.Controls.OfType<ColumnAssistantForm>().Single(f => f.Visible);
        }

        static TreeList Tree(ColumnAssistantForm form) { return Field<TreeList>(form, "ColumnsTree"); }

        /// <summary>
        /// The button is looked up by its private field name, so the strings passed by the tests
        /// must match the form's fields.
        /// </summary>
        static void Press(ColumnAssistantForm form, string button) { Field<BarButtonItem>(form, button).PerformClick(); }

        static void Select(TreeList tree, params int[] nodes)
        {
            // Clearing first makes the given indexes the whole selection; otherwise nodes picked
            // by an earlier call would stay selected and be moved too.
            tree.Selection.Clear();
            foreach (int i in nodes) tree.Nodes[i].Selected = true;
        }

        /// <summary>
        /// Reads the Name value of each node in tree order, e.g. "Name,City,Qty" for the filled
        /// sheet.
        /// </summary>
        static string Names(TreeList tree) { return string.Join(",", tree.Nodes.Select(n => n.GetValue("Name"))); }

        static string Row(Session s, int row)
        {
            // Numbers pass through Convert.ToString, so Qty 50 appears as "50" and an empty cell
            // as an empty item.
            return string.Join(",", new[] { "A", "B", "C" }.Select(c => Convert.ToString(s.Value(c + row))));
        }

        /// <summary>
        /// ColumnWidth is read from the row-1 cell, which gives the width of its whole column.
        /// </summary>
        static double Width(Session s, string column) { return Convert.ToDouble(s.Sheet.Range[column + "1", Type.Missing].ColumnWidth); }

        [Fact]
        public void MovingQtyToTheTopMovesItsColumnWithDataAndWidth()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(Fill))
                using (var d = new Dialogs("OK"))
                {
                    s.Run("select B2");
                    var form = Open(s);
                    var tree = Tree(form);
                    Assert.Equal("Name,City,Qty", Names(tree));
                    // A single cell at B2 gives nodes for the whole block A1:C5, so the Qty node's
                    // range is the column's part of that block, rows 1 to 5.
                    Assert.Equal("$C$1:$C$5", tree.Nodes[2].GetValue("Range"));
                    Select(tree, 2);
                    // Selecting a node in the tree also selects its range in the sheet.
                    Assert.Equal("$C$1:$C$5", ((Microsoft.Office.Interop.Excel.Range)s.App.Selection).Address);
                    Press(form, "btnTop");
                    Assert.Equal("Qty,Name,City", Row(s, 1));
                    // Row 5 shows that the data rows moved with the header: Qty 50 is now first,
                    // ahead of n5 and c5.
                    Assert.Equal("50,n5,c5", Row(s, 5));
                    // The widths travel with the columns: Qty's 7 is now in A, and 11 and 22 have
                    // each moved one place right.
                    Assert.Equal(new[] { 7.0, 11.0, 22.0 }, new[] { Width(s, "A"), Width(s, "B"), Width(s, "C") });
                    Assert.Equal("Qty,Name,City", Names(tree));
                    // An empty Seen list means no message box came up during the move.
                    Assert.Empty(d.Seen);
                }
            });
        }

        [Fact]
        public void UpDownBottomAndAutoFitActOnTheSelectedNodes()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(Fill))
                using (var d = new Dialogs("OK"))
                {
                    s.Run("select A1:C5");
                    var form = Open(s);
                    var tree = Tree(form);
                    // a block of two nodes moves as one
                    Select(tree, 0, 1);
                    // Node 0 is already at the top, so with it in the selection Up is disabled.
                    Assert.False(Field<BarButtonItem>(form, "btnUp").Enabled);
                    // The two-node block Name,City moves one place down past Qty, leaving Qty
                    // first.
                    Press(form, "btnDown");
                    Assert.Equal("Qty,Name,City", Row(s, 1));
                    Assert.Equal("20,n2,c2", Row(s, 2));
                    Assert.Equal("Qty,Name,City", Names(tree));
                    // After the move the tree selection follows the nodes to indexes 1 and 2. The
                    // sheet selection follows them as two areas, columns B and C.
                    Assert.Equal(new[] { 1, 2 }, form.GetSelectedNodesIndexes());
                    Assert.Equal("$B$1:$B$5,$C$1:$C$5", ((Microsoft.Office.Interop.Excel.Range)s.App.Selection).Address);
                    Press(form, "btnUp");
                    Assert.Equal("Name,City,Qty", Row(s, 1));
                    // Up restores the first order, and widths 11, 22 and 7 come back with it, so
                    // widths follow moves in both directions.
                    Assert.Equal(new[] { 11.0, 22.0, 7.0 }, new[] { Width(s, "A"), Width(s, "B"), Width(s, "C") });
                    // Bottom, after which the downward buttons are off
                    Select(tree, 0);
                    Press(form, "btnBottom");
                    // Name goes from first to last, giving City,Qty,Name; row 3 confirms the data
                    // moved: c3, 30, n3.
                    Assert.Equal("City,Qty,Name", Row(s, 1));
                    Assert.Equal("c3,30,n3", Row(s, 3));
                    // Name is now the last node, so both downward buttons are off.
                    Assert.False(Field<BarButtonItem>(form, "btnDown").Enabled);
                    Assert.False(Field<BarButtonItem>(form, "btnBottom").Enabled);
                    // auto-fit widens the column of a long text and keeps the width in the node
                    s.Run("set B4 a rather long text to make the column wider");
                    Select(tree, 1);
                    Press(form, "btnAutoSize");
                    double width = Width(s, "B");
                    Assert.True(width > 20, "width " + width);
                    // The node's ColumnWidth value is updated to the new sheet width, not left at
                    // 7.
                    Assert.Equal(width, Convert.ToDouble(tree.Nodes[1].GetValue("ColumnWidth")));
                    Assert.Empty(d.Seen);
                }
            });
        }

        [Fact]
        public void TheAutoFilterIsOffWhileTheAssistantIsOpenAndBackOnAfter()
        {
            Ui.Run(() =>
            {
                // This sheet starts with an AutoFilter over A1:C5, unlike the plain Fill used by
                // the other tests.
                using (var s = Session.Start(ws => { Fill(ws); ws.Range("A1:C5").SetAutoFilter(); }))
                using (var d = new Dialogs("OK"))
                {
                    s.Run("select B2");
                    Assert.True(s.Sheet.AutoFilterMode);
                    var form = Open(s);
                    // Opening the pane turns the sheet's AutoFilter off.
                    Assert.False(s.Sheet.AutoFilterMode);
                    // moving a column keeps it off
                    Select(Tree(form), 1);
                    Press(form, "btnTop");
                    // City, node 1, goes to the top.
                    Assert.Equal("City,Name,Qty", Row(s, 1));
                    Assert.False(s.Sheet.AutoFilterMode);
                    // the screen's Close button closes the pane and puts the filter back
                    form.mainTemplate.ButtonCancel.PerformClick();
                    Assert.False(s.Manager.TaskPaneItem.TaskPaneInstance.Active);
                    // Closing through ButtonCancel both deactivates the pane and turns the
                    // AutoFilter back on.
                    Assert.True(s.Sheet.AutoFilterMode);
                    Assert.Empty(d.Seen);
                }
            });
        }

        [Fact]
        public void AFilteredSheetKeepsTheMoveButtonsOffAndItsFilter()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(Fill))
                using (var d = new Dialogs("OK"))
                {
                    s.Run("select B3");
                    // rbAdd filters by the value at B3, so the sheet is filtered before the pane
                    // opens.
                    s.Click(s.Manager.rbAdd);
                    Assert.True(s.Sheet.FilterMode);
                    var form = Open(s);
                    var tree = Tree(form);
                    Assert.Equal("Name,City,Qty", Names(tree));
                    Select(tree, 1);
                    // The eight move buttons are checked one by one, and each button's name is
                    // passed as the failure message.
                    foreach (string b in new[] { "btnUp", "btnDown", "btnTop", "btnBottom", "mbtnUp", "mbtnDown", "mbtnTop", "mbtnBottom" })
                        Assert.False(Field<BarButtonItem>(form, b).Enabled, b);
                    // Dragging nodes is also switched off, so the tree offers no way to reorder
                    // columns.
                    Assert.False(tree.AllowDrop);
                    // Unlike the previous test, the AutoFilter stays on while the pane is open on
                    // a filtered sheet.
                    Assert.True(s.Sheet.AutoFilterMode);
                    // Hiding the pane leaves the filter in force and the column order unchanged.
                    s.Manager.TaskPaneItem.HideTaskPane();
                    Assert.True(s.Sheet.FilterMode);
                    Assert.Equal("Name,City,Qty", Row(s, 1));
                    Assert.Empty(d.Seen);
                }
            });
        }

        [Fact]
        public void ThePaneFollowsTheSelectionAndTheSheet()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(fillBook: b =>
                {
                    Fill(b.Worksheet("Sheet1"));
                    // F10 is a lone cell away from A1:C5, so selecting it gives a block of its
                    // own.
                    b.Worksheet("Sheet1").Cell("F10").Value = "x";
                    var w2 = b.AddWorksheet("Sheet2");
                    for (int r = 1; r <= 3; r++) { w2.Cell(r, 1).Value = r; w2.Cell(r, 2).Value = r * 2; }
                }))
                using (var d = new Dialogs("OK"))
                {
                    s.Run("select B2");
                    Open(s);
                    s.Run("select F10");
                    // Here the nodes take the names of their sheet columns, as they also do for
                    // Sheet2's all-number block.
                    Assert.Equal("Column F", Names(Tree(Current(s))));
                    s.Run("select A3");
                    Assert.Equal("Name,City,Qty", Names(Tree(Current(s))));
                    s.Run("sheet Sheet2");
                    Assert.Equal("Column A,Column B", Names(Tree(Current(s))));
                    Assert.Empty(d.Seen);
                }
            });
        }

        [Fact]
        public void TheRibbonButtonOpensThePaneDisabledWhileTheLicenceRefuses()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws => { Fill(ws); ws.Range("A1:C5").SetAutoFilter(); }))
                using (var d = new Dialogs("Close"))
                {
                    s.Run("select B2");
                    s.Click(s.Manager.rbColumnAssistant);
                    var pane = (ColumnAssistantPane)s.Manager.TaskPaneItem.TaskPaneInstance;
                    Assert.Contains("trial period is over", d.All);
                    Assert.True(pane.Active);
                    // The licence refusal leaves the pane active but disabled.
                    Assert.False(pane.Enabled);
                    s.Run("select A3");
                    // A disabled pane builds no form on a selection change, and the AutoFilter
                    // stays on because no form ever turned it off.
                    Assert.Empty(pane.Controls.OfType<ColumnAssistantForm>());
                    Assert.True(s.Sheet.AutoFilterMode);
                }
            });
        }
    }
}
