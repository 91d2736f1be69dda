/*
 * The static log for code that has no logger at hand: it writes to the add-in's log (the last
 * Logger made) and, before there is one, to the trace listeners. It lives in the namespace that
 * encloses the add-in's own, so the add-in's classes reach it without an import.
 */
using System.Diagnostics;
using AddinExpress.AddIns.Common;

namespace AddinExpress.AddIns
{
    public static class Log
    {
        public static void AddMessage(string message)
        {
            Logger logger = Logger.Current;
            if (logger != null)
                logger.AddMessage(message);
            else
                Trace.WriteLine(message);
        }

        public static void AddException(string message, string exceptionMessage)
        {
            AddMessage(message + ": " + exceptionMessage);
        }
    }
}
