/*
 * Keeps, under the add-in's options key of the current user's registry, when the buy-now dialogue
 * was last shown, so that the timed reminders (the Timer and Marketing dialogue modes) come at most
 * once a day. It only spaces the reminders: the licence check never reads it.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace AddinExpress.AddIns.Common
{
    internal class DisplayModeParameters
    {
        private const string LastShownValueName = "BuyNowDialogueLastShown";
        private static readonly TimeSpan ReminderInterval = TimeSpan.FromDays(1);

        private readonly string registryKey;

        /// <summary>
        /// The add-in's parameters; AddinManager sets them at start-up.
        /// </summary>
        internal static DisplayModeParameters Instance { get; set; }

        internal DisplayModeParameters(string registryKey)
        {
            this.registryKey = registryKey;
        }

        /// <summary>
        /// True when the dialogue was never shown, or last shown a day ago or more.
        /// </summary>
        internal bool ReminderDue
        {
            get
            {
                if (string.IsNullOrEmpty(registryKey))
                    return true;
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(registryKey))
                {
                    string text = key != null ? key.GetValue(LastShownValueName) as string : null;
                    DateTime lastShown;
                    if (text == null || !DateTime.TryParse(text, CultureInfo.InvariantCulture,
                        DateTimeStyles.RoundtripKind, out lastShown))
                        return true;
                    return DateTime.UtcNow - lastShown >= ReminderInterval;
                }
            }
        }

        /// <summary>
        /// Notes that the dialogue was shown now.
        /// </summary>
        internal void DialogueShown()
        {
            if (string.IsNullOrEmpty(registryKey))
                return;
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(registryKey))
            {
                key.SetValue(LastShownValueName, DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture));
            }
        }
    }
}
