/*
 * Dialog for editing the value requirement of one family parameter inside a
 * FamilyParamRequirementData. The constructor adapts its controls to the parameter's storage type,
 * loads the saved settings and converts a stored internal-unit number into the selected display
 * unit. The OK handler writes the controls into _data, validates the list by building a
 * regular-expression list or a numeric range list, and restores every earlier setting if building
 * fails. Check-box handlers keep the examples label and the list box's enabled state in step with
 * the choices. ConvertValueListToDefaultUnit reuses the constructor for its unit conversion alone,
 * and WindowHandle wraps a raw window handle as a WinForms owner.
 */
using static BIMStandardsManager.Checks.FamilyParameterRequirements;
using BIMStandardsManager.Checks;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using Form = System.Windows.Forms.Form;

namespace BIMStandardsManager.Windows
{
    public partial class ValueReqWindow : Form
    {
        #region Private Data Members
        /// <summary>
        /// Return value of LineIndexOfErrorDataInList meaning that the whole text box should be
        /// selected rather than one line.
        /// </summary>
        private const int SelectAllLineNumber = 999;

        /// <summary>
        /// The caller's object; the dialog reads and writes it directly rather than a copy, which
        /// is why bnOk_Click restores old values by hand.
        /// </summary>
        private FamilyParamRequirementData _data;
        /// <summary>
        /// Example lists are separated by "\n"; each line is one value or a low-high range.
        /// </summary>
        private string intArrayExamples = "2\n4-10\n50\n300-399\n6543";
        private string dblArrayExamples = "2.5\n4.1-10.9\n50.5\n300.1-399.9\n6543.21";
        private string eleArrayExamples = CommonResources.String_DoorFrame + "\n" + CommonResources.String_Window + CommonResources.String_Panel;
        private string eleRegexArrayExamples = CommonResources.String_DoorFrame + "\n" + CommonResources.String_Window + ".*";
        private string txtArrayExamples = "Acme\nF105";
        private string txtRegexArrayExamples = "Acme\nF105\nAcme.*\n[a-z][a-z][a-z][0-9][0-9]";

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the ValueReqWindow class.
        /// </summary>
        public ValueReqWindow(FamilyParamRequirementData data)
        {
            // Assigned before InitializeComponent because the check-box handlers wired up there
            // read _data.ParamData.StorageType.
            _data = data;
            this.InitializeComponent();
            // Both numeric example lists are written in invariant form and passed to
            // ConvertBetweenCultures with the current culture as target, for display in the user's
            // number format.
            intArrayExamples = RealRangeList.ConvertBetweenCultures(intArrayExamples, "\n", CultureInfo.InvariantCulture, CultureInfo.CurrentCulture);
            dblArrayExamples = RealRangeList.ConvertBetweenCultures(dblArrayExamples, "\n", CultureInfo.InvariantCulture, CultureInfo.CurrentCulture);

            // Only the storage type decides which controls are shown and which wording the radio
            // buttons use.
            switch (_data.ParamData.StorageType)
            {
                case (StorageType.ElementId):
                    {
                        this.Text = CommonResources.String_Element + " " + this.Text;
                        rbMust.Text = CommonResources.String_MustBeSet;
                        rbMustNot.Text = CommonResources.String_MustNotBeSet;
                        cbElementName.Visible = true;
                        // cbElementName still holds its designer state here; once it is set from
                        // _data further down, cbElementName_CheckedChanged re-syncs this when the
                        // value changes.
                        tbValueList.Enabled = cbElementName.Checked;
                        cbCaseSensitive.Visible = false;
                        cbUseRegEx.Visible = true;
                        lblValueExamples.Text = null;
                    }
                    break;
                case (StorageType.Double):
                    {
                        this.Text = CommonResources.String_Numeric + " " + this.Text;
                        rbMust.Text = CommonResources.String_MustMatch;
                        rbMustNot.Text = CommonResources.String_MustNotMatch;
                        cbElementName.Visible = false;
                        cbCaseSensitive.Visible = false;
                        cbUseRegEx.Visible = false;
                        tbValueList.Enabled = true;
                        // Examples are shown only for numeric types that
                        // ExamplesAvailableForNumbers accepts; the same test later decides whether
                        // the list is parsed as ranges.
                        if (ExamplesAvailableForNumbers(_data.ParamData.ParamType))
                        {
                            lblValueExamples.Text = dblArrayExamples;
                        }
                        else
                        {
                            lblValueExamples.Text = null;
                        }
                    }
                    break;
                case (StorageType.Integer):
                    {
                        this.Text = CommonResources.String_Numeric + " " + this.Text;
                        rbMust.Text = CommonResources.String_MustMatch;
                        rbMustNot.Text = CommonResources.String_MustNotMatch;
                        cbElementName.Visible = false;
                        cbCaseSensitive.Visible = false;
                        cbUseRegEx.Visible = false;
                        tbValueList.Enabled = true;
                        if (ExamplesAvailableForNumbers(_data.ParamData.ParamType))
                        {
                            lblValueExamples.Text = intArrayExamples;
                        }
                        else
                        {
                            lblValueExamples.Text = null;
                        }
                    }
                    break;
                case (StorageType.String):
                    {
                        this.Text = CommonResources.String_Text + " " + this.Text;
                        rbMust.Text = CommonResources.String_MustMatch;
                        rbMustNot.Text = CommonResources.String_MustNotMatch;
                        cbElementName.Visible = false;
                        cbCaseSensitive.Visible = true;
                        cbUseRegEx.Visible = true;
                        tbValueList.Enabled = true;
                        lblValueExamples.Text = txtArrayExamples;
                    }
                    break;
                // With no storage type the dialog shows only a message title and Cancel, with no
                // value entry and no OK button.
                case (StorageType.None):
                    this.Text = ExceptionResources.String_NotApplicableToParameterType;
                    rbMust.Visible = false;
                    rbMustNot.Visible = false;
                    cbElementName.Visible = false;
                    cbCaseSensitive.Visible = false;
                    cbUseRegEx.Visible = false;
                    tbValueList.Visible = false;
                    comUnit.Visible = false;
                    bnOk.Visible = false;
                    // Returns before loading saved settings, units and the value list, since none
                    // of those controls are shown.
                    return;
            }

            // Each radio button is checked only for its own enum value, so neither is checked if
            // the stored type is neither.
            rbMust.Checked = _data.ValueRequirementData.ValueMatchType == ValueRequirementEnum.MustMatch;
            rbMustNot.Checked = _data.ValueRequirementData.ValueMatchType == ValueRequirementEnum.MustNotMatch;
            cbCaseSensitive.Checked = _data.ValueRequirementData.CaseSensitive;
            cbElementName.Checked = _data.ValueRequirementData.CheckElementName;
            cbUseRegEx.Checked = _data.ValueRequirementData.UseRegularExpression;


            // Must come before InitializeValueListWithSelectedUnit, which reads the unit chosen in
            // comUnit.
            this.InitializeUnitControls(_data.ValueRequirementData.UnitInfo);

            // The stored number is converted only for parameter types that UnitInfo supports.
            if (UnitInfo.IsParameterTypeSupported(_data.ParamData.ParamType))
            {
                this.InitializeValueListWithSelectedUnit();
            }

            // Loaded last so the box shows ValueList after any unit conversion has rewritten its
            // first entry.
            tbValueList.Lines = _data.ValueRequirementData.ValueList.ToArray();
        }
        #endregion

