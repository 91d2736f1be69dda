/*
 * Snapshots the Windows clipboard into a static dictionary keyed by format name, so it can be put
 * back later. Save copies every readable format except the enhanced metafile. Restore rebuilds a
 * DataObject from the stored entries, places it on the clipboard and empties the store. The calls
 * pair as Save then Restore: a second Save replaces the snapshot, and a Restore without a Save
 * puts an empty data object on the clipboard. Failures are logged and swallowed, so neither method
 * throws to its caller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace AddinExpress.AddIns.xlQuickTools
{
    [System.Runtime.InteropServices.ComVisible(false)]
    internal static class ClipboardDataSaver
    {
        internal static void Save()
        {
            // Clearing first keeps a new snapshot from mixing with an earlier one.
            clipboardData.Clear();
            IDataObject data = null;
            try
            {
                data = Clipboard.GetDataObject();
            }
            catch (Exception ex)
            {
                AddinManager.Logger.AddException(" #### ClipboardDataSaver.SaveClipboardData() GetDataObject", ex);
            }
            if (data == null)
                return;

            try
            {
                foreach (string format in data.GetFormats())
                {
                    try
                    {
                        if (format == DataFormats.EnhancedMetafile)
                            continue;

                        // If one format fails, including Add throwing on a repeated format name,
                        // the inner handler catches it. Only that format is lost and the loop goes
                        // on.
                        if (data.GetDataPresent(format))
                        {
                            clipboardData.Add(format, data.GetData(format));
                        }
                    }
                    catch (Exception ex)
                    {
                        AddinManager.Logger.AddException(" #### ClipboardDataSaver.SaveClipboardData() GetData", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                AddinManager.Logger.AddException(" #### ClipboardDataSaver.SaveClipboardData() GetFormats", ex);
            }
        }

        internal static void Restore()
        {
            try
            {
                DataObject data = new DataObject();

                if (data != null)
                {
                    try
                    {
                        foreach (string format in clipboardData.Keys)
                        {
                            data.SetData(format, clipboardData[format]);
                        }
                    }
                    catch (Exception ex)
                    {
                        AddinManager.Logger.AddException(" #### ClipboardDataSaver.RestoreClipboardData() SetData", ex);
                    }
                }

                // The clipboard is replaced even if some SetData calls failed, so it may end up
                // holding only the formats that could be set.
                Clipboard.SetDataObject(data);
            }
            catch (Exception ex)
            {
                AddinManager.Logger.AddException(" #### ClipboardDataSaver.RestoreClipboardData()", ex);
            }
            finally
            {
                // This runs whether or not the clipboard write succeeded, so a snapshot can be
                // restored only once.
                clipboardData.Clear();
            }
        }

        private static Dictionary<string, object> clipboardData = new Dictionary<string, object>();
    }
}
