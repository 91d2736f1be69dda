/*
 * Stand-in for the maker's usage statistics service (AddIns.Templates.Statistic), which counts how
 * often each command of an add-in is used and reports the counts to the maker. This stand-in only
 * counts in memory, for the life of the process, and sends nothing anywhere.
 */
using System.Collections.Generic;

namespace AddIns.Templates.Statistic
{
    /// <summary>
    /// The commands whose use is counted.
    /// </summary>
    public enum Addin
    {
        QuickTools,
        ColumnAssistant,
        FilterByResult,
        DocTransform,
        AddressToClipboard,
        FormulasToValues,
        TheSameSelection,
        InsertPictureComments,
        AbsoluteToRelative
    }

    /// <summary>
    /// What kind of use is counted.
    /// </summary>
    public enum IncreaseType
    {
        Click,
        FREQUENCY,
        AddinUsed,
        FirstMenu
    }

    public class Statistic
    {
        private static readonly Statistic instance = new Statistic();
        private readonly Dictionary<KeyValuePair<Addin, IncreaseType>, int> counts =
            new Dictionary<KeyValuePair<Addin, IncreaseType>, int>();

        public static Statistic GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Adds one to the count of the command and kind of use.
        /// </summary>
        public static void Increase(Addin addin, IncreaseType type)
        {
            lock (instance.counts)
            {
                var key = new KeyValuePair<Addin, IncreaseType>(addin, type);
                int count;
                instance.counts.TryGetValue(key, out count);
                instance.counts[key] = count + 1;
            }
        }
    }
}
