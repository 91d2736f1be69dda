/*
 * Describes an add-in to the licence check and the purchase dialogues: its string resources (the
 * product name and its links), its assembly (the version) and its icon. Consts.GetThreadInfoProperties
 * builds a new one for every check.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Resources;

namespace AddinExpress.AddIns.Common
{
    public class AdxThreadInfoProperties
    {
        private ResourceManager strings;
        private Assembly addinAssembly;
        private Icon icon;

        /// <summary>
        /// threadType is the type of the add-in's licence component and buyNowUrlCode names the
        /// add-in on the maker's purchase page; the add-in's AdxThreadInfo creates that component and
        /// its strings hold the purchase link, so neither is kept. messages is null in the add-in's
        /// call and is not used.
        /// </summary>
        public void Init(Type threadType, ResourceManager strings, ResourceManager messages,
            Assembly addinAssembly, Icon icon, AddinExpress.AddIns.XL.IxnenexAddinBuyNowUrlCode buyNowUrlCode)
        {
            this.strings = strings;
            this.addinAssembly = addinAssembly;
            this.icon = icon;
        }

        /// <summary>
        /// A string of the add-in's resources by name, or an empty string when there is none.
        /// </summary>
        internal string GetString(string name)
        {
            string value = strings != null ? strings.GetString(name) : null;
            return value ?? string.Empty;
        }

        internal string ProductName
        {
            get { return GetString("ProductName"); }
        }

        internal string ProductVersion
        {
            get { return addinAssembly != null ? addinAssembly.GetName().Version.ToString() : string.Empty; }
        }

        internal Icon Icon
        {
            get { return icon; }
        }
    }
}
