/*
 * A dialog that shows a NiceException's detail text in a rich text box and offers a Close button
 * as its only control. When automatic logging is on, each constructor writes the full report to a
 * log file, and the Load handler then adds a note about where that file is.
 */
using System.Windows.Forms;
using System;
using BIMStandardsManager.Resources;

namespace Sytatra.Common.Exception
{
    public class NiceExceptionWindow : Form
    {
        private Button btnClose;
        private System.ComponentModel.IContainer components;
        private NiceException _niceEx;
        private ToolTip errorToolTip;
        private RichTextBox rtbDetail;

        private string _logFile;
        /// <summary>
        /// Starts true, so a new window writes a log unless this is changed.
        /// </summary>
        private bool _autoWriteLog = true;
        public bool AutoWriteLog
        {
            get { return _autoWriteLog; }
            set { _autoWriteLog = value; }
        }

        public NiceExceptionWindow(System.Exception ex)
        {
            InitializeComponent();

            _niceEx = new NiceException(ex);
            
            
            // _autoWriteLog is still at its initial true here, because the property can only be
            // set after construction, so every new window writes a log.
            if (_autoWriteLog)
            {                
                _logFile = _niceEx.WriteToLogFile();
            }            
        }

        /// <summary>
        /// Uses the caller's instance, so any additional details it added earlier appear in the
        /// written log.
        /// </summary>
        public NiceExceptionWindow(NiceException nex)
        {
            InitializeComponent();

            _niceEx = nex;
            
            
            if (_autoWriteLog)
            {
                _logFile = _niceEx.WriteToLogFile();                
            }
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Sytatra.Common.Exception.NiceExceptionWindow));
            this.btnClose = new System.Windows.Forms.Button();
            this.errorToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.rtbDetail = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // rtbDetail
            // 
            resources.ApplyResources(this.rtbDetail, "rtbDetail");
            this.rtbDetail.Name = "rtbDetail";
            // 
            // NiceExceptionWindow
            // 
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.rtbDetail);
            this.Controls.Add(this.btnClose);
            this.Name = "NiceExceptionWindow";
            this.Load += new System.EventHandler(this.NiceExceptionWindow_Load);
            this.ResumeLayout(false);

        }
        #endregion
        
        /// <summary>
        /// Shows the chained exception details and, when automatic logging is on, the log path; a
        /// failed write leaves _logFile null, so the path shown is empty.
        /// </summary>
        private void NiceExceptionWindow_Load(object sender, EventArgs e)
        {
            this.Text = NiceException.ApplicationName + " " + ExceptionResources.String_Error;
            rtbDetail.Text = ExceptionResources.String_PleasePassOnTheFollowingInformation + 
                _niceEx.GetDetails();            
            // Reads the flag at load time, so changing AutoWriteLog after construction changes
            // only this message, not whether a log was written.
            if(_autoWriteLog)
            {
                rtbDetail.AppendText(String.Format(ExceptionResources.String_AdditionalDetailsMayBeFound, _logFile));
            }
        }

        /// <summary>
        /// The title bar has no control box, so this button is the dialog's visible way to close.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        
    }
}
