/*
 * Edits the expression list of a FamilyElementFilter. InitializeUI casts the given filter, copies
 * its expressions into the working list _expressions and binds the expression types to the name
 * combo; choosing a type asks FilterHelper to fill the value combo. Add and Remove change only
 * _expressions and redraw the list box from it; the filter's Expressions is replaced only when
 * PublishDetails runs. InitializeUI must run before Add, Remove or PublishDetails do anything
 * useful, because _filter and _expressions start out null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Helpers;

namespace BIMStandardsManager.Windows.FilterControls
{
    public partial class FamilyElementFilterControl : UserControl, IFilterDetails
    {
        /// <summary>
        /// Set by InitializeUI; null until then, so PublishDetails and onFilterExpTypeChanged do
        /// nothing before the first InitializeUI call.
        /// </summary>
        private FamilyElementFilter _filter;
        /// <summary>
        /// Working copy that the list box mirrors; Add and Remove edit it, and PublishDetails hands
        /// it to _filter.
        /// </summary>
        private List<FilterExpression> _expressions;
        public FamilyElementFilterControl()
        {
            this.InitializeComponent();
            // These four symbols are the only strings getOperatorFromString accepts; adding one
            // here needs a matching case there.
            this.cbOperator.Items.AddRange(new object[] { "=", ">", "<", "!=" });
            this.cbOperator.SelectedIndex = 0;
            ++counter;
            this.count = counter;
        }

        static int counter;
        int count;

        #region IFilterDetails Members implementation

        void IFilterDetails.InitializeUI(Filter filter)
        {
            // Throws InvalidCastException for any filter that is not a FamilyElementFilter. It is
            // assigned first because rebinding the name combo below raises onFilterExpTypeChanged,
            // which reads _filter.
            _filter = (FamilyElementFilter)filter;
            lbFilterExpressions.Items.Clear();
            if (_filter.Expressions != null)
            {
                // Copied into a new list so that Add and Remove leave the filter's own collection
                // alone until PublishDetails.
                FilterExpression[] expressions = _filter.Expressions.ToArray();
                _expressions = new List<FilterExpression>(expressions);

                this.lbFilterExpressions.Items.AddRange(expressions);
            }
            else
            {
                _expressions = new List<FilterExpression>();
            }

            // DataSource is cleared before the display and value members are set, so the new
            // BindingSource is bound with Value shown and Key returned by SelectedValue.
            cbFilterName.DataSource = null;
            cbFilterName.DataBindings.Clear();
            cbFilterName.DisplayMember = "Value";
            cbFilterName.ValueMember = "Key";
            cbFilterName.DataSource = new BindingSource(_filter.GetExpressionTypes(), string.Empty);
            // Forces a selection so the value combo is filled at once. It throws
            // ArgumentOutOfRangeException if GetExpressionTypes yields no entries.
            cbFilterName.SelectedIndex = 0;
            this.Update();
        }

        void IFilterDetails.PublishDetails()
        {
            if (_filter != null) _filter.Expressions = this._expressions;
        }

        #endregion

        #region helper methods

        private void updateExpressionList()
        {
            // The list box is rebuilt from _expressions on every change, so the display never
            // drifts from the working list.
            this.lbFilterExpressions.Items.Clear();
            this.lbFilterExpressions.Items.AddRange(_expressions.ToArray());
        }

        /// <summary>
        /// Invoked when filter change
        /// </summary>
        private void onFilterExpTypeChanged(object sender, EventArgs e)
        {
            // SelectedValue is the Key of the chosen expression type; FilterHelper uses it to load
            // matching values into cbFilterValue.
            if (cbFilterName.SelectedValue != null && _filter != null)
            {
                FilterHelper.BindFilterValueComboBoxControl(cbFilterName.SelectedValue.ToString(), _filter, cbFilterValue);
            }
        }

        #endregion

        #region control event handelers

        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (cbFilterName.SelectedIndex < 0)
            {
                MessageBox.Show(FilterResources.String_PleaseSelectAFilterExpressionTypeToAdd);
                return;
            }
            // Typed text is used unless the value combo is a pick-only list, in which case the
            // bound SelectedValue is used instead of the shown text.
            string val = cbFilterValue.Text;
            if (cbFilterValue.DropDownStyle == ComboBoxStyle.DropDownList)
            {
                val = cbFilterValue.SelectedValue.ToString();
            }
            FilterExpression exp = _filter.CreateFromGUI(cbFilterName.SelectedValue.ToString(),
                getOperatorFromString(cbOperator.SelectedItem.ToString()),
                val);
            // Duplicates are not checked, so adding the same expression twice stores it twice.
            this._expressions.Add(exp);
            this.updateExpressionList();
        }

        private FilterExpression.Operator getOperatorFromString(string val)
        {
            switch (val)
            {
                case ">":
                    return FilterExpression.Operator.GreaterThan;
                case "<":
                    return FilterExpression.Operator.LessThan;
                case "=":
                    return FilterExpression.Operator.EqualTo;
                case "!=":
                    return FilterExpression.Operator.NotEqualTo;
                default:
                    // Only reached for a symbol not loaded into cbOperator by the constructor.
                    throw new Exception(String.Format(ExceptionResources.String_OperatorTypeNOTSUPPORTED, val));
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (lbFilterExpressions.SelectedItem == null)
            {
                MessageBox.Show(FilterResources.String_PleaseSelectAFilterExpressionToRemove);
                return;
            }
            FilterExpression exp = (FilterExpression)this.lbFilterExpressions.SelectedItem;
            // List.Remove drops the first entry equal to the selected item, so one click removes
            // one copy of a duplicate.
            this._expressions.Remove(exp);
            this.updateExpressionList();
        }

        #endregion

        private void cbOperator_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void cbFilterValue_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void lbFilterExpressions_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// When the control is clicked to display the contents of the list adjust the dropdown
        /// to contain the widest item.
        /// </summary>
        private void cbFilterName_DropDown(object sender, EventArgs e)
        {
            ControlHelper.AutoSizeDropDownWidth((ComboBox)sender);
        }

        /// <summary>
        /// When the control is clicked to display the contents of the list adjust the dropdown
        /// to contain the widest item.
        /// </summary>
        private void cbFilterValue_DropDown(object sender, EventArgs e)
        {
            ControlHelper.AutoSizeDropDownWidth((ComboBox)sender);
        }
    }
}
