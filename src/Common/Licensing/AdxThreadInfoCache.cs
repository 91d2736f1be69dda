/*
 * Keeps the licence state (activated, trial days left) that the licence component last gave, so
 * that the check in front of every command does not ask the component each time. Clear forgets it
 * (after the activation wizard), and the next check asks the component again.
 */
using AddinExpress.AddIns.xlQuickTools;

namespace AddinExpress.AddIns.Common
{
    internal static class AdxThreadInfoCache
    {
        private static readonly object sync = new object();
        private static bool known;
        private static bool activated;
        private static int trialDays;

        /// <summary>
        /// The licence state, read from the component of threadInfo when none is kept.
        /// </summary>
        internal static void Get(AdxThreadInfo threadInfo, out bool isActivated, out int daysLeft)
        {
            lock (sync)
            {
                if (!known)
                {
                    activated = threadInfo.ActivatedVersion;
                    trialDays = threadInfo.TrialDays;
                    known = true;
                }
                isActivated = activated;
                daysLeft = trialDays;
            }
        }

        internal static void Clear(AdxThreadInfo threadInfo)
        {
            lock (sync)
            {
                known = false;
            }
        }
    }
}
