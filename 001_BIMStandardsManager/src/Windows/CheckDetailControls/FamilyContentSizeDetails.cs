/*
 * Edits a FamilyContentSize check: which element subtypes its RevitElementFilter covers, which
 * detail levels (coarse, medium, fine) are checked, and a size threshold per level. InitializeUI
 * fills the controls from the check, converting stored thresholds from feet into the saved display
 * unit. ValidateDetails requires at least one level ticked and thresholds that are blank or
 * positive numbers. PublishDetails writes subtypes, unit, flags and thresholds back, converting
 * the typed numbers to feet. InitializeUI must run before the other methods because it sets the
 * check field they use.
 */
using BIMStandardsManager.Checks;
using static BIMStandardsManager.Helpers.UnitHelper;

using System.Collections.Generic;
using System.Windows.Forms;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    public partial class FamilyContentSizeDetails : UserControl, ICheckDetails
    {
        private FamilyContentSize _check;

        public FamilyContentSizeDetails()
        {
            InitializeComponent();
        }

        public void InitializeUI(Check check)
        {
            _check = check as FamilyContentSize;

            lbElements.Items.Clear();
            lbElements.Items.AddRange(_check.GetElementTypes());

            RevitElementFilter filter = _check.Filter as RevitElementFilter;

            // A null subtype array selects every element type; otherwise only listed names found
            // in the list box are selected and any others are skipped.
            string[] arr = filter.GetSelectedSubTypes();
            if (arr != null)
            {
                foreach (string item in arr)
                {
                    int idx = lbElements.Items.IndexOf(item);
                    if (idx >= 0)
                    {
                        lbElements.SetSelected(idx, true);
                    }
                }
            }
            else
            {
                for (int i = 0; i < lbElements.Items.Count; i++)
                { lbElements.SetSelected(i, true); }
            }

            cbCoarseView.Checked = _check.CheckCoarse;
            cbMediumView.Checked = _check.CheckMedium;
            cbFineView.Checked = _check.CheckFine;
            
            // Only these two units are offered, and setFeetValue and getValueFromFeet compare
            // against the same resource strings.
            cbUnits.Items.Add(Resources.CommonResources.String_UnitsInchesAbbrev);
            cbUnits.Items.Add(Resources.CommonResources.String_UnitsCentimetersAbbrev);

            // An Unknown unit means none was saved, so the unit defaults from the current model's
            // metric setting and the stored values are shown as they are, without conversion from
            // feet.
            if (_check.Units == Resources.CommonResources.String_Unknown)
            {
                if (SessionManager.GetInstance().CurrentModel.IsMetricUnits())
                {
                    cbUnits.SelectedItem = Resources.CommonResources.String_UnitsCentimetersAbbrev;
                }
                else
                {
                    cbUnits.SelectedItem = Resources.CommonResources.String_UnitsInchesAbbrev;
                }

                tbCoarse.Text = _check.CoarseValue.ToString();
                tbMedium.Text = _check.MediumValue.ToString();
                tbFine.Text = _check.FineValue.ToString();
                return;
            }
            
            cbUnits.SelectedItem = _check.Units;
            
            // Stored thresholds are in feet and are converted into the saved unit for display.
            tbCoarse.Text = this.getValueFromFeet(_check.CoarseValue, _check.Units).ToString();
            tbMedium.Text = this.getValueFromFeet(_check.MediumValue, _check.Units).ToString();
            tbFine.Text = this.getValueFromFeet(_check.FineValue, _check.Units).ToString();
        }

        public bool ValidateDetails()
        {
            // At least one detail level must be ticked; otherwise the coarse box takes focus.
            if (!cbCoarseView.Checked
                && !cbMediumView.Checked
                && !cbFineView.Checked)
            {
                cbCoarseView.Focus();
                return false;
            }

            // Boxes are tested coarse, medium, then fine, and the first failure stops validation
            // with focus on that box.
            if (!this.testNumeric(tbCoarse))
            {
                tbCoarse.Focus();
                return false;
            }

            if (!this.testNumeric(tbMedium))
            {
                tbMedium.Focus();
                return false;
            }

            if (!this.testNumeric(tbFine))
            {
                tbFine.Focus();
                return false;
            }

            return true;
        }

        public void PublishDetails()
        {
            RevitElementFilter filter = _check.Filter as RevitElementFilter;

            // selectedSubTypes receives the selected entries, the same set InitializeUI reselects from
            // GetSelectedSubTypes.
            List<string> selectedSubTypes = new List<string>();
            for (int i = 0; i < lbElements.Items.Count; i++)
            {
                // The selected entries are the same set InitializeUI reselects from
                // GetSelectedSubTypes.
                if (lbElements.GetSelected(i)) { selectedSubTypes.Add(lbElements.Items[i].ToString()); }
            }
            filter.SetSubTypes(selectedSubTypes.ToArray());

            // The unit is stored first because each setFeetValue call below reads _check.Units.
            _check.Units = cbUnits.SelectedItem.ToString();

            _check.CheckCoarse = cbCoarseView.Checked;
            _check.CheckMedium = cbMediumView.Checked;
            _check.CheckFine = cbFineView.Checked;

            double num = -1;
            // A blank box passes validation; TryParse then fails and sets num to 0, so 0 is
            // converted and stored.
            double.TryParse(tbCoarse.Text, out num);
            _check.CoarseValue = this.setFeetValue(num, _check.Units);

            num = -1;
            double.TryParse(tbMedium.Text, out num);
            _check.MediumValue = this.setFeetValue(num, _check.Units);

            num = -1;
            double.TryParse(tbFine.Text, out num);
            _check.FineValue = this.setFeetValue(num, _check.Units);
        }

        /// <summary>
        /// Converts a value typed in inches or centimetres into feet; any other unit string returns
        /// the value unchanged.
        /// </summary>
        private double setFeetValue(double val, string units)
        {
            if (units == Resources.CommonResources.String_UnitsInchesAbbrev)
            {
                return Converter.ConvertToFeetFromInch(val);
            }
            if (units == Resources.CommonResources.String_UnitsCentimetersAbbrev)
            {
                return Converter.ConvertToFeetFromCM(val);
            }

            return val;
        }

        /// <summary>
        /// Inverse of setFeetValue: turns a stored feet value into inches or centimetres, or
        /// returns it unchanged for any other unit string.
        /// </summary>
        private double getValueFromFeet(double val, string units)
        {
            if (units == Resources.CommonResources.String_UnitsInchesAbbrev)
            {
                return Converter.ConvertToINFromFeet(val);
            }
            if (units == Resources.CommonResources.String_UnitsCentimetersAbbrev)
            {
                return Converter.ConvertToCMFromFeet(val);
            }

            return val;
        }

        /// <summary>
        /// Blank or whitespace text counts as valid. Otherwise the trimmed text must parse as a
        /// double; on failure a message is shown owned by the parent form, and the box's text is
        /// selected for correction.
        /// </summary>
        private bool testNumeric(TextBox tb)
        {
            if (tb.Text.Trim() != string.Empty)
            {
                double num = -1;
                bool testNum =
                    double.TryParse(tb.Text.Trim(), out num);

                if (!testNum)
                {
                    MessageBox.Show(
                        this.ParentForm, Resources.ExceptionResources.String_PleaseEnterDecimalValue);

                    tb.Focus();
                    tb.SelectAll();

                    return false;
                }

                // Zero and negative values such as "0" or "-2.5" are refused with a separate
                // message.
                if (num <= 0)
                {
                    MessageBox.Show(
                        this.ParentForm, Resources.ExceptionResources.String_PleaseEnterPositiveValue);

                    tb.Focus();
                    tb.SelectAll();

                    return false;
                }
            }

            return true;
        }
    }
}
