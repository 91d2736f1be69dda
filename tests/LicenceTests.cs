/*
 * The licence check stays in force: with the refusing licence component a real ribbon click on a
 * command ends at the trial form and the command does not run.
 */
using System.Linq;
using Xunit;

namespace xlQuickTools.Tests
{
    public class LicenceTests
    {
        [Fact]
        public void ARealClickOnACommandEndsAtTheTrialForm()
        {
            Ui.Run(() =>
            {
                using (var s = Session.Start(ws => { ws.Cell("A1").Value = 1; ws.Cell("A3").Value = 3; }))
                {
                    s.Run("select A1:A3");
                    using (var d = new Dialogs("Close"))
                    {
                        s.Manager.rbDeleteBlankRows.PerformClick();
                        Assert.Contains("trial period is over", d.Seen.Single());
                    }
                    Assert.Null(s.Value("A2"));
                    Assert.Equal(3.0, s.Value("A3"));
                }
            });
        }
    }
}
