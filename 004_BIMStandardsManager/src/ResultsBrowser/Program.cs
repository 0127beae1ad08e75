/*
 * Starts the results browser: it applies the configured culture, optionally loads a results file
 * named as the first argument, installs a handler for unhandled UI-thread exceptions, and runs the
 * shared results window. The handler reports each exception through NiceException and a modal
 * NiceExceptionWindow.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Sytatra.Common.Exception;
using System.Threading;

namespace ResultsBrowser
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			// Runs first so the message box text and window resources below come out in the
			// configured culture.
			BIMStandardsManager.ConfigFile.SetCurrentCulture();
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			var sm = new BIMStandardsManager.SessionManager();
			string fileName = string.Empty;
			if (args != null && args.Length > 0)
			{
				fileName = args[0];
				// A missing file shows an error and ends the program before any window opens.
				if (!File.Exists(fileName))
				{
					MessageBox.Show(string.Format(BIMStandardsManager.Properties.Resources.String_File0NOTFOUND, fileName), BIMStandardsManager.Properties.Resources.String_FileNotFound, MessageBoxButtons.OK, MessageBoxIcon.Error);          
					return;
				}
				sm.ReadResults(fileName);
			}
			// Removing before adding keeps the handler registered only once.
			ThreadExceptionEventHandler handler = new ThreadExceptionEventHandler(Application_ThreadException);
			Application.ThreadException -= handler;
			Application.ThreadException += handler;
			var resultsWindow = BIMStandardsManager.Windows.ResultsWindow.Instance;
			resultsWindow.SetSessionManager(sm);
			// Sessions[0] relies on ReadResults having added a session whenever a file name was
			// given.
			if (fileName != string.Empty)
				resultsWindow.SetSession(sm.Sessions[0]);
			if (resultsWindow.Visible)
				resultsWindow.Reload();
			// Blocks until resultsWindow closes.
			Application.Run(resultsWindow);

			// Ensure the window will render when brought up
			resultsWindow.WindowState = (resultsWindow.WindowState == FormWindowState.Minimized) ? FormWindowState.Normal : resultsWindow.WindowState;
		}

		public static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			// Every exception reaching this handler opens the detail dialog, whatever its Source.
			if (e.Exception != null)
			{
				// These are static settings, so they apply to every NiceException created
				// afterwards.
				NiceException.ApplicationName = "Results Browser";
				NiceException.UniqueLogFileName = true;
				var nex = new NiceException(e.Exception);
				var xwin = new NiceExceptionWindow(nex);
				xwin.AutoWriteLog = true;
				xwin.TopMost = true;
				xwin.ShowDialog();
			}
		}
	}
}
