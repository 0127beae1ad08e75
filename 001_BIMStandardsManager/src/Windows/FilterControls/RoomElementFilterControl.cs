/*
 * Edits the expression list of a room element filter inside a WinForms user control. InitializeUI
 * copies the filter's expressions into a working list shown in the list box and binds the
 * expression names, and each name change has FilterHelper fill the value combo for that name. Add
 * turns the chosen name, operator and value into an expression through the filter and appends it,
 * and Remove takes out the selected one; both then redraw the list box. PublishDetails passes the
 * working list back to the filter, so InitializeUI must run before either button is used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.FilterControls
{
  public class RoomElementFilterControl : UserControl, IFilterDetails
  {
    /// <summary>
    /// Filter being edited; null until InitializeUI, hence the check in PublishDetails.
    /// </summary>
    private RoomElementFilter _filter;
    /// <summary>
    /// Working copy that Add and Remove change; the list box is rebuilt from it.
    /// </summary>
    private List<FilterExpression> _expressions;
    /// <summary>
    /// Shared by all instances of this class and raised once per construction; count keeps this
    /// instance's value, e.g. the second control built gets 2.
    /// </summary>
    private static int counter = 0;
    private int count;

    public RoomElementFilterControl()
    {
      InitializeComponent();

      //for some reason control render mode isn't resetting the combobox contents programmatically..
      //it gets too long and then displays like a text field, a design change I probably don't like..
      //so doing it manually here
      this.cbOperator.Items.AddRange(new object[] {
      "=",
      ">",
      "<",
      "!="});

      // Starts on "=" so Add always has an operator to read.
      this.cbOperator.SelectedIndex = 0;
      counter++;
      count = counter;
    }

    #region IFilterDetails Implementation
    void IFilterDetails.InitializeUI(Filter filter)
    {
      // The cast throws if the filter is not a RoomElementFilter, and a null filter fails on
      // Expressions below.
      _filter = (RoomElementFilter)(object)filter;

      //expressions
      this.lbFilterExpressions.Items.Clear();
      if (_filter.Expressions != null)
      {
        // Copied into a new list so edits stay off the filter's own collection until
        // PublishDetails.
        FilterExpression[] localExpressions = _filter.Expressions.ToArray();

        //add to the list box
        _expressions = new List<FilterExpression>(localExpressions);
        this.lbFilterExpressions.Items.AddRange(localExpressions);
      }
      else
      {
        _expressions = new List<FilterExpression>();
      }
      
      //expression types
      this.cbFilterName.DataSource = null;
      this.cbFilterName.DataBindings.Clear();
      // Items show their Value, while SelectedValue returns the Key, the expression name used by
      // FilterHelper and CreateFromGUI.
      this.cbFilterName.DisplayMember = "Value";
      this.cbFilterName.ValueMember = "Key";
      this.cbFilterName.DataSource = new BindingSource(_filter.GetExpressionTypes(), string.Empty);
      // Selecting the first name raises SelectedIndexChanged, which fills the value combo; an
      // empty type list would make index 0 out of range.
      this.cbFilterName.SelectedIndex = 0;

      //update the control
      this.Update();
    }

    void IFilterDetails.PublishDetails()
    {
      if (_filter != null)
      {
        // Edits take effect on the filter only here.
        _filter.Expressions = _expressions;
      }
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Rebuilds the list box in _expressions order, clearing any selection.
    /// </summary>
    private void updateExpressionList()
    {
      this.lbFilterExpressions.Items.Clear();
      this.lbFilterExpressions.Items.AddRange(_expressions.ToArray());
    }
    #endregion

    #region Event handlers  
    private void onFilterExpTypeChanged(object sender, EventArgs e)
    {
      // SelectedValue is null during the data-source swap in InitializeUI, so there is nothing to
      // bind yet.
      if (cbFilterName.SelectedValue == null)
      {
        return;
      }

      //update filter value options
      FilterHelper.BindFilterValueComboBoxControl(cbFilterName.SelectedValue.ToString(), _filter, this.cbFilterValue);
    }

    private void btnAdd_Click(object sender, EventArgs e)
    {
      //check what the user has selected
      if (this.cbFilterName.SelectedIndex == -1)
      {
        MessageBox.Show(FilterResources.String_PleaseSelectAFilterExpressionTypeToAdd);
        return;
      }

      string filterValue = this.cbFilterValue.Text;
      // A fixed list gives the Key of the chosen value; an editable combo gives the typed text.
      if (this.cbFilterValue.DropDownStyle == ComboBoxStyle.DropDownList)
      {
        filterValue = this.cbFilterValue.SelectedValue.ToString();
      }

      FilterExpression filterExpression = _filter.CreateFromGUI(this.cbFilterName.SelectedValue.ToString(),
                                                                                     getOperatorFromString(this.cbOperator.SelectedItem.ToString()),
                                                                                    filterValue);
      
      // No duplicate check, so one expression can appear twice.
      _expressions.Add(filterExpression);
      updateExpressionList();
    }

    /// <summary>
    /// Maps the four constructor symbols to the enum, e.g. "&lt;" gives LessThan; anything else
    /// throws.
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
          throw new Exception(string.Format(ExceptionResources.String_OperatorTypeNOTSUPPORTED, val));
      }
    }

    private void btnRemove_Click(object sender, EventArgs e)
    {
      if (this.lbFilterExpressions.SelectedItem == null)
      {
        MessageBox.Show(FilterResources.String_PleaseSelectAFilterExpressionToRemove);
        return;
      }

      FilterExpression filterExpression = (FilterExpression)this.lbFilterExpressions.SelectedItem;

      // Removes the first equal entry, so with duplicates only one goes.
      _expressions.Remove(filterExpression);
      this.updateExpressionList();
    }

    private void cbFilterName_DropDown(object sender, EventArgs e)
    {
      BIMStandardsManager.Helpers.ControlHelper.AutoSizeDropDownWidth((ComboBox)sender);
    }
    #endregion

    #region Component Designer generated code
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.ComboBox cbFilterValue;
    private System.Windows.Forms.ComboBox cbOperator;
    private System.Windows.Forms.ComboBox cbFilterName;
    private System.Windows.Forms.Button btnRemove;
    private System.Windows.Forms.Button btnAdd;
    private System.Windows.Forms.ListBox lbFilterExpressions;
    private System.Windows.Forms.Label label1;

    /// <summary>
    /// components stays null in this control, so only base.Dispose does work.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Must run before the constructor fills cbOperator; it also wires the name-combo and button
    /// events.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RoomElementFilterControl));
      this.cbFilterValue = new System.Windows.Forms.ComboBox();
      this.cbOperator = new System.Windows.Forms.ComboBox();
      this.cbFilterName = new System.Windows.Forms.ComboBox();
      this.btnRemove = new System.Windows.Forms.Button();
      this.btnAdd = new System.Windows.Forms.Button();
      this.lbFilterExpressions = new System.Windows.Forms.ListBox();
      this.label1 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // cbFilterValue
      // 
      this.cbFilterValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbFilterValue.DropDownWidth = 660;
      this.cbFilterValue.FormattingEnabled = true;
      resources.ApplyResources(this.cbFilterValue, "cbFilterValue");
      this.cbFilterValue.Name = "cbFilterValue";
      // 
      // cbOperator
      // 
      this.cbOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbOperator.FormattingEnabled = true;
      resources.ApplyResources(this.cbOperator, "cbOperator");
      this.cbOperator.Name = "cbOperator";
      // 
      // cbFilterName
      // 
      this.cbFilterName.DropDownHeight = 200;
      this.cbFilterName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbFilterName.DropDownWidth = 650;
      this.cbFilterName.FormattingEnabled = true;
      resources.ApplyResources(this.cbFilterName, "cbFilterName");
      this.cbFilterName.Name = "cbFilterName";
      this.cbFilterName.DropDown += new System.EventHandler(this.cbFilterName_DropDown);
      this.cbFilterName.SelectedIndexChanged += new System.EventHandler(this.onFilterExpTypeChanged);
      // 
      // btnRemove
      // 
      resources.ApplyResources(this.btnRemove, "btnRemove");
      this.btnRemove.Name = "btnRemove";
      this.btnRemove.UseVisualStyleBackColor = true;
      this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
      // 
      // btnAdd
      // 
      resources.ApplyResources(this.btnAdd, "btnAdd");
      this.btnAdd.Name = "btnAdd";
      this.btnAdd.UseVisualStyleBackColor = true;
      this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
      // 
      // lbFilterExpressions
      // 
      this.lbFilterExpressions.FormattingEnabled = true;
      resources.ApplyResources(this.lbFilterExpressions, "lbFilterExpressions");
      this.lbFilterExpressions.Name = "lbFilterExpressions";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // RoomElementFilterControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.cbFilterValue);
      this.Controls.Add(this.cbOperator);
      this.Controls.Add(this.cbFilterName);
      this.Controls.Add(this.btnRemove);
      this.Controls.Add(this.btnAdd);
      this.Controls.Add(this.lbFilterExpressions);
      this.Controls.Add(this.label1);
      this.Name = "RoomElementFilterControl";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
