/*
 * Reads and writes the add-in's options in the current user's registry. GetOptionsRegistryKey gives
 * the path of a product's options key under HKEY_CURRENT_USER; the getters return the caller's
 * default while the key or the value is missing. A flag is kept as a DWORD (0 or 1), a number as a
 * DWORD and a list of strings as a multi-string value; writing creates the key when needed.
 */
using System;
using Microsoft.Win32;

namespace AddinExpress.AddIns.Common
{
    public static class adxRegSettings
    {
        /// <summary>
        /// "Software\{productName}\Options", followed by "\{subKey}" when a sub key is given.
        /// </summary>
        public static string GetOptionsRegistryKey(string productName, string subKey)
        {
            string key = @"Software\" + productName + @"\Options";
            if (!string.IsNullOrEmpty(subKey))
                key += @"\" + subKey;
            return key;
        }

        public static bool RegGetBoolValue(string keyName, string valueName, bool defaultValue)
        {
            object value = getValue(keyName, valueName);
            if (value == null)
                return defaultValue;
            return Convert.ToInt32(value) != 0;
        }

        public static void RegSetBoolValue(string keyName, string valueName, bool value)
        {
            setValue(keyName, valueName, value ? 1 : 0, RegistryValueKind.DWord);
        }

        public static int RegGetIntValue(string keyName, string valueName, int defaultValue)
        {
            object value = getValue(keyName, valueName);
            if (value == null)
                return defaultValue;
            return Convert.ToInt32(value);
        }

        public static void RegSetIntValue(string keyName, string valueName, int value)
        {
            setValue(keyName, valueName, value, RegistryValueKind.DWord);
        }

        public static string[] RegGetStringsValue(string keyName, string valueName, string[] defaultValue)
        {
            string[] value = getValue(keyName, valueName) as string[];
            if (value == null)
                return defaultValue;
            return value;
        }

        public static void RegSetStringsValue(string keyName, string valueName, string[] value)
        {
            setValue(keyName, valueName, value, RegistryValueKind.MultiString);
        }

        private static object getValue(string keyName, string valueName)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName))
            {
                if (key == null)
                    return null;
                return key.GetValue(valueName);
            }
        }

        private static void setValue(string keyName, string valueName, object value, RegistryValueKind kind)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyName))
            {
                key.SetValue(valueName, value, kind);
            }
        }
    }
}
