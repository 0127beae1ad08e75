/*
 * Replaces the system wait cursor with one loaded from a file for the lifetime of an instance. The
 * constructor saves a copy of the current wait cursor, loads the file and installs it under
 * OCR_WAIT; Dispose installs the saved copy under the same id and destroys the loaded one, so wrap
 * the instance in a using block.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;


namespace BIMStandardsManager
{
    /// <summary>
    /// BusyCursor class
    /// </summary>
    public class BusyCursor : IDisposable
    {
        public static int OCR_WAIT = 32514;

        [DllImport("user32", EntryPoint = "SetSystemCursor")]
        public static extern void SetSystemCursor(IntPtr hcur, int i);

        [DllImport("user32.dll", EntryPoint = "DestroyCursor")]
        public static extern bool DestroyCursor(IntPtr hCursor);

        [DllImport("user32.dll", EntryPoint = "LoadCursorFromFile")]
        public static extern IntPtr LoadCursorFromFile(string lpFileName);

        private Icon mOldBusyCursor;
        private IntPtr mNewBusyCursorPtr;

        public BusyCursor(string cursorFileName)
        {
            // The system cursor calls exist only on Windows; elsewhere the cursor stays as it is.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;
            mOldBusyCursor = Icon.FromHandle(Cursors.WaitCursor.CopyHandle());
            mNewBusyCursorPtr = LoadCursorFromFile(cursorFileName);
            SetSystemCursor(mNewBusyCursorPtr, OCR_WAIT);
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Null only when the constructor returned early off Windows, leaving nothing to
            // restore.
            if (mOldBusyCursor == null)
                return;
            SetSystemCursor(mOldBusyCursor.Handle, OCR_WAIT);
            DestroyCursor(mNewBusyCursorPtr);
        }

        #endregion
    }
}
