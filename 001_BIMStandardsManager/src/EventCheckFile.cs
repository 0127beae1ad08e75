/*
 * Binds one check file to a document event for a settings UI. Checked and CheckFilePath are plain
 * auto properties, and DisplayStringForPath falls back to a prompt from the resources while no
 * path is set. BrowseForCheckFile has the shape of an event handler: it opens a single-file dialog
 * for .bcf files that starts in the folder of the running assembly and preselects the current
 * path. Only when the user confirms does it store the chosen path and raise PropertyChanged for
 * both CheckFilePath and DisplayStringForPath, so bound controls refresh. Assigning CheckFilePath
 * directly raises nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager
{
    public class EventCheckFile:INotifyPropertyChanged
    {
        /// <summary>
        /// Project events; each value is the index of its slot in ProjectEventsCheckFiles.
        /// </summary>
        public enum ProjectEventName
        {
            DocumentOpened = 0,
            DocumentSaving = 1,
            DocumentSyncingWithCentral = 2
        }

        /// <summary>
        /// Family events; each value is the index of its slot in FamilyEventsCheckFiles.
        /// </summary>
        public enum FamilyEventName
        {
            DocumentOpened = 0,
            DocumentSaving = 1
        }

        public bool Checked { get; set; }

        public string CheckFilePath { get; set; }

        public string DisplayStringForPath
        {
            get
            {
                // Null and empty both count as no path.
                if (CheckFilePath == null || CheckFilePath == "" || CheckFilePath == string.Empty)
                {
                    return CommonResources.String_ChooseACheckFileUsingTheButton;
                }
                else
                {
                    return CheckFilePath;
                }
            }
        }

        public EventCheckFile()
        {

        }

        public void BrowseForCheckFile(object o, EventArgs a)
        {
            var dlg = new OpenFileDialog();
            dlg.DefaultExt = "bcf";
            dlg.Filter = CommonResources.String_ModelReveiwCheckFiles + " (*.bcf)|*.bcf";
            dlg.CheckPathExists = true;
            dlg.CheckFileExists = true;
            dlg.AddExtension = true;
            dlg.AutoUpgradeEnabled = true;
            dlg.Multiselect = false;
            dlg.ReadOnlyChecked = true;
            dlg.RestoreDirectory = true;
            dlg.SupportMultiDottedExtensions = false;
            dlg.InitialDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            dlg.FileName = CheckFilePath;
            if (dlg.ShowDialog()== DialogResult.OK
                  && dlg.FileName != null)
            {
                this.CheckFilePath = dlg.FileName;
                NotifyPropertyChanged("CheckFilePath");
                NotifyPropertyChanged("DisplayStringForPath");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is checked for null first because there may be no listener attached.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
