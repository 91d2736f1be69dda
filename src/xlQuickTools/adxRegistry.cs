/*
 * Exposes add-in settings as typed properties, each stored as a value under
 * AddinManager.OptionsKey through adxRegSettings. Nothing is cached: each get reads the stored
 * value and each set writes it at once, so two reads can differ if the stored value changes in
 * between. Each property passes its own value name and, for reads, a fallback value, so a fresh
 * install sees those fallbacks until something is written. Renaming a value name makes the
 * property read its fallback and ignore what was saved under the old name.
 */
using AddinExpress.AddIns.Common;
using System;

namespace AddinExpress.AddIns.xlQuickTools
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class adxRegistry
    {
        #region AddIn Options
        /// <summary>
        /// Falls back to true, so a reader sees a first start until it is set to false.
        /// </summary>
        public bool FirstStart {
            get {
                return adxRegSettings.RegGetBoolValue(AddinManager.OptionsKey, "FirstStart", true);
            }
            set {
                adxRegSettings.RegSetBoolValue(AddinManager.OptionsKey, "FirstStart", value);
            }
        }

        /// <summary>
        /// Stored separately from FirstStart under its own value name, and also falls back to true.
        /// </summary>
        public bool chFirstStart
        {
            get
            {
                return adxRegSettings.RegGetBoolValue(AddinManager.OptionsKey, "chFirstStart", true);
            }
            set
            {
                adxRegSettings.RegSetBoolValue(AddinManager.OptionsKey, "chFirstStart", value);
            }
        }

        /// <summary>
        /// Falls back to true when nothing has been stored.
        /// </summary>
        public bool CheckForUpdatesAtStartup
        {
            get
            {
                return adxRegSettings.RegGetBoolValue(AddinManager.OptionsKey, "CheckForUpdatesAtStartup", true);
            }
            set
            {
                adxRegSettings.RegSetBoolValue(AddinManager.OptionsKey, "CheckForUpdatesAtStartup", value);
            }
        }

        /// <summary>
        /// The only property in the AddIn Options region whose fallback is false.
        /// </summary>
        public bool UpdateWhenOkClicked
        {
            get
            {
                return adxRegSettings.RegGetBoolValue(AddinManager.OptionsKey, "UpdateWhenOkClicked", false);
            }
            set
            {
                adxRegSettings.RegSetBoolValue(AddinManager.OptionsKey, "UpdateWhenOkClicked", value);
            }
        }

        public bool CheckOnlyRelease
        {
            get
            {
                return adxRegSettings.RegGetBoolValue(AddinManager.OptionsKey, "CheckOnlyRelease", true);
            }
            set
            {
                adxRegSettings.RegSetBoolValue(AddinManager.OptionsKey, "CheckOnlyRelease", value);
            }
        }
        #endregion AddIn Options

        public System.Int32 MaxValuesCountToFilter
        {
            get
            {
                // The fallback uses integer division: 2147483647 / 65536 = 32767, since 65536 ×
                // 32767 = 2147418112 and the remainder of 65535 is dropped.
                return adxRegSettings.RegGetIntValue(AddinManager.OptionsKey, "MaxValuesCountToFilter", System.Int32.MaxValue / 65536);
            }
            set
            {
                adxRegSettings.RegSetIntValue(AddinManager.OptionsKey, "MaxValuesCountToFilter", value);
            }
        }

        /// <summary>
        /// All four AssistantForm values fall back to 0, so before any save they read as a 0 by 0
        /// size at position 0, 0.
        /// </summary>
        public System.Int32 AssistantFormWidth
        {
            get
            {
                return adxRegSettings.RegGetIntValue(AddinManager.OptionsKey, "AssistantFormWidth", 0);
            }
            set
            {
                adxRegSettings.RegSetIntValue(AddinManager.OptionsKey, "AssistantFormWidth", value);
            }
        }

        public System.Int32 AssistantFormHeight
        {
            get
            {
                return adxRegSettings.RegGetIntValue(AddinManager.OptionsKey, "AssistantFormHeight", 0);
            }
            set
            {
                adxRegSettings.RegSetIntValue(AddinManager.OptionsKey, "AssistantFormHeight", value);
            }
        }

        /// <summary>
        /// X and Y are separate values, and each read or write is its own call to adxRegSettings,
        /// so they are not saved as one unit.
        /// </summary>
        public System.Int32 AssistantFormX
        {
            get
            {
                return adxRegSettings.RegGetIntValue(AddinManager.OptionsKey, "AssistantFormX", 0);
            }
            set
            {
                adxRegSettings.RegSetIntValue(AddinManager.OptionsKey, "AssistantFormX", value);
            }
        }

        public System.Int32 AssistantFormY
        {
            get
            {
                return adxRegSettings.RegGetIntValue(AddinManager.OptionsKey, "AssistantFormY", 0);
            }
            set
            {
                adxRegSettings.RegSetIntValue(AddinManager.OptionsKey, "AssistantFormY", value);
            }
        }

        /// <summary>
        /// SelectionClipboardFullPath and SelectionClipboardRelative are independent values that
        /// both fall back to true, so both are on together by default.
        /// </summary>
        public System.Boolean SelectionClipboardFullPath
        {
            get
            {
                return adxRegSettings.RegGetBoolValue(AddinManager.OptionsKey, "SelectionClipboardFullPath", true);
            }
            set
            {
                adxRegSettings.RegSetBoolValue(AddinManager.OptionsKey, "SelectionClipboardFullPath", value);
            }
        }

        public System.Boolean ShowBackupInfo
        {
            get
            {
                return adxRegSettings.RegGetBoolValue(AddinManager.OptionsKey, "ShowBackupInfo", true);
            }
            set
            {
                adxRegSettings.RegSetBoolValue(AddinManager.OptionsKey, "ShowBackupInfo", value);
            }
        }

        public System.Boolean SelectionClipboardRelative
        {
            get
            {
                return adxRegSettings.RegGetBoolValue(AddinManager.OptionsKey, "SelectionClipboardRelative", true);
            }
            set
            {
                adxRegSettings.RegSetBoolValue(AddinManager.OptionsKey, "SelectionClipboardRelative", value);
            }
        }

        /// <summary>
        /// Falls back to true, while its companion TheSameSelectionInformationMessage falls back to
        /// false.
        /// </summary>
        public System.Boolean TheSameSelection
        {
            get
            {
                return adxRegSettings.RegGetBoolValue(AddinManager.OptionsKey, "TheSameSelection", true);
            }
            set
            {
                adxRegSettings.RegSetBoolValue(AddinManager.OptionsKey, "TheSameSelection", value);
            }
        }

        public System.Boolean TheSameSelectionInformationMessage
        {
            get
            {
                return adxRegSettings.RegGetBoolValue(AddinManager.OptionsKey, "TheSameSelectionInformationMessage", false);
            }
            set
            {
                adxRegSettings.RegSetBoolValue(AddinManager.OptionsKey, "TheSameSelectionInformationMessage", value);
            }
        }

        /// <summary>
        /// TrackerActivated and TrackerInformationMessage both fall back to true.
        /// </summary>
        public System.Boolean TrackerActivated
        {
            get
            {
                return adxRegSettings.RegGetBoolValue(AddinManager.OptionsKey, "TrackerActivated", true);
            }
            set
            {
                adxRegSettings.RegSetBoolValue(AddinManager.OptionsKey, "TrackerActivated", value);
            }
        }

        public System.Boolean TrackerInformationMessage
        {
            get
            {
                return adxRegSettings.RegGetBoolValue(AddinManager.OptionsKey, "TrackerInformationMessage", true);
            }
            set
            {
                adxRegSettings.RegSetBoolValue(AddinManager.OptionsKey, "TrackerInformationMessage", value);
            }
        }

        public System.String[] CalculationRecents
        {
            get
            {
                // Falls back to null rather than an empty array, so callers must handle null when
                // nothing is stored.
                return adxRegSettings.RegGetStringsValue(AddinManager.OptionsKey, "CalculationRecents", null);
            }
            set
            {
                adxRegSettings.RegSetStringsValue(AddinManager.OptionsKey, "CalculationRecents", value);
            }
        }
    }
}
