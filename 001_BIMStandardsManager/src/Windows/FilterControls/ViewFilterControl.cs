/*
 * Edits the expression list of a ViewFilter through the IFilterDetails interface, and needs
 * InitializeUI before any other use. That call keeps the filter, copies its expressions into a
 * private list, and binds cbFilterName to the filter's expression types. A type change refills
 * cbFilterValue through FilterHelper. Add builds an expression with the filter's CreateFromGUI,
 * and Remove drops the selected one; both change only the private list and redraw the list box.
 * PublishDetails then writes the private list back to the filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.FilterControls
{
    public partial class ViewFilterControl : UserControl, IFilterDetails
    {
        #region variables
        /// <summary>
        /// Assigned by InitializeUI; the cast throws InvalidCastException for any other Filter
        /// subtype.
        /// </summary>
        ViewFilter _filter;
        /// <summary>
        /// The private list edited by Add and Remove and written back by PublishDetails.
        /// </summary>
        List<FilterExpression> _expressions;

        #region Counter
        /// <summary>
        /// Shared across all instances and raised by one in each constructor.
        /// </summary>
        static int counter;
        /// <summary>
        /// The counter value when this instance was built.
        /// </summary>
        int count;
        #endregion
        #endregion variables

        #region constructors
        public ViewFilterControl()
        {
            InitializeComponent();
            // Each symbol needs a matching case in getOperatorFromString, or Add throws.
            cbOperator.Items.AddRange(new string[] { "=", ">", "<", "!=" });
            // "=" is preselected so Add always finds a SelectedItem.
            cbOperator.SelectedIndex = 0;

            //not entirely needed, but used to count the amount of times the filter user controls are displaye
            counter = counter + 1;
            count = counter;
        }
        #endregion constructors

        #region IFilterDetails methods
        //Initialize the user controls.
        void IFilterDetails.InitializeUI(Filter filter)
        {
            _filter = (ViewFilter)filter;

            lbFilterExpressions.Items.Clear();

            //Add existing FilterExpressions
            if (_filter.Expressions != null)
            {
                // The copy keeps edits away from the filter's own collection until PublishDetails.
                FilterExpression[] expressions = _filter.Expressions.ToArray();

                _expressions = new List<FilterExpression>(expressions);
                lbFilterExpressions.Items.AddRange(expressions);

            }
            else
                _expressions = new List<FilterExpression>();

            //Bind filterNames
            cbFilterName.DataSource = null;
            // The old source and bindings are dropped so a second InitializeUI call starts clean.
            cbFilterName.DataBindings.Clear();

            //Build up the combo lists
            cbFilterName.DisplayMember = "Value";
            // The Key of each item identifies the expression type; its Value is displayed.
            cbFilterName.ValueMember = "Key";

            cbFilterName.DataSource = new BindingSource(_filter.GetExpressionTypes(), string.Empty);
            // The first type is chosen, which can trigger onFilterExpTypeChanged to load its
            // values.
            cbFilterName.SelectedIndex = 0;

            Update();
        }

        //Update the IFilter instance with the user-specified parameter.
        void IFilterDetails.PublishDetails()
        {
            //only update if the filter instance exists
            if (_filter != null)
                _filter.Expressions = _expressions;
        }
        #endregion IFilterDetails methods

        #region private methods
        private void updateExpressionList()
        {
            lbFilterExpressions.Items.Clear();
            // The list box mirrors _expressions in the same order.
            lbFilterExpressions.Items.AddRange(_expressions.ToArray());

        }
        #endregion private methods

        #region event handlers
        private void onFilterExpTypeChanged(object sender, EventArgs e)
        {
            // This guard skips the handler while the data source is null during rebinding.
            if (this.cbFilterName.SelectedValue == null)
            {
                return;
            }

            // The chosen type's Key decides which values FilterHelper loads.
            BIMStandardsManager.Helpers.FilterHelper.BindFilterValueComboBoxControl(this.cbFilterName.SelectedValue.ToString(), this._filter, this.cbFilterValue);
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // -1 means no expression type is selected.
            if (cbFilterName.SelectedIndex == -1)
            {
                MessageBox.Show(FilterResources.String_PleaseSelectAFilterExpressionTypeToAdd);
                return;
            }

            string filterValue = cbFilterValue.Text;
            // The designer starts this combo as DropDownList; in that style the bound
            // SelectedValue is used rather than the shown text.
            if (this.cbFilterValue.DropDownStyle == ComboBoxStyle.DropDownList)
            {
                filterValue = this.cbFilterValue.SelectedValue.ToString();
            }

            // The type key, the parsed operator and the value text go to CreateFromGUI.
            FilterExpression newExp = _filter.CreateFromGUI(this.cbFilterName.SelectedValue.ToString(), this.getOperatorFromString(cbOperator.SelectedItem.ToString()), filterValue);
            _expressions.Add(newExp);
            updateExpressionList();
        }

        /// <summary>
        /// Maps "&gt;", "&lt;", "=" and "!=" to the operator enum and throws for any other string.
        /// </summary>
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
                    throw new Exception(string.Format(BIMStandardsManager.Resources.ExceptionResources.String_OperatorTypeNOTSUPPORTED, val));
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (lbFilterExpressions.SelectedItem == null)
            {
                MessageBox.Show(FilterResources.String_PleaseSelectAFilterExpressionToRemove);
                return;
            }

            FilterExpression exp = (FilterExpression)lbFilterExpressions.SelectedItem;
            // Only the first entry equal to the selected expression is removed.
            _expressions.Remove(exp);

            updateExpressionList();
        }

        private void cbFilterName_DropDown(object sender, EventArgs e)
        {
            // The drop-down is widened by ControlHelper when it opens.
            BIMStandardsManager.Helpers.ControlHelper.AutoSizeDropDownWidth(sender as ComboBox);
        }
        #endregion event handlers
    }
}
