/*
 * Runs the checks' expression matcher, StringRELC, on a typed text and shows the outcome as a
 * message in the result label. A Test click passes the expression box, the text and the case
 * option to Test. Test splits the expressions into lines, builds the matcher, and formats a match,
 * no-match or error message.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows
{
    /// <summary>
    /// Tries regular expressions against a text with the rules the checks use (StringRELC): each
    /// line of the expression box is one expression, anchored at both ends, and the text matches
    /// when any line matches it whole.
    /// </summary>
    public class TestRegexpWindow : Form
    {
        private Label lblExpression;
        private TextBox tbExpression;
        private Label lblText;
        private TextBox tbText;
        private CheckBox cbCaseSensitive;
        private Button btnTest;
        private Label lblResult;
        private Button btnClose;

        public TestRegexpWindow()
        {
            InitializeComponent();
            this.Icon = CommonResources.RVT_MR_launch;
        }

        /// <summary>
        /// The message the window shows for these inputs: whether the text matches and on which
        /// expression line, or why the expressions could not be used.
        /// </summary>
        internal string Test(string expression, string text, bool caseSensitive)
        {
            // Empty lines are kept, so the list has one entry per line of the box: "a\n\nb" gives
            // three entries, and the line number shown counts the same way.
            List<string> lines = new List<string>(expression.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None));
            if (expression == string.Empty)
            {
                // As an empty TextBox has no lines.
                lines.Clear();
            }

            StringRELC relc;
            try
            {
                relc = new StringRELC(lines, caseSensitive);
            }
            catch (ArgumentException ex)
            {
                // An invalid pattern or no expression at all.
                return ExceptionResources.String_RegularExpressionError + Environment.NewLine + ex.Message + Environment.NewLine + ExceptionResources.String_ReviewRegularExpression;
            }

            // Errors raised while matching become a message, so a failing match never escapes the
            // click handler. Construction errors other than ArgumentException are not caught here.
            try
            {
                if (relc.IsMatch(text))
                {
                    return CommonResources.String_TheExpressionsMatch + Environment.NewLine + CommonResources.String_MatchedOnLine + " " + (relc.MatchNumber + 1);
                }
                return ExceptionResources.String_TheExpressionsDoNotMatch;
            }
            catch (Exception ex)
            {
                return ExceptionResources.String_RegularExpressionTestError + Environment.NewLine + ex.Message;
            }
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            lblResult.Text = Test(tbExpression.Text, tbText.Text, cbCaseSensitive.Checked);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lblExpression = new Label();
            this.tbExpression = new TextBox();
            this.lblText = new Label();
            this.tbText = new TextBox();
            this.cbCaseSensitive = new CheckBox();
            this.btnTest = new Button();
            this.lblResult = new Label();
            this.btnClose = new Button();
            this.SuspendLayout();
            //
            // lblExpression
            //
            this.lblExpression.AutoSize = true;
            this.lblExpression.Location = new Point(12, 9);
            this.lblExpression.Name = "lblExpression";
            this.lblExpression.Text = "Regular expressions (one per line):";
            //
            // tbExpression
            //
            this.tbExpression.AcceptsReturn = true;
            this.tbExpression.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbExpression.Location = new Point(12, 28);
            this.tbExpression.Multiline = true;
            this.tbExpression.Name = "tbExpression";
            this.tbExpression.ScrollBars = ScrollBars.Vertical;
            this.tbExpression.Size = new Size(410, 100);
            this.tbExpression.TabIndex = 0;
            //
            // lblText
            //
            this.lblText.AutoSize = true;
            this.lblText.Location = new Point(12, 139);
            this.lblText.Name = "lblText";
            this.lblText.Text = "Text to test:";
            //
            // tbText
            //
            this.tbText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbText.Location = new Point(12, 158);
            this.tbText.Name = "tbText";
            this.tbText.Size = new Size(410, 20);
            this.tbText.TabIndex = 1;
            //
            // cbCaseSensitive
            //
            this.cbCaseSensitive.AutoSize = true;
            this.cbCaseSensitive.Location = new Point(12, 188);
            this.cbCaseSensitive.Name = "cbCaseSensitive";
            this.cbCaseSensitive.TabIndex = 2;
            this.cbCaseSensitive.Text = "Case sensitive";
            this.cbCaseSensitive.UseVisualStyleBackColor = true;
            //
            // btnTest
            //
            this.btnTest.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnTest.Location = new Point(347, 184);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new Size(75, 23);
            this.btnTest.TabIndex = 3;
            this.btnTest.Text = "Test";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new EventHandler(this.btnTest_Click);
            //
            // lblResult
            //
            this.lblResult.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblResult.BorderStyle = BorderStyle.Fixed3D;
            this.lblResult.Location = new Point(12, 218);
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new Size(410, 60);
            //
            // btnClose
            //
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.Location = new Point(347, 288);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            //
            // TestRegexpWindow
            //
            this.AcceptButton = this.btnTest;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(434, 321);
            this.Controls.Add(this.lblExpression);
            this.Controls.Add(this.tbExpression);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.tbText);
            this.Controls.Add(this.cbCaseSensitive);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.lblResult);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(350, 300);
            this.Name = "TestRegexpWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Regular Expression Tester";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
