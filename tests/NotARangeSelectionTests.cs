/*
 * A selection that is not a range (here a comment's shape) gets each command's warning and changes
 * nothing: the Column Assistant, the filter, the copied address, the formula conversions and Calculate.
 */
using System.Linq;
using System.Windows.Forms;
using AddinExpress.MSO;
using Xunit;
using templateMessages = AddinExpress.AddIns.Templates.Localization.messages;
using messages = AddinExpress.AddIns.xlQuickTools.Localization.messages;

namespace xlQuickTools.Tests
{
    /// <summary>
    /// A comment shape is selected once, and then every listed command is clicked against it, each
    /// with its own dialog capture.
    /// </summary>
    public class NotARangeSelectionTests
    {
        [Fact]
        public void EachCommandWarnsAndChangesNothing()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws =>
                {
                    ws.Cell("A1").Value = "Name"; ws.Cell("A2").Value = 2; ws.Cell("A3").FormulaA1 = "A2*2";
                    ws.Cell("B2").CreateComment().AddText("note");
                }))
                {
                    // reValue gets "5" before the run, so rbApply is tried with a value entered.
                    s.Manager.reValue.PerformChange("5");
                    // The reply to the select command confirms that the selection is now the
                    // comment rather than a range.
                    Assert.StartsWith("selected the comment", s.Run("select comment B2"));
                    Clipboard.SetText("before");
                    var commands = new ADXRibbonCustomControl[] { s.Manager.rbColumnAssistant, s.Manager.rbAdd, s.Manager.rbCopy,
                        s.Manager.rbConvertToValue, s.Manager.rbAllToAbsolute, s.Manager.rbApply };
                    foreach (var command in commands)
                    {
                        using (var d = new Dialogs("OK"))
                        {
                            s.Click(command);
                            // The Column Assistant uses its module's own message, and the other
                            // commands share the templates warning.
                            string expected = command == s.Manager.rbColumnAssistant ? messages.msgErrorWrongSelection : templateMessages.WarningSelectionIsNotRange;
                            Assert.Contains(d.Seen, text => text.Contains(expected));
                        }
                    }
                    // A null TaskPaneInstance shows the pane was never created.
                    Assert.Null(s.Manager.TaskPaneItem.TaskPaneInstance);
                    Assert.Equal("before", Clipboard.GetText());
                    Assert.Equal(2.0, s.Value("A2"));
                    // The formula in A3 is unchanged, so neither conversion command touched it.
                    Assert.Equal("=A2*2", s.Sheet.Range["A3", System.Type.Missing].Formula);
                    Assert.False(s.Sheet.AutoFilterMode);
                }
            });
        }
    }
}
