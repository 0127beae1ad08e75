/*
 * Loads an ElementParameterRequirements check into form controls, lets the user edit it, and
 * writes the edits back into the same check object. InitializeUI copies the filter subtypes,
 * parameter choice, data type, value operator and existence option into the controls, then calls
 * updateControls, which shows only the value group box for the chosen data type. ValidateDetails
 * rejects a selection that combines the first list entry with others, and PublishDetails rebuilds
 * the check's fields and operator from the controls. The pick button hides the form and raises a
 * selection event; its callback fills the controls from the picked parameter and shows the form
 * again. _check and _userUnitIndex are shared by all of these, and each rebuild of the unit box
 * reads _userUnitIndex before _check.IsMetric.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;

using Autodesk.Revit.UI;
using BIMStandardsManager.Checks;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using static BIMStandardsManager.Helpers.UnitHelper;

using TextBox = System.Windows.Forms.TextBox;
using ComboBox = System.Windows.Forms.ComboBox;
using ParameterValue = BIMStandardsManager.Helpers.ParameterValue;



namespace BIMStandardsManager.Windows.CheckDetailControls
{
    public partial class ElementParamReqDetails : UserControl, ICheckDetails
    {
        /// <summary>
        /// Null until InitializeUI casts the incoming check. PublishDetails and the number and
        /// integer radio handlers then write straight into this object, so their changes land on
        /// the caller's check.
        /// </summary>
        private ElementParameterRequirements _check;

        /// <summary>
        /// Unit index last chosen by the user in cbUnit, or -1 when none was chosen.
        /// </summary>
        private int _userUnitIndex = -1;

        /// <summary>
        /// Each SelectedIndex assignment below raises that combo box's change handler while _check
        /// is still null. The null guards in updateControls and autoUpdateDataType are what let
        /// those handlers run at this point.
        /// </summary>
        public ElementParamReqDetails()
        {
            InitializeComponent();

            // Only a change made while the box has the focus is the user's; Mono raises
            // SelectionChangeCommitted for a mouse choice alone, not for the arrow keys.
            cbUnit.SelectedIndexChanged += (s, e) => { if (cbUnit.Focused) _userUnitIndex = cbUnit.SelectedIndex; };

            // Raises onUIChange, so updateControls runs once before any check is loaded.
            cbDataType.SelectedIndex = 0;

            cbParamLocation.SelectedIndex = 0;

            // Populates the cbBuiltInParams dropdownlist
            EnumDisplayHelper.Instance.BindEnumToControl(typeof(BuiltInParameter), cbBuiltInParams);

            // Raises onBIPChange. rbBuiltIn starts checked in the designer, so autoUpdateDataType
            // already queries the session's current Revit document here.
            cbBuiltInParams.SelectedIndex = 0;

        }

        

        #region helpers
        /// <summary>
        /// Rebuilds the value area from scratch. All four value groups are hidden and taken out of
        /// the table, then at most one is added back, picked by cbDataType's index. The unit box
        /// stays hidden unless the number group is shown for a Length or Area parameter.
        /// </summary>
        private void updateControls()
        {
            //Enables each control only when its radio button is checked
            cbBuiltInParams.Enabled = rbBuiltIn.Checked;
            tbOtherParamName.Enabled = rbOther.Checked;

            // autoUpdateDataType may change cbDataType.SelectedIndex, which raises onUIChange and
            // runs this method again from the start. This outer call then continues with the index
            // that results.
            autoUpdateDataType();

            // turn off all group box
            disableValueGroup(grpTextValue);
            disableValueGroup(grpNumberValue);
            disableValueGroup(grpIntegerValue);
            disableValueGroup(grpElement);
            cbUnit.Visible = false;

            // A parameter that must not exist has no value to test, so all four groups stay out of
            // the layout.
            if (rbMustNotExist.Checked != true)
            {
                // Index order 0 text, 1 integer, 2 number, 3 element matches the designer's four
                // items and the switches in InitializeUI, PublishDetails and
                // updateUIFromParameter.
                switch (cbDataType.SelectedIndex)
                {
                    case 0:
                        //Enables the StringMatch panel if the first index is selected and mustNotExist is not checked
                        enableValueGroup(grpTextValue);
                        break;
                    case 1:
                        enableValueGroup(grpIntegerValue);
                        break;
                    case 2:
                        enableValueGroup(grpNumberValue);

                        if (_check != null)
                        {
                            // Example: with _userUnitIndex -1, the stored _check.IsMetric is used.
                            // After the user picks index 1, isMetric is false. After the user
                            // picks index 0, it is true.
                            bool isMetric = _userUnitIndex >= 0 ? _userUnitIndex == 0 : _check.IsMetric;
                            if (_check.ParamType == ParameterType.Length)
                            {
                                cbUnit.Visible = true;
                                // The box is set up again on every pass through this method.
                                // isMetric carries the user's last unit choice, or the stored one,
                                // into each new setup.
                                UnitAndComboBoxConnector.InitializeUnitComboBox(cbUnit, UnitType.UT_Length, isMetric);
                            }
                            else if (_check.ParamType == ParameterType.Area)
                            {
                                cbUnit.Visible = true;
                                UnitAndComboBoxConnector.InitializeUnitComboBox(cbUnit, UnitType.UT_Area, isMetric);
                            }
                        }




                        break;
                    case 3:
                        enableValueGroup(grpElement);
                        break;
                    default:
                        // Reached for any index outside 0 to 3.
                        throw new Exception(string.Format(ExceptionResources.String_UnidentifiedDataType,
                            cbDataType.SelectedItem.ToString()));
                }
            }
        }

        // Disable group box and remove it from Layout
        private void disableValueGroup(GroupBox gb)
        {
            // Removing the box from the table, as well as hiding it, frees cell (1,2) so that only
            // the box added by enableValueGroup takes it.
            gb.Enabled = gb.Visible = false;
            this.tableLayoutPanel1.Controls.Remove(gb);
        }

        // Enbale group box and add it to Layout
        private void enableValueGroup(GroupBox gb)
        {
            // Each group goes into column 1, row 2, the cell the designer gives grpTextValue. The
            // other three groups start as children of the control itself, and adding them to the
            // table's collection moves them there. Anchoring on all four sides with AutoSize off
            // makes the group fill the cell.
            gb.Visible = gb.Enabled = true;
            gb.Anchor = AnchorStyles.Bottom | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Left;
            gb.AutoSize = false;
            this.tableLayoutPanel1.Controls.Add(gb, 1, 2);
        }

        #endregion

        #region implements of ICheckDetails

        void ICheckDetails.InitializeUI(Check check)
        {
            // Throws if the check is not an ElementParameterRequirements. Every later step relies
            // on _check being set.
            this._check = check as ElementParameterRequirements;
            if (_check == null)
            {
                throw new Exception(ExceptionResources.String_WrongCheckType);
            }
            // Clears any unit choice made for a previously shown check, so the stored IsMetric
            // flag decides the unit box again.
            _userUnitIndex = -1;

            // The list box is refilled from this filter on every load. The entries the filter
            // marks as selected are then re-selected by name.
            RevitElementFilter elemfilter = _check.Filter as RevitElementFilter;

            //lists all items in elementfilter.GetavialableSubtypes into listbox
            lbElements.Items.Clear();

            //Adds items into listbox under elements
            lbElements.Items.AddRange(elemfilter.GetAvailableSubTypes());



            // Names not present in the list give index -1 and are skipped. With no stored
            // selection, the first entry is selected, which is the entry ValidateDetails will not
            // allow in combination with others.
            if (elemfilter.GetSelectedSubTypes() != null)
            {
                foreach (string s in elemfilter.GetSelectedSubTypes())
                {
                    int index = lbElements.Items.IndexOf(s); //sees what elements already processed and clicks if it does not return negative int
                    if (index >= 0)
                        lbElements.SetSelected(index, true);
                }
            }
            else
            {
                lbElements.SelectedIndex = 0;
            }

            // Checking a radio raises onUIChange when its state changes. Setting SelectedValue
            // raises onBIPChange, which sets _check.ParamType and may set and lock cbDataType.
            if (_check.Option == ElementParameterRequirements.ElementParameterOption.BuiltIn)
            {
                rbBuiltIn.Checked = true;
                cbBuiltInParams.SelectedValue = _check.ChosenParam;
            }
            else
            {
                rbOther.Checked = true;
                tbOtherParamName.Text = _check.SharedParamName;
            }

            // Instance maps to 0 and type maps to 1, the same mapping PublishDetails uses.
            if (_check.ElementParameterType == ElementParameterRequirements.ElementParamType.InstanceParameter)
            {
                cbParamLocation.SelectedIndex = 0;
            }
            else
            {
                cbParamLocation.SelectedIndex = 1;
            }

            // Both name boxes are cleared so values from a previously loaded check do not remain.
            // Only the box for the current type is refilled below.
            tbElementNames.Text = string.Empty; //empty
            tbStringMatch.Text = string.Empty;
            cbRegex.Checked = _check.UseRegex;
            cbCaseSensitive.Checked = _check.CaseSensitive;

            switch (_check.TypeOption)
            {
                case ElementParameterRequirements.ElementTypeOption.String:
                    this.rbMustMatch.Checked = (_check.ValueRequirement == ElementParameterRequirements.Requirement.MustBe);
                    this.rbTextMustNot.Checked = (_check.ValueRequirement == ElementParameterRequirements.Requirement.MustNotBe);
                    cbDataType.SelectedIndex = 0;
                    // && binds tighter than ||, so this reads UseRegex || (Operator is
                    // StringRELC). When UseRegex is set but the operator is a StringLC, the
                    // as-cast below yields null and the box stays empty.
                    if (this._check.UseRegex || this._check.Operator != null && this._check.Operator is StringRELC)
                    {
                        StringRELC opRelc = this._check.Operator as StringRELC;

                        if (opRelc != null)
                        {
                            // One required value per line. getValues reads them back line by line
                            // in PublishDetails.
                            tbStringMatch.Lines = opRelc.RequiredValues;
                        }
                    }
                    else
                    {
                        StringLC opLc = this._check.Operator as StringLC;
                        if (opLc != null)
                        {
                            tbStringMatch.Lines = opLc.RequiredValues;
                        }
                    }
                    break;
                case ElementParameterRequirements.ElementTypeOption.Integer:
                    this.rbIntegerMust.Checked = (_check.ValueRequirement == ElementParameterRequirements.Requirement.MustBe);
                    this.rbIntegerMustNot.Checked = (_check.ValueRequirement == ElementParameterRequirements.Requirement.MustNotBe);
                    // The requirement radios are set before the index change. These radios raise
                    // onIntegerRequirementChanged, which writes straight back to _check.
                    cbDataType.SelectedIndex = 1;
                    IntegerRangeList opIRL = this._check.Operator as IntegerRangeList;
                    if (opIRL != null)
                    {
                        tbIntegerValue.Text = opIRL.TextValue;
                    }
                    break;
                case ElementParameterRequirements.ElementTypeOption.Double:
                    this.rbNumberMust.Checked = (_check.ValueRequirement == ElementParameterRequirements.Requirement.MustBe);
                    this.rbNumberMustNot.Checked = (_check.ValueRequirement == ElementParameterRequirements.Requirement.MustNotBe);
                    // autoUpdateDataType can override this index later if the chosen built-in
                    // parameter has a fixed storage type.
                    cbDataType.SelectedIndex = 2;
                    RealRangeList opRrl = this._check.Operator as RealRangeList;
                    if (opRrl != null)
                    {
                        tbNumberValues.Text = opRrl.TextValue;
                    }
                    break;
                case ElementParameterRequirements.ElementTypeOption.Element:
                    cbDataType.SelectedIndex = 3;
                    this.rbElementMust.Checked = (_check.ValueRequirement == ElementParameterRequirements.Requirement.MustBe);
                    this.rbElementMustNot.Checked = (_check.ValueRequirement == ElementParameterRequirements.Requirement.MustNotBe);
                    // Raises onCheckElementChanged when the state changes, which enables or
                    // disables the name inputs to match.
                    this.cbCheckElementName.Checked = _check.CheckElementName;
                    this.cbElementCase.Checked = _check.CaseSensitive;
                    this.cbElementUseReg.Checked = _check.UseRegex;

                    // Here UseRegex alone decides which operator type is read. The operator type
                    // is not consulted as it is in the String case.
                    if (this._check.UseRegex)
                    {
                        StringRELC opRelc = this._check.Operator as StringRELC;
                        if (opRelc != null)
                        {
                            tbElementNames.Lines = opRelc.RequiredValues;
                        }
                    }
                    else
                    {
                        StringLC opLc = this._check.Operator as StringLC;
                        if (opLc != null)
                        {
                            tbElementNames.Lines = opLc.RequiredValues;
                        }
                    }

                    break;
                default:
                    throw new Exception(ExceptionResources.String_DataTypeNotRecognized);
            }

            // Set after the type section. A change to any existence radio raises onUIChange.
            switch (_check.ExistenceOption)
            {
                case ElementParameterRequirements.ParamExistenceOption.MustExist:
                    rbMustExist.Checked = true;
                    break;
                case ElementParameterRequirements.ParamExistenceOption.MayExist:
                    rbMayExist.Checked = true;
                    break;
                case ElementParameterRequirements.ParamExistenceOption.MustNotExist:
                    rbMustNotExist.Checked = true;
                    break;
                default:
                    throw new Exception(ExceptionResources.String_ExistenceOptionNotRecognized);
            }

            // Runs regardless of which change events fired above, because assignments that leave a
            // control unchanged raise nothing.
            updateControls();
        }

        bool ICheckDetails.ValidateDetails()
        {
            // Example: selecting entries 0 and 3 gives Count 2, so the message is shown, focus
            // moves to the list and false is returned. Selecting only entry 0, or nothing at all,
            // passes.
            if (lbElements.SelectedIndices.Contains(0) && lbElements.SelectedIndices.Count != 1)
            {
                MessageBox.Show(ExceptionResources.String_AllAndOtherTypeCannotBeChosenAtTheSameTime);

                lbElements.Focus();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires InitializeUI to have set _check first. Writes, in order, the filter subtypes,
        /// the parameter choice, the data type with a new operator, the location and the existence
        /// option.
        /// </summary>
        void ICheckDetails.PublishDetails()
        {

            //Type
            RevitElementFilter revit_em = _check.Filter as RevitElementFilter;

            // The selected items' strings become the filter's subtypes in list order. An empty
            // selection gives an empty array.
            ListBox.SelectedObjectCollection sObj = lbElements.SelectedItems;
            List<string> result = new List<string>();

            foreach (object o in sObj)
            {
                result.Add(o.ToString());
            }
            revit_em.SetSubTypes(result.ToArray());

            //Builtin or Shared
            if (rbBuiltIn.Checked)
            {
                _check.ChosenParam = (BuiltInParameter)cbBuiltInParams.SelectedValue;
                _check.Option = ElementParameterRequirements.ElementParameterOption.BuiltIn;

            }
            else
            {
                // The field for the option not chosen is left as it was: ChosenParam here,
                // SharedParamName in the built-in branch.
                _check.Option = ElementParameterRequirements.ElementParameterOption.Shared;
                _check.SharedParamName = tbOtherParamName.Text;
            }

            switch (cbDataType.SelectedIndex)
            {
                case 0:
                    this._check.TypeOption = ElementParameterRequirements.ElementTypeOption.String;
                    // If neither radio is checked, ValueRequirement keeps its previous value.
                    if (rbMustMatch.Checked)
                    {
                        _check.ValueRequirement = ElementParameterRequirements.Requirement.MustBe;
                    }
                    if (rbTextMustNot.Checked)
                    {
                        _check.ValueRequirement = ElementParameterRequirements.Requirement.MustNotBe;
                    }
                    this._check.CaseSensitive = cbCaseSensitive.Checked;
                    this._check.UseRegex = cbRegex.Checked;
                    // Both operator types take the text box's lines as required values, together
                    // with the case flag just stored.
                    if (this._check.UseRegex)
                    {
                        StringRELC opRelc = new StringRELC(getValues(tbStringMatch), _check.CaseSensitive);
                        this._check.Operator = opRelc;
                    }
                    else
                    {
                        StringLC opLc = new StringLC(getValues(tbStringMatch), _check.CaseSensitive);
                        this._check.Operator = opLc;
                    }
                    break;
                case 2:
                    // ValueRequirement is not set here. onNumberRequirementChanged keeps it in
                    // step whenever the number radios change, and the Integer case relies on
                    // onIntegerRequirementChanged the same way.
                    this._check.TypeOption = ElementParameterRequirements.ElementTypeOption.Double;
                    // here is the logic for selecting units.
                    double multiplier = 1.0;
                    // The multiplier stays 1.0 when the unit box is hidden or index 1 is chosen.
                    // For metric it is the number of feet in one metre (about 3.2808) for Length,
                    // or of square feet in one square metre (about 10.764) for Area. It is passed
                    // with the entered text to RealRangeList.
                    if (cbUnit.Visible == true)
                    {
                        // IsMetric is stored only while the unit box is shown. Otherwise the
                        // earlier value is kept.
                        this._check.IsMetric = cbUnit.SelectedIndex == 0 ? true : false; //selected index of 0 is metric
                        if (_check.IsMetric)
                        {
                            // meters
                            if (_check.ParamType == ParameterType.Length)
                            {
                                multiplier = Converter.ConvertToFeetFromMeters(1.0);

                            }
                            else if (_check.ParamType == ParameterType.Area)
                            {
                                multiplier = Converter.ConvertToSqFeetFromSqMeters(1.0);
                            }
                        }
                    }

                    RealRangeList opRrl = new RealRangeList(tbNumberValues.Text, false, multiplier);
                    this._check.Operator = opRrl;
                    break;
                case 3:
                    this._check.TypeOption = ElementParameterRequirements.ElementTypeOption.Element;

                    this._check.CaseSensitive = cbElementCase.Checked;
                    this._check.UseRegex = cbElementUseReg.Checked;
                    this._check.CheckElementName = cbCheckElementName.Checked;
                    if (rbElementMust.Checked)
                    {
                        _check.ValueRequirement = ElementParameterRequirements.Requirement.MustBe;
                    }
                    if (rbElementMustNot.Checked)
                    {
                        _check.ValueRequirement = ElementParameterRequirements.Requirement.MustNotBe;
                    }

                    // With name checking off, the existing Operator is kept and the name list is
                    // not stored.
                    if (_check.CheckElementName)
                    {
                        if (this._check.UseRegex)
                        {
                            StringRELC opRelc = new StringRELC(getValues(tbElementNames), _check.CaseSensitive);
                            this._check.Operator = opRelc;
                        }
                        else
                        {
                            StringLC opLc = new StringLC(getValues(tbElementNames), _check.CaseSensitive);
                            this._check.Operator = opLc;
                        }
                    }

                    break;
                case 1:
                    this._check.TypeOption = ElementParameterRequirements.ElementTypeOption.Integer;
                    IntegerRangeList opIrl = new IntegerRangeList(tbIntegerValue.Text);
                    this._check.Operator = opIrl;
                    break;
                default:
                    throw new Exception(ExceptionResources.String_InvalidGuiDataType);
            }

            switch (cbParamLocation.SelectedIndex)
            {
                case 0:
                    this._check.ElementParameterType = ElementParameterRequirements.ElementParamType.InstanceParameter;
                    break;
                case 1:
                    this._check.ElementParameterType = ElementParameterRequirements.ElementParamType.TypeParameter;
                    break;
                default:
                    throw new Exception(ExceptionResources.String_ParameterLocationNotFound);
            }

            // Might exist, Must exist, or Must not exist
            if (rbMustExist.Checked)
            {
                _check.ExistenceOption = ElementParameterRequirements.ParamExistenceOption.MustExist;
            }
            else if (rbMayExist.Checked)
            {
                _check.ExistenceOption = ElementParameterRequirements.ParamExistenceOption.MayExist;
            }
            else if (rbMustNotExist.Checked)
            {
                _check.ExistenceOption = ElementParameterRequirements.ParamExistenceOption.MustNotExist;
            }
        }

        #endregion

        #region helpers
        /// <summary>
        /// Lines are copied as they are, with no trimming. Text ending in a line break therefore
        /// yields a final empty string.
        /// </summary>
        private List<string> getValues(TextBox tb)
        {
            List<string> resultString = new List<string>();

            resultString.AddRange(tb.Lines);

            return resultString;
        }
        #endregion

        #region UI event handlers

        /// <summary>
        /// Shared by cbDataType and the rbBuiltIn and existence radios. Any of these can change
        /// which value group should be shown.
        /// </summary>
        private void onUIChange(object sender, EventArgs e)
        {
            this.updateControls();
        }

        /// <summary>
        /// Wired to both number radios. When the choice flips, both raise CheckedChanged, and the
        /// checks on each radio decide the final value. This runs during InitializeUI and
        /// updateUIFromParameter too, whenever they change these radios.
        /// </summary>
        private void onNumberRequirementChanged(object sender, EventArgs e)
        {
            if (rbNumberMust.Checked)
            {
                _check.ValueRequirement = ElementParameterRequirements.Requirement.MustBe;
            }
            if (rbNumberMustNot.Checked)
            {
                _check.ValueRequirement = ElementParameterRequirements.Requirement.MustNotBe;
            }
        }

        private void onIntegerRequirementChanged(object sender, EventArgs e)
        {
            if (rbIntegerMust.Checked)
            {
                _check.ValueRequirement = ElementParameterRequirements.Requirement.MustBe;
            }
            if (rbIntegerMustNot.Checked)
            {
                _check.ValueRequirement = ElementParameterRequirements.Requirement.MustNotBe;
            }
        }

        /// <summary>
        /// Only changes the label text. The regex flag itself is read from cbRegex in
        /// PublishDetails.
        /// </summary>
        private void onRegexChanged(object sender, EventArgs e)
        {
            if (cbRegex.Checked)
            {
                this.labelTextOrRegex.Text = CheckResources.String_SpecifyOneOrMoreRegex;
            }
            else
            {
                this.labelTextOrRegex.Text = CheckResources.String_SpecifyOneOrMoreValues;
            }
        }

        /// <summary>
        /// The case, regex and name inputs are usable only while element names are being checked.
        /// </summary>
        private void onCheckElementChanged(object sender, EventArgs e)
        {
            this.cbElementCase.Enabled = cbCheckElementName.Checked;
            this.cbElementUseReg.Enabled = cbCheckElementName.Checked;

            this.labelElementNames.Enabled = cbCheckElementName.Checked;
            this.tbElementNames.Enabled = cbCheckElementName.Checked;
        }

        /// <summary>
        /// updateControls also calls autoUpdateDataType, so the data type is re-derived before and
        /// during the rebuild.
        /// </summary>
        private void onBIPChange(object sender, EventArgs e)
        {
            autoUpdateDataType();

            updateControls();
        }
        #endregion

        #region helpers

        /// <summary>
        /// For a built-in parameter, reads its storage type from the current Revit document, maps
        /// String, Integer, Double and ElementId to indexes 0 to 3, and locks cbDataType. Any other
        /// storage type, and any shared parameter, leaves the box free for the user.
        /// </summary>
        private void autoUpdateDataType()
        {
            if (rbBuiltIn.Checked == true)
            {
                

                
                    // With no item selected there is nothing to derive, and the enabled state is
                    // left as it was.
                    if (this.cbBuiltInParams.SelectedItem == null)
                        return;

                    BuiltInParameter bip = (BuiltInParameter)cbBuiltInParams.SelectedValue;
                    StorageType dataType = SessionManager.GetInstance().CurrentModel.GetRevitDoc().get_TypeOfStorage(bip);

                    // ParamType set here is what updateControls tests when deciding whether to
                    // show the unit box for Length or Area.
                    if (_check != null)
                        _check.ParamType = ParameterHelper.FindParameterTypeFromBuiltinParameter(bip);

                    switch (dataType)
                    {
                        case StorageType.String:
                            cbDataType.SelectedIndex = 0;
                            cbDataType.Enabled = false;
                            break;
                        case StorageType.Integer:
                            cbDataType.SelectedIndex = 1;
                            cbDataType.Enabled = false;
                            break;
                        case StorageType.Double:
                            cbDataType.SelectedIndex = 2;
                            cbDataType.Enabled = false;
                            break;
                        case StorageType.ElementId:
                            cbDataType.SelectedIndex = 3;
                            cbDataType.Enabled = false;
                            break;
                        default:
                            cbDataType.Enabled = true;
                            break;
                    }
                
            }
            else
            {
                this.cbDataType.Enabled = true;
            }
        }




        #endregion

        #region select element
        /// <summary>
        /// Hides the form, clears the Revit selection, sets the prompt and raises the external
        /// selection event. The rest happens in SelectionHelper_AfterPickEVENT when the helper
        /// fires My_EVENT, and that handler shows the form again.
        /// </summary>
        private void btnElemPick_Click(object sender, EventArgs e)
        {
            this.FindForm().Hide();

            // set prompt
            String pickPrompt = CommonResources.String_PickAnElementToRetrieveItsTypeAndParameters;

            // get session
            SessionManager sm = SessionManager.GetInstance();

           
            Document revitDoc = SessionManager.GetInstance().CurrentModel.GetRevitDoc();
            

            UIDocument uiDoc = new UIDocument(revitDoc);
            uiDoc.Selection.SetElementIds(new List<ElementId>());


            sm.SelectionHelper.IsExecuted = false;

            sm.SelectionHelper.PickPromptText = pickPrompt;
            // Each click adds one subscription, and each callback removes one.
            sm.SelectionHelper.My_EVENT += new APISelectionHelper.MyDelegate(SelectionHelper_AfterPickEVENT);
            sm.ExternalEventSelection.Raise();

           
         }



        /// <summary>
        /// Unsubscribes first so that a later pick does not call this handler again. A new delegate
        /// for the same target and method compares equal, so the removal finds the earlier
        /// subscription.
        /// </summary>
        private void SelectionHelper_AfterPickEVENT(APISelectionHelper helper)
        {
            SessionManager sm = SessionManager.GetInstance();
            sm.SelectionHelper.My_EVENT -= new APISelectionHelper.MyDelegate(SelectionHelper_AfterPickEVENT);
          
            // Null leaves the controls untouched. The form is shown again either way.
            ParameterValue pValue = ElementInfoHelper.ShowPickElementInfo();
           
            if (pValue != null)
            {
                //Now we want to update the UI to reflect the new inputs
                updateUIFromParameter(pValue);
            }

            this.FindForm().Show();
        }

        /// <summary>
        /// Mirrors InitializeUI but takes its values from the picked parameter. Each assignment may
        /// raise the change handlers, which can re-derive and lock the data type.
        /// </summary>
        private void updateUIFromParameter(ParameterValue pValue)
        {
            // Check builtin or not
            if (pValue.Definition == ParameterValue.DefinitionEnum.BuiltIn)
            {
                rbBuiltIn.Checked = true;
                // Enum.Parse throws ArgumentException if InternalName is not a BuiltInParameter
                // member name.
                cbBuiltInParams.SelectedValue = (BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), pValue.InternalName);
            }
            else
            {
                rbOther.Checked = true;
                tbOtherParamName.Text = pValue.Name;
            }

            // dataType
            
            if(_check != null)
                _check.ParamType = pValue.ParamType;
            switch (pValue.ParamType)
            {
                case ParameterType.Length:
                    cbUnit.Visible = true;
                    // Initialized without the IsMetric flag. updateControls sets the box up again
                    // using the user's unit choice, or _check.IsMetric when none was made.
                    UnitAndComboBoxConnector.InitializeUnitComboBox(cbUnit, UnitType.UT_Length);
                    break;
                case ParameterType.Area:
                    cbUnit.Visible = true;
                    UnitAndComboBoxConnector.InitializeUnitComboBox(cbUnit, UnitType.UT_Area);
                    break;
                default:
                    cbUnit.Visible = false;
                    break;
            }


            // Data types not listed leave cbDataType as it was.
            switch (pValue.DataType)
            {
                case ParameterValue.ParamDataTypeEnum.Text:
                    cbDataType.SelectedIndex = 0;
                    break;

                case ParameterValue.ParamDataTypeEnum.Integer:
                    cbDataType.SelectedIndex = 1;
                    break;

                case ParameterValue.ParamDataTypeEnum.Number:
                    cbDataType.SelectedIndex = 2;
                    break;

                case ParameterValue.ParamDataTypeEnum.Element:
                    cbDataType.SelectedIndex = 3;
                    break;
            }


            switch (pValue.Location)
            {
                case ParameterValue.ParamLocationEnum.Instance:
                    cbParamLocation.SelectedIndex = 0;
                    break;
                case ParameterValue.ParamLocationEnum.Type:
                    cbParamLocation.SelectedIndex = 1;
                    break;
            }


            String pValueText;
            // Switches on the resulting index, which autoUpdateDataType may already have fixed.
            switch (cbDataType.SelectedIndex)
            {
                case 0:
                    tbStringMatch.Text = pValue.TextValue;
                    break;
                case 1:
                    tbIntegerValue.Text = pValue.TextValue;
                    this.rbIntegerMust.Checked = (_check.ValueRequirement == ElementParameterRequirements.Requirement.MustBe);
                    this.rbIntegerMustNot.Checked = (_check.ValueRequirement == ElementParameterRequirements.Requirement.MustNotBe);
                    break;
                case 2:
                    pValueText = pValue.TextValue;
                    // Values come in feet or square feet and are shown in metres when the model
                    // uses metric units. Example: TextValue "10" for a Length gives about 3.048,
                    // and for an Area about 0.929. double.Parse follows the current culture.
                    if (SessionManager.GetInstance().CurrentModel.IsMetricUnits())
                    {
                        if (pValue.ParamType == ParameterType.Length)
                        {
                            pValueText = Converter.ConvertToMetersFromFeet(double.Parse(pValue.TextValue)).ToString();
                        }
                        else if (pValue.ParamType == ParameterType.Area)
                        {
                            pValueText = Converter.ConvertToSqMetersFromSqFeet(double.Parse(pValue.TextValue)).ToString();
                        }
                    }
                    tbNumberValues.Text = pValueText;
                    this.rbNumberMust.Checked = (_check.ValueRequirement == ElementParameterRequirements.Requirement.MustBe);
                    this.rbNumberMustNot.Checked = (_check.ValueRequirement == ElementParameterRequirements.Requirement.MustNotBe);
                    break;
                case 3:
                    tbElementNames.Text = pValue.TextValue;
                    break;
            }

            // element type
            String elementTypeName = pValue.ElementType;
            // The ALL entry is dropped before the picked type is added, so the selection still
            // meets the rule in ValidateDetails.
            if (lbElements.SelectedItems.Contains(FilterResources.ALL))
            {
                lbElements.SelectedItems.Remove(FilterResources.ALL);
            }
            lbElements.SelectedItems.Add(elementTypeName);
        }
        #endregion

        /// <summary>
        /// Widens the open list so long built-in parameter names fit.
        /// </summary>
        private void cbBuiltInParams_DropDown(object sender, EventArgs e)
        {
            ControlHelper.AutoSizeDropDownWidth((ComboBox)sender);
        }
    }
}
