/*
 * Shows a modal dialog that edits one parameter requirement: on load it fills two combo boxes from
 * the BuiltInParameterGroup and BuiltInParameter enums and selects the values stored in the
 * requirement's ParamData. Two radio buttons choose between a built-in parameter and a custom
 * name. The group box holds either the built-in combo or the custom text box, swapped in and out
 * of its Controls collection. OK copies the visible choices back into ParamData, while Cancel
 * closes without writing anything.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using BIMStandardsManager.Checks;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using Form = System.Windows.Forms.Form;

namespace BIMStandardsManager.Windows
{
    public class ParamEntryWindow : Form
    {
        /// <summary>
        /// Requirement whose ParamData is read on load and on each radio switch, and written only
        /// by the OK handler.
        /// </summary>
        private FamilyParameterRequirements.FamilyParamRequirementData _data;
        private FamilyParameterRequirements _check;
        private IContainer components;
        private Button bnOk;
        private Button bnCancel;
        private RadioButton rbBuiltin;
        private ComboBox comBuiltinParam;
        private RadioButton rbCustom;
        private ComboBox comGroup;
        private Label label1;
        private GroupBox gbBuiltin;
        private Label label2;
        private TextBox tbCustomParam;

        public ParamEntryWindow(FamilyParameterRequirements check, FamilyParameterRequirements.FamilyParamRequirementData data) 
        {
            _check = check;
            _data = data;
            InitializeComponent();
        }

        private void ParamEntryWindow_Load(object sender, EventArgs e)
        {
            EnumDisplayHelper.Instance.BindEnumToControl(typeof(BuiltInParameterGroup), comGroup);
            // The enum must be bound before SelectedValue is set so that the stored group can
            // match an item in the list.
            comGroup.SelectedValue = _data.ParamData.ParamGroup;

            EnumDisplayHelper.Instance.BindEnumToControl(typeof(BuiltInParameter), comBuiltinParam);

            rbBuiltin.Checked = (_data.ParamData.ParamDefType == FamilyParameterRequirements.ParamDefinitionEnum.Builtin);
            rbCustom.Checked = (_data.ParamData.ParamDefType == FamilyParameterRequirements.ParamDefinitionEnum.Custom);

            // If ParamDefType matches neither enum member, no radio is checked and both editors
            // stay in the group box as the designer laid them out.
            if (rbBuiltin.Checked)
            {
                gbBuiltin.Controls.Remove(tbCustomParam);
                gbBuiltin.Controls.Add(comBuiltinParam);
                comBuiltinParam.SelectedValue = _data.ParamData.SelectedBuiltInParam;
            }
            else if (rbCustom.Checked)
            {
                gbBuiltin.Controls.Remove(comBuiltinParam);
                gbBuiltin.Controls.Add(tbCustomParam);
                tbCustomParam.Text = _data.ParamData.CustomParam;
            }
        }

        private void bnCancel_Click(object sender, EventArgs e)
        {
            Close();
            DialogResult = DialogResult.Cancel;
        }

        private void bnOk_Click(object sender, EventArgs e)
        {
            // Only the branch for the checked radio writes, so the other field (custom text or
            // built-in parameter) keeps its earlier value in ParamData. The casts expect an item
            // to be selected in each combo they read.
            if (rbBuiltin.Checked)
            {
                _data.ParamData.ParamDefType = FamilyParameterRequirements.ParamDefinitionEnum.Builtin;
                _data.ParamData.ParamGroup = (BuiltInParameterGroup)comGroup.SelectedValue;
                _data.ParamData.SelectedBuiltInParam = (BuiltInParameter)comBuiltinParam.SelectedValue;
            }
            if (rbCustom.Checked)
            {
                _data.ParamData.ParamDefType = FamilyParameterRequirements.ParamDefinitionEnum.Custom;
                _data.ParamData.ParamGroup = (BuiltInParameterGroup)comGroup.SelectedValue;
                _data.ParamData.CustomParam = tbCustomParam.Text;
            }
            Close();
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Puts the built-in combo in place of the text box and reselects the value stored in
        /// ParamData, which holds what was last saved rather than choices made in the open dialog.
        /// </summary>
        private void rbBuiltin_CheckedChanged(object sender, EventArgs e)
        {
            gbBuiltin.Controls.Remove(tbCustomParam);
            gbBuiltin.Controls.Add(comBuiltinParam);
            comBuiltinParam.SelectedValue = _data.ParamData.SelectedBuiltInParam;
        }

        /// <summary>
        /// Same swap the other way: shows the text box and reloads the stored custom name.
        /// </summary>
        private void rbCustom_CheckedChanged(object sender, EventArgs e)
        {
            gbBuiltin.Controls.Remove(comBuiltinParam);
            gbBuiltin.Controls.Add(tbCustomParam);
            tbCustomParam.Text = _data.ParamData.CustomParam;
        }

        private void comGroup_Format(object sender, ListControlConvertEventArgs e)
        {
        }

        private void comBuiltinParam_Format(object sender, ListControlConvertEventArgs e)
        {
        }

        /// <summary>
        /// Passes the opening combo to ControlHelper each time its list drops down.
        /// </summary>
        private void comGroup_DropDown(object sender, EventArgs e)
        {
            ControlHelper.AutoSizeDropDownWidth((ComboBox)sender);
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ParamEntryWindow));
            this.comGroup = new ComboBox();
            this.label1 = new Label();
            this.rbCustom = new RadioButton();
            this.rbBuiltin = new RadioButton();
            this.comBuiltinParam = new ComboBox();
            this.bnOk = new Button();
            this.bnCancel = new Button();
            this.gbBuiltin = new GroupBox();
            this.label2 = new Label();
            this.tbCustomParam = new TextBox();
            this.gbBuiltin.SuspendLayout();
            this.SuspendLayout();
            // 
            // comGroup
            // 
            this.comGroup.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comGroup.FormattingEnabled = true;
            resources.ApplyResources(this.comGroup, "comGroup");
            this.comGroup.Name = "comGroup";
            this.comGroup.DropDown += new EventHandler(this.comGroup_DropDown);
            this.comGroup.Format += new ListControlConvertEventHandler(this.comGroup_Format);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // rbCustom
            // 
            resources.ApplyResources(this.rbCustom, "rbCustom");
            this.rbCustom.Name = "rbCustom";
            this.rbCustom.TabStop = true;
            this.rbCustom.UseVisualStyleBackColor = true;
            this.rbCustom.CheckedChanged += new EventHandler(this.rbCustom_CheckedChanged);
            // 
            // rbBuiltin
            // 
            resources.ApplyResources(this.rbBuiltin, "rbBuiltin");
            this.rbBuiltin.Name = "rbBuiltin";
            this.rbBuiltin.TabStop = true;
            this.rbBuiltin.UseVisualStyleBackColor = true;
            this.rbBuiltin.CheckedChanged += new EventHandler(this.rbBuiltin_CheckedChanged);
            // 
            // comBuiltinParam
            // 
            this.comBuiltinParam.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comBuiltinParam.DropDownWidth = 600;
            this.comBuiltinParam.FormattingEnabled = true;
            resources.ApplyResources(this.comBuiltinParam, "comBuiltinParam");
            this.comBuiltinParam.Name = "comBuiltinParam";
            this.comBuiltinParam.Format += new ListControlConvertEventHandler(this.comBuiltinParam_Format);
            // 
            // bnOk
            // 
            resources.ApplyResources(this.bnOk, "bnOk");
            this.bnOk.Name = "bnOk";
            this.bnOk.UseVisualStyleBackColor = true;
            this.bnOk.Click += new EventHandler(this.bnOk_Click);
            // 
            // bnCancel
            // 
            resources.ApplyResources(this.bnCancel, "bnCancel");
            this.bnCancel.DialogResult = DialogResult.Cancel;
            this.bnCancel.Name = "bnCancel";
            this.bnCancel.UseVisualStyleBackColor = true;
            this.bnCancel.Click += new EventHandler(this.bnCancel_Click);
            // 
            // gbBuiltin
            // 
            this.gbBuiltin.Controls.Add(this.label2);
            this.gbBuiltin.Controls.Add(this.tbCustomParam);
            this.gbBuiltin.Controls.Add(this.comGroup);
            this.gbBuiltin.Controls.Add(this.comBuiltinParam);
            this.gbBuiltin.Controls.Add(this.label1);
            resources.ApplyResources(this.gbBuiltin, "gbBuiltin");
            this.gbBuiltin.Name = "gbBuiltin";
            this.gbBuiltin.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tbCustomParam
            // 
            resources.ApplyResources(this.tbCustomParam, "tbCustomParam");
            this.tbCustomParam.Name = "tbCustomParam";
            // 
            // ParamEntryWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.bnCancel;
            this.ControlBox = false;
            this.Controls.Add(this.bnCancel);
            this.Controls.Add(this.bnOk);
            this.Controls.Add(this.gbBuiltin);
            this.Controls.Add(this.rbCustom);
            this.Controls.Add(this.rbBuiltin);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ParamEntryWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.Load += new EventHandler(this.ParamEntryWindow_Load);
            this.gbBuiltin.ResumeLayout(false);
            this.gbBuiltin.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
