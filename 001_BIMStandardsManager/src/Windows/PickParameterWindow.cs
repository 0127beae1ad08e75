/*
 * Lets the user pick one ParameterValue from a read-only, single-select grid whose six designer
 * columns bind by property name to the supplied list. The list is sorted in place before display
 * and again whenever a column header is clicked, with the sort key kept in a static field. After
 * the Select button closes the dialog with OK, the caller reads SelectedParameter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows
{
    public class PickParameterWindow : Form
    {
        private List<ParameterValue> _parameters;
        private ParameterValue _selectedParam;
        /// <summary>
        /// Static, so the last chosen sort column carries over to every later instance of this
        /// window; it starts at 0, the internal-name column.
        /// </summary>
        private static int ComparisonField;
        private IContainer components;
        private Label label1;
        private Label label2;
        private Button btnClose;
        private Button btnSelect;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn colInternal;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colLocation;
        private DataGridViewTextBoxColumn colValue;
        private DataGridViewTextBoxColumn colValueText;
        private DataGridViewTextBoxColumn colReadOnly;

        public PickParameterWindow(String elementInfo, List<ParameterValue> parameters)
        {
            InitializeComponent();

            colInternal.HeaderText = CommonResources.String_InternalName;
            colLocation.HeaderText = CommonResources.String_Location;
            colName.HeaderText = CommonResources.String_Name;
            colReadOnly.HeaderText = CommonResources.String_ReadOnly;
            colValue.HeaderText = CommonResources.String_Value;
            colValueText.HeaderText = CommonResources.String_TextValue;
            label1.Text = CommonResources.String_ElementInfo + elementInfo;

            _parameters = parameters;
        }

        public ParameterValue SelectedParameter => _selectedParam;

        private void btnSelect_Click(object sender, EventArgs e)
        {
            // With MultiSelect off, at most one row is selected; if none is, SelectedParameter
            // stays null while the dialog still closes with OK.
            if (dataGridView1.SelectedRows.Count > 0)
            {
                _selectedParam = (ParameterValue) dataGridView1.SelectedRows[0].DataBoundItem;
            }
        }

        private void PickParameterWindow_Load(object sender, EventArgs e)
        {
            // Sort reorders the caller's list object itself. AutoGenerateColumns is off, so only
            // the designer columns appear.
            _parameters.Sort(compareParameters);
            dataGridView1.AutoGenerateColumns = false;
            dataGridView1.DataSource = _parameters;
            dataGridView1.Update();
        }

        private static int compareParameters(ParameterValue pv1, ParameterValue pv2)
        {
            int comparison;

            // Keys follow column order: 0 sorts by internal name, 1 by Name, and 2 by location
            // text with internal name breaking ties. Every other index (value, value text,
            // read-only) sorts by TextValue. For example, two entries at the same location are
            // ordered by internal name.
            switch (ComparisonField)
            {
                case 0:
                    return string.Compare(pv1.InternalName, pv2.InternalName);
                case 1:
                    return string.Compare(pv1.Name, pv2.Name);
                case 2:
                    comparison = string.Compare(pv1.Location.ToString(), pv2.Location.ToString());
                    if (comparison != 0)
                    {
                        return comparison;
                    }
                    return string.Compare(pv1.InternalName, pv2.InternalName);
                default:
                    return string.Compare(pv1.TextValue, pv2.TextValue);
            }
        }

        private void onCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // CellClick reports row index -1 for the column header, so only header clicks change
            // the sort; clicks on data cells just select a row.
            if (e.RowIndex < 0)
            {
                ComparisonField = e.ColumnIndex;
                _parameters.Sort(compareParameters);
                dataGridView1.DataSource = _parameters;
                dataGridView1.Update();
                dataGridView1.Refresh();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PickParameterWindow));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            this.label1 = new Label();
            this.label2 = new Label();
            this.btnClose = new Button();
            this.btnSelect = new Button();
            this.dataGridView1 = new DataGridView();
            this.colInternal = new DataGridViewTextBoxColumn();
            this.colName = new DataGridViewTextBoxColumn();
            this.colLocation = new DataGridViewTextBoxColumn();
            this.colValue = new DataGridViewTextBoxColumn();
            this.colValueText = new DataGridViewTextBoxColumn();
            this.colReadOnly = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)this.dataGridView1).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // btnSelect
            // 
            resources.ApplyResources(this.btnSelect, "btnSelect");
            this.btnSelect.DialogResult = DialogResult.OK;
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new EventHandler(this.btnSelect_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
                this.colInternal,
                this.colName,
                this.colLocation,
                this.colValue,
                this.colValueText,
                this.colReadOnly});
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.CellClick += new DataGridViewCellEventHandler(this.onCellContentClick);
            // 
            // colInternal
            // 
            this.colInternal.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colInternal.DataPropertyName = "InternalName";
            resources.ApplyResources(this.colInternal, "colInternal");
            this.colInternal.Name = "colInternal";
            this.colInternal.ReadOnly = true;
            // 
            // colName
            // 
            this.colName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colName.DataPropertyName = "NameDisplay";
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = Color.Black;
            this.colName.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(this.colName, "colName");
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            // 
            // colLocation
            // 
            this.colLocation.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colLocation.DataPropertyName = "LocationDisplay";
            resources.ApplyResources(this.colLocation, "colLocation");
            this.colLocation.Name = "colLocation";
            this.colLocation.ReadOnly = true;
            // 
            // colValue
            // 
            this.colValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colValue.DataPropertyName = "TextValue";
            resources.ApplyResources(this.colValue, "colValue");
            this.colValue.Name = "colValue";
            this.colValue.ReadOnly = true;
            // 
            // colValueText
            // 
            this.colValueText.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colValueText.DataPropertyName = "AsValueText";
            resources.ApplyResources(this.colValueText, "colValueText");
            this.colValueText.Name = "colValueText";
            this.colValueText.ReadOnly = true;
            // 
            // colReadOnly
            // 
            this.colReadOnly.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colReadOnly.DataPropertyName = "IsReadOnlyDisplay";
            resources.ApplyResources(this.colReadOnly, "colReadOnly");
            this.colReadOnly.Name = "colReadOnly";
            this.colReadOnly.ReadOnly = true;
            // 
            // PickParameterWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.btnSelect);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "PickParameterWindow";
            this.Load += new EventHandler(this.PickParameterWindow_Load);
            ((ISupportInitialize)this.dataGridView1).EndInit();
            this.ResumeLayout(false);
        }
    }
}
