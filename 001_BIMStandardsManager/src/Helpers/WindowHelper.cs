using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BIMStandardsManager.Helpers
{
    public class WindowHelper
    {
        [DllImport("User32.dll")]
        public static extern Boolean SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Brings the host window to the foreground using its main window handle. The result of
        /// SetForegroundWindow is ignored.
        /// </summary>
        public static void ActivateRevitWindow(SessionManager mgr)
        {
            IntPtr revitWindow = mgr.Application.MainWindowHandle;
            BringToForeground(revitWindow);
        }

        /// <summary>
        /// SetForegroundWindow exists only on Windows; elsewhere the window stays as it is.
        /// </summary>
        public static void BringToForeground(IntPtr window)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                SetForegroundWindow(window);
        }

        /// <summary>
        /// Writes the value of the control holding the focus in the form to what it is bound to,
        /// as leaving the control would. Under Mono opening a menu leaves the focus where it is.
        /// </summary>
        public static void WriteFocusedBindings(ContainerControl form)
        {
            Control focused = form.ActiveControl;
            while (focused is ContainerControl)
                focused = ((ContainerControl)focused).ActiveControl;
            if (focused != null)
                foreach (Binding binding in focused.DataBindings) binding.WriteValue();
        }
    }
}