        #region Event Handlers

        private void ValueReqEntryWindow_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The user clicked the OK button, so grab all the strings from the text box.
        /// </summary>
        private void bnOk_Click(object sender, EventArgs e)
        {
            // Earlier settings, put back if the list is rejected.
            var oldMatchValue = _data.ValueRequirementData.MatchValue;
            var oldValueMatchType = _data.ValueRequirementData.ValueMatchType;
            var oldCaseSensitive = _data.ValueRequirementData.CaseSensitive;
            var oldCheckElementName = _data.ValueRequirementData.CheckElementName;
            var oldUnitInfo = _data.ValueRequirementData.UnitInfo;
            // Copied to an array because ValueList is cleared and refilled in place below, which
            // would otherwise wipe the saved values too.
            var oldValueList = _data.ValueRequirementData.ValueList.ToArray();
            var oldUseRegularExpression = _data.ValueRequirementData.UseRegularExpression;
            var oldRegularExpressionList = _data.ValueRequirementData.RegularExpressionList;
            var oldRangeList = _data.ValueRequirementData.RangeList;

            // Gather the value that were specified during input.
            _data.ValueRequirementData.MatchValue = true;

            // A hidden Must button, as in the no-storage-type layout, counts as MustNotMatch.
            if (rbMust.Visible && rbMust.Checked)
            {
                _data.ValueRequirementData.ValueMatchType = ValueRequirementEnum.MustMatch;
            }
            else
            {
                _data.ValueRequirementData.ValueMatchType = ValueRequirementEnum.MustNotMatch;
            }
            // Options tied to hidden check boxes are stored as false, whatever their checked
            // state.
            _data.ValueRequirementData.CaseSensitive = cbCaseSensitive.Visible && cbCaseSensitive.Checked;
            _data.ValueRequirementData.CheckElementName = cbElementName.Visible && cbElementName.Checked;
            // Where comUnit is hidden no unit is stored, so a later check uses the values as
            // typed.
            if (comUnit.Visible)
            {
                _data.ValueRequirementData.UnitInfo = (UnitInfo)comUnit.SelectedValue;
            }
            else
            {
                _data.ValueRequirementData.UnitInfo = null;
            }
            // The list is saved before validation. A rejected list is undone below, so _data
            // keeps its earlier settings while the dialog stays open.
            _data.ValueRequirementData.ValueList.Clear();
            // ValueList and UseRegularExpression are written before validation because
            // LineIndexOfErrorDataInList reads both from _data, not from the controls.
            _data.ValueRequirementData.ValueList.AddRange(tbValueList.Lines);
            _data.ValueRequirementData.UseRegularExpression = (cbUseRegEx.Visible) && cbUseRegEx.Checked;

            // Determine if there is any problem with the data entry.
            int lineProblem = this.LineIndexOfErrorDataInList(tbValueList.Lines);
            // Any failure undoes every field changed above, including the regex and range lists
            // that the validation step itself overwrites.
            if (lineProblem != -1)
            {
                _data.ValueRequirementData.MatchValue = oldMatchValue;
                _data.ValueRequirementData.ValueMatchType = oldValueMatchType;
                _data.ValueRequirementData.CaseSensitive = oldCaseSensitive;
                _data.ValueRequirementData.CheckElementName = oldCheckElementName;
                _data.ValueRequirementData.UnitInfo = oldUnitInfo;
                _data.ValueRequirementData.ValueList.Clear();
                _data.ValueRequirementData.ValueList.AddRange(oldValueList);
                _data.ValueRequirementData.UseRegularExpression = oldUseRegularExpression;
                _data.ValueRequirementData.RegularExpressionList = oldRegularExpressionList;
                _data.ValueRequirementData.RangeList = oldRangeList;
                MessageBox.Show(ExceptionResources.String_InputProblemInTheValueList, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                // lineProblem is always SelectAllLineNumber here, so the whole list is
                // highlighted.
                SelectLine(tbValueList, lineProblem);
                // None keeps the modal dialog open so the user can correct the list.
                this.DialogResult = DialogResult.None;
                return;
            }

            // All is well -- exit.
            this.Close();
            // Assigned after Close because Close gives a modal form the Cancel result; this
            // replaces it, so ShowDialog returns OK.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Enabling the list box follows the element-name box for every storage type, but the
        /// examples change only for ElementId parameters.
        /// </summary>
        private void cbElementName_CheckedChanged(object sender, System.EventArgs e)
        {
            tbValueList.Enabled = cbElementName.Checked;
            switch (_data.ParamData.StorageType)
            {
                case StorageType.ElementId:
                    {
                        if (cbElementName.Checked)
                        {
                            if (cbUseRegEx.Checked)
                            {
                                lblValueExamples.Text = eleRegexArrayExamples;
                            }
                            else
                            {
                                lblValueExamples.Text = eleArrayExamples;
                            }
                        }
                        else
                        {
                            lblValueExamples.Text = null;
                        }
                    }
                    break;
            }
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Determines that examples should be provided to the user for the given ParameterType.
        /// </summary>
        /// <param name="pt">ParameterType enumeration of param data to determine example situation</param>
        /// <returns>True if examples will be provided, False otherwise.</returns>
        public static bool ExamplesAvailableForNumbers(ParameterType pt)
        {
            // A parameter counts as numeric for examples and range parsing if UnitInfo supports
            // it, if its enum value is 172, or if it is Integer or Number.
            if ((UnitInfo.IsParameterTypeSupported(pt)) || ((int)pt == 172) || (pt == ParameterType.Integer) || (pt == ParameterType.Number))
            {
                return true;
            }
            return false;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Method for selecting all text in a line in a text box passed in.
        /// If line number is greater than lines in text box, selects all text in text box.
        /// </summary>
        /// <param name="tb">Textbox that has the text that you want selected</param>
        /// <param name="line">index for line of text to select in given box</param>
        private void SelectLine(TextBox tb, int line)
        {
            // Define a code that indicates select all.
            if (line == SelectAllLineNumber)
            {
                // The select-all code is handled first; it lies far beyond any real line count and
                // would otherwise be rejected by the range check below.
                tb.SelectAll();
                tb.Focus();
                return;
            }

            // Verify the line is with range of the line count.
            int countOfLines = tb.Lines.Length;
            // Out-of-range indexes do nothing, leaving the current selection as it is.
            if (line > countOfLines - 1 || line < 0)
            {
                return;
            }

            // Find the text in the line and select it.
            string[] lines = tb.Lines;
            int start = 0;
            int length = lines[line].Length;

            // Cycle through the lines to find the start of the text and the length.
            for (int ix = 0; ix < line; ix++)
            {
                start += lines[ix].Length + 2;
            }

            tb.SelectionStart = start;
            tb.SelectionLength = length;
            tb.ScrollToCaret();
            tb.Focus();
        }

        /// <summary>
        /// Step through the lines and verify the syntax.  Returns the line number that had errors.
        /// </summary>
        /// <param name="strArr">Array of strings to check for errors</param>
        /// <returns>Index of the line that had the first error.</returns>
        private int LineIndexOfErrorDataInList(string[] strArr)
        {
            // Returns -1 when the list is accepted and SelectAllLineNumber when building fails; no
            // single failing line is ever reported. Results are stored on _data as a side effect.
            int returnValue;

            if (_data.ValueRequirementData.UseRegularExpression)
            {
                try
                {
                    // The pattern list is built from the text box lines with the case-sensitive
                    // box as shown, ignoring whether it is visible; any exception from building it
                    // counts as bad input.
                    _data.ValueRequirementData.RegularExpressionList = new StringRELC(new List<string>(tbValueList.Lines), cbCaseSensitive.Checked);
                    returnValue = -1;
                    return returnValue;
                }
                catch
                {
                    // Leaves RegularExpressionList as it was before this call; bnOk_Click restores
                    // it anyway.
                    returnValue = SelectAllLineNumber;
                }
            }
            else
            {
                _data.ValueRequirementData.RegularExpressionList = null;

                // An empty list, or one whose first line is blank, is accepted without parsing and
                // clears any range list.
                if ((_data.ValueRequirementData.ValueList != null) && (_data.ValueRequirementData.ValueList.Count > 0) && (_data.ValueRequirementData.ValueList[0].Trim() != string.Empty))
                {
                    // Note the test uses _data.ParameterType, while the constructor uses
                    // _data.ParamData.ParamType.
                    if (ExamplesAvailableForNumbers(_data.ParameterType))
                    {
                        try
                        {
                            // Construction parses every line as a number or range; any exception
                            // marks the whole list as bad.
                            _data.ValueRequirementData.RangeList = new RealRangeList(_data.ValueRequirementData.ValueList);
                            returnValue = -1;
                        }
                        catch
                        {
                            _data.ValueRequirementData.RangeList = null;
                            returnValue = SelectAllLineNumber;
                        }
                    }
                    else
                    {
                        // Non-numeric lists such as text values need no parsing and always pass
                        // here.
                        _data.ValueRequirementData.RangeList = null;
                        returnValue = -1;
                    }
                }
                else
                {
                    _data.ValueRequirementData.RangeList = null;
                    returnValue = -1;
                }
                return returnValue;

            }

            // Reached only after the regex branch fails, with returnValue set to
            // SelectAllLineNumber.
            return returnValue;
        }

        /// <summary>
        /// Shows comUnit and fills it with units for Angle, Area, Currency, Length and Volume; for
        /// any other parameter type it hides the combo.
        /// </summary>
        private void InitializeUnitControls(UnitInfo ui)
        {
            this.comUnit.Visible = true;
            switch (_data.ParameterType)
            {
                case ParameterType.Angle:
                    {
                        UnitHelper.UnitAndComboBoxConnector.InitializeUnitComboBox(this.comUnit, UnitType.UT_Angle);
                    }
                    break;
                case ParameterType.Area:
                    {
                        UnitHelper.UnitAndComboBoxConnector.InitializeUnitComboBox(this.comUnit, UnitType.UT_Area);
                    }
                    break;
                case ParameterType.Currency:
                    {
                        UnitHelper.UnitAndComboBoxConnector.InitializeUnitComboBox(this.comUnit, UnitType.UT_Currency);
                    }
                    break;
                case ParameterType.Length:
                    {
                        UnitHelper.UnitAndComboBoxConnector.InitializeUnitComboBox(this.comUnit, UnitType.UT_Length);
                    }
                    break;
                case ParameterType.Volume:
                    {
                        UnitHelper.UnitAndComboBoxConnector.InitializeUnitComboBox(this.comUnit, UnitType.UT_Volume);
                    }
                    break;
                default:
                    {
                        this.comUnit.Visible = false;
                    }
                    break;
            }

            // Set which unit is selected.
            if ((comUnit.Items.Count > 0) && (ui != null))
            {
                // Entries are matched on the Unit field of each UnitInfo, so a stored UnitInfo
                // selects the entry for the same unit. If none matches, the combo keeps whatever
                // InitializeUnitComboBox selected.
                foreach (UnitDisplayValue udv in comUnit.Items)
                {
                    UnitInfo td = udv.Value;
                    if (td.Unit == ui.Unit)
                    {
                        comUnit.SelectedItem = udv;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Turns a number saved in Revit internal units into the chosen display unit and writes it
        /// over the first value-list entry.
        /// </summary>
        private void InitializeValueListWithSelectedUnit()
        {
            // Needs both a NumberString and at least one list entry to overwrite; otherwise the
            // list is left as stored.
            if (!string.IsNullOrEmpty(_data.ValueRequirementData.NumberString))
            {
                if ((_data.ValueRequirementData.ValueList != null) && (_data.ValueRequirementData.ValueList.Count > 0))
                {
                    UnitInfo ui = (UnitInfo)comUnit.SelectedValue;
                    if (ui != null)
                    {
                        // NumberString is parsed with the invariant culture, so "1.5" reads as 1.5
                        // whatever the user's settings.
                        double d = Convert.ToDouble(_data.ValueRequirementData.NumberString, CultureInfo.InvariantCulture);
                        // The converted value is formatted with the current culture, matching what
                        // the user types into the list.
                        _data.ValueRequirementData.ValueList[0] = ui.ConvertFromRevitInternalUnit(d).ToString();
                        // Cleared so the same number is not converted again the next time the
                        // dialog opens.
                        _data.ValueRequirementData.NumberString = null;
                    }
                }
            }
        }
        #endregion

        private void bnCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
            // Set after Close so ShowDialog returns Cancel; the same result Cancel would give
            // through CancelButton.
            this.DialogResult = DialogResult.Cancel;
        }

        private void lblUnit_Click(object sender, EventArgs e)
        {

        }

        private void rbMust_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void cbUseRegEx_CheckedChanged(object sender, EventArgs e)
        {
            // Examples change only for String and ElementId parameters; for ElementId the regex
            // examples are shown whether or not the element-name box is checked.
            switch (_data.ParamData.StorageType)
            {
                case StorageType.String:
                    {
                        if (cbUseRegEx.Checked)
                        {
                            lblValueExamples.Text = txtRegexArrayExamples;
                        }
                        else
                        {
                            lblValueExamples.Text = txtArrayExamples;
                        }
                    }
                    break;
                case StorageType.ElementId:
                    {
                        if (cbUseRegEx.Checked)
                        {
                            lblValueExamples.Text = eleRegexArrayExamples;
                        }
                        else
                        {
                            lblValueExamples.Text = eleArrayExamples;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs the dialog's constructor only for its effect on data: when a NumberString and a
        /// non-empty ValueList exist, the constructor converts the number into the selected unit
        /// and clears NumberString.
        /// </summary>
        public static void ConvertValueListToDefaultUnit(FamilyParamRequirementData data)
        {
            if (!String.IsNullOrEmpty(data.ValueRequirementData.NumberString) && data.ValueRequirementData.ValueList != null &&
                data.ValueRequirementData.ValueList.Count > 0)
            {
                // The form is never shown; only the changes its constructor makes to data matter.
                ValueReqWindow vrw = new ValueReqWindow(data);
            }
        }
    }

    /// <summary>
    /// Wraps a raw window handle as an IWin32Window so it can be passed as an owner to WinForms
    /// calls such as ShowDialog.
    /// </summary>
    public class WindowHandle : System.Windows.Forms.IWin32Window
    {
        private IntPtr _hwnd;

        public WindowHandle(IntPtr h)
        {
            _hwnd = h;
        }

        #region IWin32Window Members
        public IntPtr Handle
        {
            get
            {
                return _hwnd;
            }
        }
        #endregion
    }
}
