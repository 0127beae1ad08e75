/*
 * Edits the parameter requirements of a FamilyParameterRequirements check in a read-only grid
 * bound to a working copy of its list. InitializeUI must run first; it copies the check's list and
 * binds it. The editor row under the grid and the Edit and Value windows change the current row's
 * object directly. Add, Remove and Retrieve change only the working list. Retrieve rebuilds the
 * list from the open Revit model, picking an instance first when the document is a project.
 * PublishDetails hands the working list to the check.
 */
using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;
using Autodesk.Revit.DB;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Form = System.Windows.Forms.Form;
using FamilyParamRequirementData = BIMStandardsManager.Checks.FamilyParameterRequirements.FamilyParamRequirementData;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    public partial class FamilyParamReqDetails : UserControl, ICheckDetails
    {
        /// <summary>
        /// Set by InitializeUI and used by Add, Edit, Retrieve and PublishDetails, so none of those
        /// may run before InitializeUI.
        /// </summary>
        private FamilyParameterRequirements _check;
        /// <summary>
        /// This is a working list for the grid, handed to the check only by PublishDetails. The
        /// items are the check's own objects, so the entry windows edit them in place.
        /// </summary>
        private BindingList<FamilyParamRequirementData> _localList;
        /// <summary>
        /// Set while the editors are filled from the selected row, so their change handlers do
        /// not write back.
        /// </summary>
        private bool _loading;

        public FamilyParamReqDetails()
        {
            InitializeComponent();

            _localList = new BindingList<FamilyParamRequirementData>();
            // Columns come from the designer and are tied to requirement properties by
            // DataPropertyName; without this, the grid would add a column for every public
            // property.
            dgvParams.AutoGenerateColumns = false;

            // The combos hold the boxed enum values themselves, so updateRowControls can select by
            // value and onRowEditorChanged can cast SelectedItem straight back.
            foreach (object o in Enum.GetValues(typeof(FamilyParameterRequirements.RequirementEnum)))
                cbRequirement.Items.Add(o);
            foreach (object o in Enum.GetValues(typeof(FamilyParameterRequirements.ApplyToEnum)))
                cbApplyTo.Items.Add(o);
            // Parameter types are listed in name order rather than numeric order.
            foreach (object o in FamilyParameterRequirements.GetEnumValuesSortedByName<ParameterType>())
                cbParamType.Items.Add(o);

            // The editors start disabled because no row is current until a list is bound.
            setRowControls(false);
        }

        #region ICheckDetails

        void ICheckDetails.InitializeUI(Check check)
        {
            _check = check as FamilyParameterRequirements;
            if (_check == null)
            {
                throw new Exception(ExceptionResources.String_WrongCheckType);
            }

            // Copying into a new List means rows added or removed in the grid leave the check's
            // own collection alone until PublishDetails.
            _localList = new BindingList<FamilyParamRequirementData>(
                new List<FamilyParamRequirementData>(_check.ParamReqDataList));
            bindGrid();
        }

        bool ICheckDetails.ValidateDetails()
        {
            // The list is accepted in any state, including empty.
            return true;
        }

        void ICheckDetails.PublishDetails()
        {
            _check.ParamReqDataList = _localList;
        }

        #endregion

        private void bindGrid()
        {
            // The old binding is cleared before the new list is bound; the editors are then
            // refreshed for whatever row ends up current, or disabled when there is none.
            dgvParams.DataSource = null;
            dgvParams.DataSource = _localList;
            updateRowControls();
        }

        private FamilyParamRequirementData selectedData()
        {
            // There is no current row when the list is empty; every caller treats null as nothing
            // to act on.
            if (dgvParams.CurrentRow == null)
            {
                return null;
            }
            return dgvParams.CurrentRow.DataBoundItem as FamilyParamRequirementData;
        }

        private void selectData(FamilyParamRequirementData data)
        {
            // The grid shows _localList in list order, so the list index is also the row index.
            int idx = _localList.IndexOf(data);
            if (idx >= 0 && idx < dgvParams.Rows.Count)
            {
                // Making the row's first cell current also selects the full row and raises
                // SelectionChanged, which reloads the editors.
                dgvParams.CurrentCell = dgvParams.Rows[idx].Cells[0];
            }
        }

        private void dgvParams_SelectionChanged(object sender, EventArgs e)
        {
            updateRowControls();
        }

        /// <summary>
        /// Shows the selected row's requirement, binding, type and value flag in the editors.
        /// </summary>
        private void updateRowControls()
        {
            FamilyParamRequirementData data = selectedData();
            setRowControls(data != null);
            if (data == null)
            {
                return;
            }

            _loading = true;
            // A value not listed leaves the combo blank instead of showing the previous row's.
            cbRequirement.SelectedIndex = -1;
            cbApplyTo.SelectedIndex = -1;
            cbParamType.SelectedIndex = -1;
            cbRequirement.SelectedItem = data.Requirement;
            cbApplyTo.SelectedItem = data.ApplyTo;
            cbParamType.SelectedItem = data.ParameterType;
            cbValueRequirement.Checked = data.ValueRequirement;
            _loading = false;
        }

        private void setRowControls(bool enable)
        {
            cbRequirement.Enabled = enable;
            cbApplyTo.Enabled = enable;
            cbParamType.Enabled = enable;
            cbValueRequirement.Enabled = enable;
            // Edit, Value and Remove need a current row; Add and Retrieve stay usable either way.
            btnEdit.Enabled = enable;
            btnValue.Enabled = enable;
            btnRemove.Enabled = enable;
        }

        /// <summary>
        /// Writes an editor change straight into the selected requirement.
        /// </summary>
        private void onRowEditorChanged(object sender, EventArgs e)
        {
            FamilyParamRequirementData data = selectedData();
            // Both a reload in progress and the absence of a current row stop any write.
            if (_loading || data == null)
            {
                return;
            }

            // Each combo is written only when it has a selection, so a blank combo keeps the
            // stored value.
            if (cbRequirement.SelectedItem != null)
                data.Requirement = (FamilyParameterRequirements.RequirementEnum)cbRequirement.SelectedItem;
            if (cbApplyTo.SelectedItem != null)
                data.ApplyTo = (FamilyParameterRequirements.ApplyToEnum)cbApplyTo.SelectedItem;
            // Only a real change of type resets the storage type. Picking the type that is already
            // stored leaves ParamData untouched.
            if (cbParamType.SelectedItem != null && data.ParameterType != (ParameterType)cbParamType.SelectedItem)
            {
                // The value window and the check choose their comparison by storage type, which
                // follows the parameter type.
                data.ParameterType = (ParameterType)cbParamType.SelectedItem;
                data.ParamData.StorageType = FamilyParameterRequirements.ParameterType2StorageType(data.ParameterType);
            }
            // The check box is copied on every editor change, not only when the box itself
            // changes.
            data.ValueRequirement = cbValueRequirement.Checked;

            // Redraws the row so its bound cells and the formatted value column show the new
            // values.
            dgvParams.InvalidateRow(dgvParams.CurrentRow.Index);
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The new requirement joins the list only if the entry window closes with OK; on
            // cancel it is discarded.
            FamilyParamRequirementData data = new FamilyParamRequirementData();
            using (ParamEntryWindow w = new ParamEntryWindow(_check, data))
            {
                if (w.ShowDialog(this.ParentForm) == DialogResult.OK)
                {
                    _localList.Add(data);
                    // Selecting the new row loads it into the editors.
                    selectData(data);
                }
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            FamilyParamRequirementData data = selectedData();
            if (data == null)
            {
                return;
            }

            using (ParamEntryWindow w = new ParamEntryWindow(_check, data))
            {
                w.ShowDialog(this.ParentForm);
            }
            // The window edits the object in place, so the row is redrawn whatever result the
            // window returns.
            dgvParams.InvalidateRow(dgvParams.CurrentRow.Index);
        }

        private void dgvParams_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header double-clicks arrive with row index -1 and are ignored.
            if (e.RowIndex >= 0)
            {
                btnEdit_Click(sender, e);
            }
        }

        /// <summary>
        /// A value requirement confirmed with OK also turns value checking on for the row.
        /// </summary>
        private void btnValue_Click(object sender, EventArgs e)
        {
            FamilyParamRequirementData data = selectedData();
            if (data == null)
            {
                return;
            }

            using (ValueReqWindow w = new ValueReqWindow(data))
            {
                if (w.ShowDialog(this.ParentForm) == DialogResult.OK)
                {
                    data.ValueRequirement = true;
                }
            }
            // The editors are reloaded so the Check value box shows a flag that was just set.
            updateRowControls();
            dgvParams.InvalidateRow(dgvParams.CurrentRow.Index);
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            FamilyParamRequirementData data = selectedData();
            if (data == null)
            {
                return;
            }

            if (MessageBox.Show(this.ParentForm, CheckResources.String_FPR_AreYouSureYouWantDoDelete,
                FamilyParameterRequirements.CheckName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Removing the item from the BindingList also drops its grid row. The editors then
                // follow the next current row, or are disabled when none is left.
                _localList.Remove(data);
                updateRowControls();
            }
        }

        /// <summary>
        /// Replaces the list with the parameters of the family being edited, or, in a project, of
        /// the family of a picked instance. Values are read from the current family type.
        /// </summary>
        private void btnRetrieve_Click(object sender, EventArgs e)
        {
            // Asks first, because the whole working list is replaced rather than merged.
            if (MessageBox.Show(this.ParentForm, CheckResources.String_FPR_YouAreAboutToModifyParameterInformation,
                CheckResources.String_FPR_RetrieveParameterInformation, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            {
                return;
            }

            try
            {
                // In a project document the user has to pick an instance before the parameters can
                // be read.
                if (_check.IsDocRVT)
                {
                    MessageBox.Show(this.ParentForm, CheckResources.String_FPR_PleaseSelectAFamilyInstance,
                        CheckResources.String_FPR_RetrieveParameterInformation);

                    Form form = this.FindForm();
                    // The form is hidden while the check's selection runs and is shown again in
                    // finally, even when selection throws; the exception then reaches the catch
                    // below.
                    form.Hide();
                    try
                    {
                        _check.SelectFamilyInstance();
                    }
                    finally
                    {
                        form.Show();
                    }
                }

                List<FamilyParamRequirementData> list = _check.GetParamDataListFromCurrentModel();
                foreach (FamilyParamRequirementData data in list)
                {
                    // Numeric values come back as internal numbers; this turns them into text in
                    // the parameter's default unit.
                    ValueReqWindow.ConvertValueListToDefaultUnit(data);
                }

                // The working list is replaced only after every item has been converted, so a
                // failure part way leaves the previous list and grid as they were.
                _localList = new BindingList<FamilyParamRequirementData>(list);
                bindGrid();
            }
            catch (Exception ex)
            {
                // Any failure while picking, reading or converting is shown with the exception's
                // message.
                MessageBox.Show(this.ParentForm, ex.Message, CheckResources.String_FPR_RetrieveParameterInformation,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The value column shows the required values, or that none apply to the parameter type.
        /// </summary>
        private void dgvParams_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Only body cells of the value column are formatted; every other cell keeps its bound
            // text.
            if (e.RowIndex < 0 || e.ColumnIndex != colValue.Index)
            {
                return;
            }

            FamilyParamRequirementData data = dgvParams.Rows[e.RowIndex].DataBoundItem as FamilyParamRequirementData;
            if (data == null)
            {
                return;
            }

            // The storage check comes first, so a row whose storage type is None shows the
            // not-applicable text even when its value flag is set.
            if (data.ParamData.StorageType == StorageType.None)
            {
                e.Value = CheckResources.String_FPR_NotApplicableToThisParameterType;
            }
            else if (!data.ValueRequirement)
            {
                e.Value = string.Empty;
            }
            else
            {
                string match = (data.ValueRequirementData.ValueMatchType == FamilyParameterRequirements.ValueRequirementEnum.MustMatch) ?
                    CheckResources.String_MustMatch : CheckResources.String_MustNotMatch;
                // For example, MustMatch with values A and B shows the localized must-match text
                // followed by ": A; B".
                e.Value = match + ": " + string.Join("; ", data.ValueRequirementData.ValueList.ToArray());
            }
            // Tells the grid to show e.Value as given instead of converting the bound
            // ValueRequirementData object.
            e.FormattingApplied = true;
        }

        /// <summary>
        /// A built-in parameter missing from the display cache makes the Parameter property throw;
        /// the cell is then left blank rather than raising the grid's error dialog.
        /// </summary>
        private void dgvParams_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid is read-only with single full-row selection, and all edits go through the
        /// docked editor row and buttons. Every editor's change event is routed to
        /// onRowEditorChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgvParams = new System.Windows.Forms.DataGridView();
            this.colParameter = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDefinition = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colParamType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colApplyTo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRequirement = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCheckValue = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.flpEditors = new System.Windows.Forms.FlowLayoutPanel();
            this.lblRequirement = new System.Windows.Forms.Label();
            this.cbRequirement = new System.Windows.Forms.ComboBox();
            this.lblApplyTo = new System.Windows.Forms.Label();
            this.cbApplyTo = new System.Windows.Forms.ComboBox();
            this.lblParamType = new System.Windows.Forms.Label();
            this.cbParamType = new System.Windows.Forms.ComboBox();
            this.cbValueRequirement = new System.Windows.Forms.CheckBox();
            this.flpButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnEdit = new System.Windows.Forms.Button();
            this.btnValue = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnRetrieve = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvParams)).BeginInit();
            this.flpEditors.SuspendLayout();
            this.flpButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvParams
            // 
            this.dgvParams.AllowUserToAddRows = false;
            this.dgvParams.AllowUserToDeleteRows = false;
            this.dgvParams.AllowUserToResizeRows = false;
            this.dgvParams.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvParams.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colParameter,
            this.colDefinition,
            this.colParamType,
            this.colApplyTo,
            this.colRequirement,
            this.colCheckValue,
            this.colValue});
            this.dgvParams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvParams.Location = new System.Drawing.Point(0, 0);
            this.dgvParams.MultiSelect = false;
            this.dgvParams.Name = "dgvParams";
            this.dgvParams.ReadOnly = true;
            this.dgvParams.RowHeadersVisible = false;
            this.dgvParams.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvParams.Size = new System.Drawing.Size(600, 250);
            this.dgvParams.TabIndex = 0;
            this.dgvParams.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvParams_CellDoubleClick);
            this.dgvParams.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvParams_CellFormatting);
            this.dgvParams.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvParams_DataError);
            this.dgvParams.SelectionChanged += new System.EventHandler(this.dgvParams_SelectionChanged);
            // 
            // colParameter
            // 
            this.colParameter.DataPropertyName = "Parameter";
            this.colParameter.HeaderText = CommonResources.String_ParameterName;
            this.colParameter.Name = "colParameter";
            this.colParameter.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colParameter.FillWeight = 60F;
            this.colParameter.MinimumWidth = 120;
            this.colParameter.ReadOnly = true;
            // 
            // colDefinition
            // 
            this.colDefinition.DataPropertyName = "DefinitionType";
            this.colDefinition.HeaderText = CommonResources.String_Definition;
            this.colDefinition.Name = "colDefinition";
            this.colDefinition.ReadOnly = true;
            this.colDefinition.Width = 65;
            // 
            // colParamType
            // 
            this.colParamType.DataPropertyName = "ParameterType";
            this.colParamType.HeaderText = CommonResources.String_ParameterType;
            this.colParamType.Name = "colParamType";
            this.colParamType.ReadOnly = true;
            this.colParamType.Width = 75;
            // 
            // colApplyTo
            // 
            this.colApplyTo.DataPropertyName = "ApplyTo";
            this.colApplyTo.HeaderText = CommonResources.String_ApplyTo;
            this.colApplyTo.Name = "colApplyTo";
            this.colApplyTo.ReadOnly = true;
            this.colApplyTo.Width = 60;
            // 
            // colRequirement
            // 
            this.colRequirement.DataPropertyName = "Requirement";
            this.colRequirement.HeaderText = "Requirement";
            this.colRequirement.Name = "colRequirement";
            this.colRequirement.ReadOnly = true;
            this.colRequirement.Width = 85;
            // 
            // colCheckValue
            // 
            this.colCheckValue.DataPropertyName = "ValueRequirement";
            this.colCheckValue.HeaderText = "Check value";
            this.colCheckValue.Name = "colCheckValue";
            this.colCheckValue.ReadOnly = true;
            this.colCheckValue.Width = 45;
            // 
            // colValue
            // 
            this.colValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colValue.DataPropertyName = "ValueRequirementData";
            this.colValue.FillWeight = 40F;
            this.colValue.MinimumWidth = 80;
            this.colValue.HeaderText = CommonResources.String_Value;
            this.colValue.Name = "colValue";
            this.colValue.ReadOnly = true;
            // 
            // flpEditors
            // 
            this.flpEditors.AutoSize = true;
            this.flpEditors.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flpEditors.Controls.Add(this.lblRequirement);
            this.flpEditors.Controls.Add(this.cbRequirement);
            this.flpEditors.Controls.Add(this.lblApplyTo);
            this.flpEditors.Controls.Add(this.cbApplyTo);
            this.flpEditors.Controls.Add(this.lblParamType);
            this.flpEditors.Controls.Add(this.cbParamType);
            this.flpEditors.Controls.Add(this.cbValueRequirement);
            this.flpEditors.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flpEditors.Location = new System.Drawing.Point(0, 250);
            this.flpEditors.Name = "flpEditors";
            this.flpEditors.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.flpEditors.Size = new System.Drawing.Size(600, 30);
            this.flpEditors.TabIndex = 1;
            // 
            // lblRequirement
            // 
            this.lblRequirement.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblRequirement.AutoSize = true;
            this.lblRequirement.Name = "lblRequirement";
            this.lblRequirement.Text = "Requirement";
            // 
            // cbRequirement
            // 
            this.cbRequirement.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRequirement.FormattingEnabled = true;
            this.cbRequirement.Name = "cbRequirement";
            this.cbRequirement.Size = new System.Drawing.Size(100, 21);
            this.cbRequirement.TabIndex = 0;
            this.cbRequirement.SelectedIndexChanged += new System.EventHandler(this.onRowEditorChanged);
            // 
            // lblApplyTo
            // 
            this.lblApplyTo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblApplyTo.AutoSize = true;
            this.lblApplyTo.Name = "lblApplyTo";
            this.lblApplyTo.Text = CommonResources.String_ApplyTo;
            // 
            // cbApplyTo
            // 
            this.cbApplyTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbApplyTo.FormattingEnabled = true;
            this.cbApplyTo.Name = "cbApplyTo";
            this.cbApplyTo.Size = new System.Drawing.Size(75, 21);
            this.cbApplyTo.TabIndex = 1;
            this.cbApplyTo.SelectedIndexChanged += new System.EventHandler(this.onRowEditorChanged);
            // 
            // lblParamType
            // 
            this.lblParamType.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblParamType.AutoSize = true;
            this.lblParamType.Name = "lblParamType";
            this.lblParamType.Text = CommonResources.String_ParameterType;
            // 
            // cbParamType
            // 
            this.cbParamType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbParamType.FormattingEnabled = true;
            this.cbParamType.Name = "cbParamType";
            this.cbParamType.Size = new System.Drawing.Size(110, 21);
            this.cbParamType.TabIndex = 2;
            this.cbParamType.SelectedIndexChanged += new System.EventHandler(this.onRowEditorChanged);
            // 
            // cbValueRequirement
            // 
            this.cbValueRequirement.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbValueRequirement.AutoSize = true;
            this.cbValueRequirement.Name = "cbValueRequirement";
            this.cbValueRequirement.TabIndex = 3;
            this.cbValueRequirement.Text = "Check value";
            this.cbValueRequirement.UseVisualStyleBackColor = true;
            this.cbValueRequirement.CheckedChanged += new System.EventHandler(this.onRowEditorChanged);
            // 
            // flpButtons
            // 
            this.flpButtons.AutoSize = true;
            this.flpButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flpButtons.Controls.Add(this.btnAdd);
            this.flpButtons.Controls.Add(this.btnEdit);
            this.flpButtons.Controls.Add(this.btnValue);
            this.flpButtons.Controls.Add(this.btnRemove);
            this.flpButtons.Controls.Add(this.btnRetrieve);
            this.flpButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flpButtons.Location = new System.Drawing.Point(0, 280);
            this.flpButtons.Name = "flpButtons";
            this.flpButtons.Size = new System.Drawing.Size(600, 30);
            this.flpButtons.TabIndex = 2;
            // 
            // btnAdd
            // 
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 0;
            this.btnAdd.Text = "Add...";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(75, 23);
            this.btnEdit.TabIndex = 1;
            this.btnEdit.Text = "Edit...";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnValue
            // 
            this.btnValue.Name = "btnValue";
            this.btnValue.Size = new System.Drawing.Size(75, 23);
            this.btnValue.TabIndex = 2;
            this.btnValue.Text = "Value...";
            this.btnValue.UseVisualStyleBackColor = true;
            this.btnValue.Click += new System.EventHandler(this.btnValue_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 23);
            this.btnRemove.TabIndex = 3;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnRetrieve
            // 
            this.btnRetrieve.AutoSize = true;
            this.btnRetrieve.MinimumSize = new System.Drawing.Size(75, 23);
            this.btnRetrieve.Name = "btnRetrieve";
            this.btnRetrieve.TabIndex = 4;
            this.btnRetrieve.Text = CheckResources.String_FPR_RetrieveFromRevit;
            this.btnRetrieve.UseVisualStyleBackColor = true;
            this.btnRetrieve.Click += new System.EventHandler(this.btnRetrieve_Click);
            // 
            // FamilyParamReqDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvParams);
            this.Controls.Add(this.flpEditors);
            this.Controls.Add(this.flpButtons);
            this.Name = "FamilyParamReqDetails";
            this.Size = new System.Drawing.Size(600, 310);
            ((System.ComponentModel.ISupportInitialize)(this.dgvParams)).EndInit();
            this.flpEditors.ResumeLayout(false);
            this.flpEditors.PerformLayout();
            this.flpButtons.ResumeLayout(false);
            this.flpButtons.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.DataGridView dgvParams;
        private System.Windows.Forms.DataGridViewTextBoxColumn colParameter;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDefinition;
        private System.Windows.Forms.DataGridViewTextBoxColumn colParamType;
        private System.Windows.Forms.DataGridViewTextBoxColumn colApplyTo;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRequirement;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colCheckValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValue;
        private System.Windows.Forms.FlowLayoutPanel flpEditors;
        private System.Windows.Forms.Label lblRequirement;
        private System.Windows.Forms.ComboBox cbRequirement;
        private System.Windows.Forms.Label lblApplyTo;
        private System.Windows.Forms.ComboBox cbApplyTo;
        private System.Windows.Forms.Label lblParamType;
        private System.Windows.Forms.ComboBox cbParamType;
        private System.Windows.Forms.CheckBox cbValueRequirement;
        private System.Windows.Forms.FlowLayoutPanel flpButtons;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnEdit;
        private System.Windows.Forms.Button btnValue;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnRetrieve;
    }
}
