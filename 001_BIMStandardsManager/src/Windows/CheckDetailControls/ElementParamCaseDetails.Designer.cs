namespace BIMStandardsManager.Windows.CheckDetailControls {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using BIMStandardsManager.Checks;
    using BIMStandardsManager.Helpers;
    using BIMStandardsManager.Resources;

    public class ElementParamCaseDetails : UserControl, ICheckDetails {
        private ElementParameterCase _check;
        private IContainer components;
        private Label label1;
        private Button btnElemPick;
        private ComboBox cbParamLocation;
        private Label label3;
        private ComboBox cbDataType;
        private Label label2;
        private TextBox tbOtherParamName;
        private ComboBox cbBuiltInParams;
        private GroupBox groupBox1;
        private RadioButton rbOther;
        private RadioButton rbBuiltIn;
        private ListBox lbElements;
        private RadioButton rbTitleCase;
        private RadioButton rbUpperCase;
        private GroupBox groupBox2;
        private RadioButton rbLowerCase;

        public ElementParamCaseDetails() {
            InitializeComponent();
            this.cbDataType.Items.Add(CommonResources.String_Text);
            this.cbParamLocation.Items.Add(CommonResources.String_Instance);
            this.cbParamLocation.Items.Add(CommonResources.String_Type);
            this.cbDataType.SelectedIndex = 0;
            this.cbDataType.Enabled = false;
            this.cbParamLocation.SelectedIndex = 0;

            this.cbBuiltInParams.DataSource = ElementParameterCase.ListOfValidTextTypeBuiltInParameter;
            this.cbBuiltInParams.DisplayMember = "Display";
            this.cbBuiltInParams.ValueMember = "Object";
            this.cbBuiltInParams.SelectedItem = EnumDisplayHelper.Instance.FindItemFromControl(this.cbBuiltInParams, BuiltInParameter.ALL_MODEL_TYPE_COMMENTS);
        }

        private void updateControls() {
            this.cbBuiltInParams.Enabled = rbBuiltIn.Checked;
            this.tbOtherParamName.Enabled = rbOther.Checked;
        }

        private void disableValueGroup(GroupBox gb) {
            gb.Enabled = false;
            gb.Visible = false;
        }

        private void enableValueGroup(GroupBox gb) {
            gb.Visible = true;
            gb.Enabled = true;
            gb.Left = 213;  // we have to hard code these again. The designer would not stay out.
            gb.Top = 174;
        }

        #region ICheckDetails Members

        void ICheckDetails.InitializeUI(Check check) {
            this._check = check as ElementParameterCase;
            if(this._check == null) throw new Exception(ExceptionResources.String_WrongCheckType);
            RevitElementFilter typfilter = _check.Filter as RevitElementFilter;
            this.lbElements.Items.Clear();
            this.lbElements.Items.AddRange(typfilter.GetAvailableSubTypes());
            if(typfilter.GetSelectedSubTypes() != null) {
                foreach(string typ in typfilter.GetSelectedSubTypes()) {
                    int idx = lbElements.Items.IndexOf(typ);
                    if(idx >= 0) {
                        lbElements.SetSelected(idx, true);
                    }
                }
            }
            else {
                lbElements.SelectedIndex = 0;
            }

            if(this._check.Option == ElementParameterCase.ElementParameterOption.BuiltIn) {
                this.rbBuiltIn.Checked = true;
                this.cbBuiltInParams.SelectedItem = EnumDisplayHelper.Instance.FindItemFromControl(cbBuiltInParams, _check.ChosenParam);
            }
            else {
                this.rbOther.Checked = true;
                this.tbOtherParamName.Text = _check.SharedParamName;
            }
            if(_check.ElementParameterType == ElementParameterCase.ElementParamType.InstanceParameter)
                this.cbParamLocation.SelectedIndex = 0;
            else
                this.cbParamLocation.SelectedIndex = 1;
            switch(_check.CaseOption) {
                case ElementParameterCase.ParamCaseOption.UpperCase:
                    this.rbUpperCase.Checked = true;
                    break;
                case ElementParameterCase.ParamCaseOption.LowerCase:
                    this.rbLowerCase.Checked = true;
                    break;
                case ElementParameterCase.ParamCaseOption.TitleCase:
                    this.rbTitleCase.Checked = true;
                    break;
                default:
                    throw new Exception(ExceptionResources.String_CaseOptionNotRecognized);
            }
            updateControls();
        }

        bool ICheckDetails.ValidateDetails() {
            if(lbElements.SelectedIndices.Contains(0) && lbElements.SelectedIndices.Count != 1) {//All Entities & Other types cannot be selected at the same time
                MessageBox.Show(ExceptionResources.String_AllAndOtherTypeCannotBeChosenAtTheSameTime);
                lbElements.Focus();
                return false;
            }
            return true;
        }

        void ICheckDetails.PublishDetails() {
            RevitElementFilter typfilter = _check.Filter as RevitElementFilter;

            ListBox.SelectedObjectCollection selectedObject = lbElements.SelectedItems;
            List<string> objectsList = new List<string>();
            foreach(Object obj in selectedObject) {
                objectsList.Add(obj.ToString());
            }
            typfilter.SetSubTypes(objectsList.ToArray());

            if(rbBuiltIn.Checked) {
                BuiltInParameter param = (BuiltInParameter)cbBuiltInParams.SelectedValue;
                _check.ChosenParam = param;
                _check.Option = ElementParameterCase.ElementParameterOption.BuiltIn;
            }
            else {
                _check.Option = ElementParameterCase.ElementParameterOption.Shared;
                _check.SharedParamName = tbOtherParamName.Text;
            }
            if(cbParamLocation.SelectedItem.ToString() == CommonResources.String_Instance) {
                _check.ElementParameterType = ElementParameterCase.ElementParamType.InstanceParameter;
            }
            else if(cbParamLocation.SelectedItem.ToString() == CommonResources.String_Type) {
                _check.ElementParameterType = ElementParameterCase.ElementParamType.TypeParameter;
            }
            else throw new Exception(ExceptionResources.String_ParameterLocationNotFound);

            if(this.rbUpperCase.Checked)
                _check.CaseOption = ElementParameterCase.ParamCaseOption.UpperCase;
            if(this.rbLowerCase.Checked)
                _check.CaseOption = ElementParameterCase.ParamCaseOption.LowerCase;
            if(this.rbTitleCase.Checked)
                _check.CaseOption = ElementParameterCase.ParamCaseOption.TitleCase;
        }
        #endregion

        private List<string> getValues(TextBox tb) {
            List<string> values = new List<string>();
            values.AddRange(tb.Lines);
            return values;
        }

        private void btnElemPick_Click(object sender, EventArgs e) {
            this.FindForm().Hide();
            string text = CommonResources.String_PickAnElementToRetrieveItsTypeAndParameters;
            SessionManager session = SessionManager.GetInstance();

            Document doc = SessionManager.GetInstance().CurrentModel.GetRevitDoc();
            UIDocument uidoc = new UIDocument(doc);
            uidoc.Selection.SetElementIds(new List<ElementId>());//Reset the selection zone in Revit

            // subscribe to event
            session.SelectionHelper.IsExecuted = false;
            session.SelectionHelper.PickPromptText = text;
            session.SelectionHelper.My_EVENT += new APISelectionHelper.MyDelegate(this.SelectionHelper_AfterPickEVENT);
            session.ExternalEventSelection.Raise();
        }

        private void SelectionHelper_AfterPickEVENT(APISelectionHelper helper) {
            SessionManager session = SessionManager.GetInstance();
            session.SelectionHelper.My_EVENT -= new APISelectionHelper.MyDelegate(this.SelectionHelper_AfterPickEVENT);

            Document doc = SessionManager.GetInstance().CurrentModel.GetRevitDoc();
            UIDocument uidoc = new UIDocument(doc);
            ParameterValue selectedParameterValue = null;

            bool isPicked = SessionManager.GetInstance().SelectionHelper.IsPicked;
            if(isPicked == true && uidoc.Selection.GetElementIds().Count > 0) {
                IEnumerator<ElementId> enumerator = uidoc.Selection.GetElementIds().GetEnumerator();
                enumerator.MoveNext();
                Element element = doc.GetElement(enumerator.Current);
                string idAndCategory = ElementInfoHelper.GetElementString(element);

                // Get a list of all of the parameters that this element that a user can choose from.
                List<ParameterValue> paramList = ElementInfoHelper.getValuesFromElement(element, false);
                ElementInfoHelper.updateParamElements(paramList, element);
                PickParameterWindow pickParaWin = new PickParameterWindow(idAndCategory, paramList);
                if(pickParaWin.ShowDialog() == DialogResult.OK)
                    selectedParameterValue = pickParaWin.SelectedParameter;

                if(selectedParameterValue != null) updateUIFromParameter(selectedParameterValue);
            }

            this.FindForm().Show();
        }

        private void updateUIFromParameter(ParameterValue pValue) {
            if(pValue.DataType != ParameterValue.ParamDataTypeEnum.Text) {
                MessageBox.Show(ExceptionResources.String_TextTypeMustBeSelected, "Model Review", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // check the chosen parameter id via its definition
            if(pValue.Definition == ParameterValue.DefinitionEnum.BuiltIn) {
                this.rbBuiltIn.Checked = true;
                this.cbBuiltInParams.SelectedItem = EnumDisplayHelper.Instance.FindItemFromControl(cbBuiltInParams, pValue.InternalName);
            }
            else {
                this.rbOther.Checked = true;
                this.tbOtherParamName.Text = pValue.Name;
            }

            // update location
            switch(pValue.Location) {
                case ParameterValue.ParamLocationEnum.Instance:
                    this.cbParamLocation.SelectedIndex = 0;
                    break;
                case ParameterValue.ParamLocationEnum.Type:
                    this.cbParamLocation.SelectedIndex = 1;
                    break;
            }

            // insert element type if available
            string elementType = pValue.ElementType;
            if(this.lbElements.SelectedItems.Contains(CommonResources.String_All))
                this.lbElements.SelectedItems.Remove(CommonResources.String_All);
            this.lbElements.SelectedItems.Add(elementType);
        }

        private void rbOther_CheckedChanged(object sender, EventArgs e) {
            RadioButton rb = sender as RadioButton;
            this.tbOtherParamName.Enabled = rb.Checked;
            this.cbBuiltInParams.Enabled = !rb.Checked;
        }

        private void cbBuiltInParams_DropDown(object sender, EventArgs e) {
            ControlHelper.AutoSizeDropDownWidth((ComboBox)sender);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElementParamCaseDetails));
            this.label1 = new System.Windows.Forms.Label();
            this.btnElemPick = new System.Windows.Forms.Button();
            this.cbParamLocation = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbDataType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbOtherParamName = new System.Windows.Forms.TextBox();
            this.cbBuiltInParams = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbOther = new System.Windows.Forms.RadioButton();
            this.rbBuiltIn = new System.Windows.Forms.RadioButton();
            this.lbElements = new System.Windows.Forms.ListBox();
            this.rbTitleCase = new System.Windows.Forms.RadioButton();
            this.rbUpperCase = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbLowerCase = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnElemPick
            // 
            resources.ApplyResources(this.btnElemPick, "btnElemPick");
            this.btnElemPick.Name = "btnElemPick";
            this.btnElemPick.UseVisualStyleBackColor = true;
            this.btnElemPick.Click += new System.EventHandler(this.btnElemPick_Click);
            // 
            // cbParamLocation
            // 
            this.cbParamLocation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbParamLocation, "cbParamLocation");
            this.cbParamLocation.FormattingEnabled = true;
            this.cbParamLocation.Name = "cbParamLocation";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cbDataType
            // 
            this.cbDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbDataType, "cbDataType");
            this.cbDataType.FormattingEnabled = true;
            this.cbDataType.Items.AddRange(new object[] {
            resources.GetString("cbDataType.Items"),
            resources.GetString("cbDataType.Items1"),
            resources.GetString("cbDataType.Items2"),
            resources.GetString("cbDataType.Items3")});
            this.cbDataType.Name = "cbDataType";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tbOtherParamName
            // 
            resources.ApplyResources(this.tbOtherParamName, "tbOtherParamName");
            this.tbOtherParamName.Name = "tbOtherParamName";
            // 
            // cbBuiltInParams
            // 
            this.cbBuiltInParams.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBuiltInParams.DropDownWidth = 650;
            resources.ApplyResources(this.cbBuiltInParams, "cbBuiltInParams");
            this.cbBuiltInParams.FormattingEnabled = true;
            this.cbBuiltInParams.Name = "cbBuiltInParams";
            this.cbBuiltInParams.DropDown += new System.EventHandler(this.cbBuiltInParams_DropDown);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnElemPick);
            this.groupBox1.Controls.Add(this.cbParamLocation);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.cbDataType);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.tbOtherParamName);
            this.groupBox1.Controls.Add(this.cbBuiltInParams);
            this.groupBox1.Controls.Add(this.rbOther);
            this.groupBox1.Controls.Add(this.rbBuiltIn);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // rbOther
            // 
            resources.ApplyResources(this.rbOther, "rbOther");
            this.rbOther.Name = "rbOther";
            this.rbOther.UseVisualStyleBackColor = true;
            this.rbOther.CheckedChanged += new System.EventHandler(this.rbOther_CheckedChanged);
            // 
            // rbBuiltIn
            // 
            this.rbBuiltIn.Checked = true;
            resources.ApplyResources(this.rbBuiltIn, "rbBuiltIn");
            this.rbBuiltIn.Name = "rbBuiltIn";
            this.rbBuiltIn.TabStop = true;
            this.rbBuiltIn.UseVisualStyleBackColor = true;
            // 
            // lbElements
            // 
            resources.ApplyResources(this.lbElements, "lbElements");
            this.lbElements.FormattingEnabled = true;
            this.lbElements.Name = "lbElements";
            this.lbElements.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            // 
            // rbTitleCase
            // 
            resources.ApplyResources(this.rbTitleCase, "rbTitleCase");
            this.rbTitleCase.Name = "rbTitleCase";
            this.rbTitleCase.UseVisualStyleBackColor = true;
            // 
            // rbUpperCase
            // 
            resources.ApplyResources(this.rbUpperCase, "rbUpperCase");
            this.rbUpperCase.Name = "rbUpperCase";
            this.rbUpperCase.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rbTitleCase);
            this.groupBox2.Controls.Add(this.rbLowerCase);
            this.groupBox2.Controls.Add(this.rbUpperCase);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // rbLowerCase
            // 
            resources.ApplyResources(this.rbLowerCase, "rbLowerCase");
            this.rbLowerCase.Name = "rbLowerCase";
            this.rbLowerCase.UseVisualStyleBackColor = true;
            // 
            // ElementParamCaseDetails
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lbElements);
            this.Controls.Add(this.groupBox2);
            this.Name = "ElementParamCaseDetails";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
