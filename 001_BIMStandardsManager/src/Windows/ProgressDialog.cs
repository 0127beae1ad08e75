/*
 * Shows how far a check run has got and lets the user ask to stop it. Each ICheckProgress setter
 * clamps negative input to zero, rebuilds the affected bar and label from the stored counts, then
 * repaints and pumps messages. The caller starts a new model's counts with SetTotalChecks, which
 * also sets the checks done back to zero. After a click on Cancel, CancelRequested stays true and
 * the button stays disabled; the caller reads the flag between checks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BIMStandardsManager.Interfaces;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows
{
    /// <summary>
    /// Modeless progress of a check run: models done, checks done, the current status and a Cancel
    /// button. The checks run on the same thread as this window, so every setter repaints and pumps
    /// the message queue; that is also how a click on Cancel gets through.
    /// </summary>
    public class ProgressDialog : System.Windows.Forms.Form, ICheckProgress
    {
        private Label lblModels;
        private ProgressBar pbModels;
        private Label lblChecks;
        private ProgressBar pbChecks;
        private Label lblStatus;
        private Button btnCancel;

        private bool _cancelRequested = false;
        private bool _cancelAvailable = true;
        /// <summary>
        /// Starts at one so that the label reads "1 / 1" before SetNumModels is called.
        /// </summary>
        private int _numModels = 1;
        private int _modelsDone = 0;
        private int _totalChecks = 0;
        private int _checksDone = 0;

        public ProgressDialog()
        {
            InitializeComponent();
            updateModels();
            updateChecks();
        }

        public bool CancelRequested
        {
            get { return _cancelRequested; }
        }

        public void SetNumModels(int num)
        {
            _numModels = Math.Max(num, 0);
            updateModels();
            refresh();
        }

        public void SetModelsDone(int done)
        {
            _modelsDone = Math.Max(done, 0);
            updateModels();
            refresh();
        }

        public void SetTotalChecks(int total)
        {
            _totalChecks = Math.Max(total, 0);
            // A new total starts a new model's checks, so the bar begins empty again.
            _checksDone = 0;
            updateChecks();
            refresh();
        }

        public void SetChecksDone(int done)
        {
            _checksDone = Math.Max(done, 0);
            updateChecks();
            refresh();
        }

        public void SetStatus(string msg)
        {
            lblStatus.Text = msg;
            refresh();
        }

        public void SetTitle(string title)
        {
            Text = CommonResources.String_ModelReview + " - " + title;
            refresh();
        }

        public void SetCancelAvailable(bool isAvailable)
        {
            _cancelAvailable = isAvailable;
            // The button stays disabled once cancel has been requested, even if availability is
            // turned back on.
            btnCancel.Enabled = _cancelAvailable && !_cancelRequested;
            refresh();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _cancelRequested = true;
            btnCancel.Enabled = false;
            lblStatus.Text = ExceptionResources.String_Cancelling;
            refresh();
        }

        private void updateModels()
        {
            // The bar's maximum is at least 1. The value is capped at it because a ProgressBar
            // rejects a Value above its Maximum.
            pbModels.Maximum = Math.Max(_numModels, 1);
            pbModels.Value = Math.Min(_modelsDone, pbModels.Maximum);
            // Counts the model in progress: with 3 models and 1 done it reads "2 / 3", and when
            // all 3 are done it stays at "3 / 3" rather than "4 / 3".
            lblModels.Text = CommonResources.String_Model + " " + Math.Min(_modelsDone + 1, Math.Max(_numModels, 1)) + " / " + Math.Max(_numModels, 1);
        }

        private void updateChecks()
        {
            pbChecks.Maximum = Math.Max(_totalChecks, 1);
            pbChecks.Value = Math.Min(_checksDone, pbChecks.Maximum);
            // The label shows the raw counts, so with no checks it reads "0 / 0" while the bar
            // uses a maximum of 1.
            lblChecks.Text = CommonResources.String_Check + " " + _checksDone + " / " + _totalChecks;
        }

        private void refresh()
        {
            // Setters can still be called after the window has been closed and disposed; in that
            // case nothing is repainted or pumped.
            if (IsDisposed)
                return;
            Refresh();
            // The checks hold this thread, so only this call lets the Cancel click and repaints
            // reach the form.
            Application.DoEvents();
        }

        private void InitializeComponent()
        {
            lblModels = new Label();
            pbModels = new ProgressBar();
            lblChecks = new Label();
            pbChecks = new ProgressBar();
            lblStatus = new Label();
            btnCancel = new Button();
            SuspendLayout();

            lblModels.Location = new Point(12, 12);
            lblModels.Size = new Size(396, 18);
            lblModels.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            pbModels.Location = new Point(12, 32);
            pbModels.Size = new Size(396, 18);
            pbModels.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            lblChecks.Location = new Point(12, 60);
            lblChecks.Size = new Size(396, 18);
            lblChecks.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            pbChecks.Location = new Point(12, 80);
            pbChecks.Size = new Size(396, 18);
            pbChecks.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            lblStatus.Location = new Point(12, 108);
            lblStatus.Size = new Size(396, 36);
            lblStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblStatus.AutoEllipsis = true;

            btnCancel.Text = "Cancel";
            btnCancel.Location = new Point(333, 150);
            btnCancel.Size = new Size(75, 25);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.Click += new EventHandler(btnCancel_Click);

            // Cancel is the only way out while checks run; Command closes the dialog when done.
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Text = CommonResources.String_ModelReview;
            ClientSize = new Size(420, 187);
            Controls.Add(lblModels);
            Controls.Add(pbModels);
            Controls.Add(lblChecks);
            Controls.Add(pbChecks);
            Controls.Add(lblStatus);
            Controls.Add(btnCancel);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
