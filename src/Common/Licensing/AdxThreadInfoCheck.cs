/*
 * The licence check in front of the add-in's commands, and the purchase reminders. The check asks
 * the licence component (through the add-in's AdxThreadInfo) and refuses when the copy is neither
 * activated nor in its trial period, showing the trial form. The reminders show the buy-now dialogue
 * when the copy is not activated (an unpaid copy); the timed ones come at most once a day.
 */
using AddinExpress.AddIns.xlQuickTools;
using Statistic = global::AddIns.Templates.Statistic.Statistic;

namespace AddinExpress.AddIns.Common
{
    internal class AdxThreadInfoCheck
    {
        /// <summary>
        /// The occasions for the buy-now dialogue: start-up (buy now, or check for a free update),
        /// a command (with Help and Support buttons), and the timed reminders after a command.
        /// </summary>
        internal enum DialogueMode
        {
            BuyNowFreeCheckForUpdate,
            FormWithHelpAndSupportButtons,
            Timer,
            Marketing
        }

        /// <summary>
        /// isCollection tells whether the check runs for a collection of add-ins; this add-in has one
        /// licence component, which answers the same either way.
        /// </summary>
        internal AdxThreadInfoCheck(bool isCollection)
        {
        }

        /// <summary>
        /// The check in front of a command: true when the copy is activated or in its trial period;
        /// otherwise it shows the trial form and returns false. The statistics take no part in it.
        /// </summary>
        internal bool Execute(AdxThreadInfoProperties properties, Statistic statistic)
        {
            using (AdxThreadInfo threadInfo = new AdxThreadInfo(properties))
            {
                bool show;
                Execute(threadInfo, out show);
                return !show;
            }
        }

        /// <summary>
        /// Shows the trial form when the copy is neither activated nor in its trial period; show
        /// tells whether it did.
        /// </summary>
        internal void Execute(AdxThreadInfo threadInfo, out bool show)
        {
            bool activated;
            int trialDays;
            AdxThreadInfoCache.Get(threadInfo, out activated, out trialDays);
            show = !activated && trialDays <= 0;
            if (show)
            {
                threadInfo.ShowTrialForm();
            }
        }

        /// <summary>
        /// Shows the buy-now dialogue for a copy that is not activated. The Timer and Marketing
        /// reminders are skipped when the dialogue was shown less than a day ago.
        /// </summary>
        internal void Execute(AdxThreadInfoProperties properties, DialogueMode mode, DisplayModeParameters parameters)
        {
            using (AdxThreadInfo threadInfo = new AdxThreadInfo(properties))
            {
                bool activated;
                int trialDays;
                AdxThreadInfoCache.Get(threadInfo, out activated, out trialDays);
                if (activated)
                    return;

                if ((mode == DialogueMode.Timer || mode == DialogueMode.Marketing) &&
                    parameters != null && !parameters.ReminderDue)
                    return;

                using (BuyNowForm form = new BuyNowForm(properties, threadInfo, trialDays,
                    mode == DialogueMode.FormWithHelpAndSupportButtons))
                {
                    form.ShowDialog();
                }

                if (parameters != null)
                    parameters.DialogueShown();
            }
        }
    }
}
