/*
 * Edits the expression list of a SpaceElementFilter through the IFilterDetails interface.
 * InitializeUI must be called first: it stores the filter, copies its expressions into a private
 * working list, and binds the expression-type combo to the filter's expression types. The Add and
 * Remove buttons change only the working list and then redraw the list box from it. The filter
 * itself is not touched until PublishDetails assigns the working list to its Expressions. Choosing
 * an expression type rebinds the value combo through FilterHelper.
 */
using BIMStandardsManager.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BIMStandardsManager.Windows.FilterControls
{
    public partial class SpaceElementFilterControl : UserControl, IFilterDetails
    {

        #region variables
        /// <summary>
        /// Set by InitializeUI, whose cast throws InvalidCastException if a different Filter
        /// subtype is passed.
        /// </summary>
        SpaceElementFilter _filter;
        /// <summary>
        /// The working copy that Add and Remove edit; the list box is always rebuilt from this
        /// list.
        /// </summary>
        List<FilterExpression> _expressions;

        #region Counter
        /// <summary>
        /// Static, so it is shared by every instance; each constructor call increments it.
        /// </summary>
        static int counter;
        /// <summary>
        /// This instance's number, taken from counter at construction.
        /// </summary>
        int count;
        #endregion
        #endregion variables

        #region constructors
        public SpaceElementFilterControl()
        {
            InitializeComponent();
            // These symbols must match the cases in getOperatorFromString; a symbol added here
            // without a case there makes Add throw.
            cbOperator.Items.AddRange(new string[] { "=", ">", "<", "!=" });
            // Starts on "=" so that SelectedItem is not null when Add reads it.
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
            _filter = (SpaceElementFilter)filter;

            lbFilterExpressions.Items.Clear();

            //Add existing FilterExpressions
            if (_filter.Expressions != null)
            {
                // Copying to an array gives the working list its own storage, so Add and Remove do
                // not change the filter's collection before PublishDetails.
                FilterExpression[] expressions = _filter.Expressions.ToArray();

                _expressions = new List<FilterExpression>(expressions);
                lbFilterExpressions.Items.AddRange(expressions);

            }
            else
                _expressions = new List<FilterExpression>();

            //Bind filterNames
            cbFilterName.DataSource = null;
            // Clearing the data source and bindings first stops a repeated InitializeUI call from
            // keeping the previous filter's types.
            cbFilterName.DataBindings.Clear();

            //Build up the combo lists
            cbFilterName.DisplayMember = "Value";
            // Key is the expression-type id handed to FilterHelper and CreateFromGUI; Value is the
            // text shown.
            cbFilterName.ValueMember = "Key";

            cbFilterName.DataSource = new BindingSource(_filter.GetExpressionTypes(), string.Empty);
            // Selecting the first type lets onFilterExpTypeChanged fill cbFilterValue for it when
            // the index changes.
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
            // The whole list is rebuilt, so its order always follows _expressions.
            lbFilterExpressions.Items.AddRange(_expressions.ToArray());

        }
        #endregion private methods

        #region event handlers
        private void onFilterExpTypeChanged(object sender, EventArgs e)
        {
            // SelectedValue is null while the data source is being reset, and rebinding is skipped
            // then.
            if (this.cbFilterName.SelectedValue == null)
            {
                return;
            }

            // FilterHelper refills the value combo with values that fit the chosen type.
            BIMStandardsManager.Helpers.FilterHelper.BindFilterValueComboBoxControl(this.cbFilterName.SelectedValue.ToString(), this._filter, this.cbFilterValue);
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The index is -1 when no type is chosen.
            if (cbFilterName.SelectedIndex == -1)
            {
                MessageBox.Show(FilterResources.String_PleaseSelectAFilterExpressionTypeToAdd);
                return;
            }

            // Typed text is used for an editable combo.
            string filterValue = cbFilterValue.Text;
            if(this.cbFilterValue.DropDownStyle == ComboBoxStyle.DropDownList)
            {
                // For a DropDownList, the bound value of the chosen item is used, not its
                // displayed text.
                filterValue = this.cbFilterValue.SelectedValue.ToString();
            }
            // The new expression joins the working list only; the filter sees it after
            // PublishDetails.
            FilterExpression newExp = _filter.CreateFromGUI(this.cbFilterName.SelectedValue.ToString(), this.getOperatorFromString(cbOperator.SelectedItem.ToString()), filterValue);
            _expressions.Add(newExp);
            updateExpressionList();
        }

        /// <summary>
        /// Turns an operator symbol from cbOperator into the enum; for example "!=" gives
        /// NotEqualTo, and any other symbol throws with the symbol in its message.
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

            // List.Remove deletes the first entry equal to the selected object.
            FilterExpression exp = (FilterExpression)lbFilterExpressions.SelectedItem;
            _expressions.Remove(exp);

            updateExpressionList();
        }

        private void cbFilterName_DropDown(object sender, EventArgs e)
        {
            // The drop-down width is recomputed each time the list opens.
            BIMStandardsManager.Helpers.ControlHelper.AutoSizeDropDownWidth(sender as ComboBox);
        }
        #endregion event handlers


    }
}
