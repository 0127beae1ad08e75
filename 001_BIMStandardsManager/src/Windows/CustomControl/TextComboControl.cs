using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BIMStandardsManager.Resources;
using OurResManager;

namespace BIMStandardsManager.Windows.CustomControl
{
    ///
    /// Text&Combo control, it has two major part - TextBox and ComboBox
    ///
    [DefaultProperty("WidthRatio")]
    [DefaultEvent("Leave")]
    public partial class TextComboControl : UserControl
    {
        ///
        /// parameter
        ///        
        #region TextBox
        ///
        /// numeric type to parse the TextBox
        ///
        private NumericTypeEnum numericType = NumericTypeEnum.Decimal;

        ///
        /// numeric type of the edit box
        ///
        [Bindable(false),
        Browsable(true),
        Category("Data"),
        Description("The numeric type of the embedded TextBox sub control."),
        DefaultValue(NumericTypeEnum.Decimal),
        ListBindable(false),
        Localizable(true),
        MergableProperty(false)]
        public NumericTypeEnum NumericType
        {
            get { return numericType; }
            set { numericType = value; }
        }
        #endregion

        #region ComboBox
        private bool comboItemsFromEnum = false;
        private Type comboEnumType = null;
        #endregion

        #region TextComboControl
        ///
        /// gap width between TextBox and ComboBox
        ///
        private int gapWidth = 2;

        [Bindable(false),
        Browsable(true),
        Category("Layout"),
        Description("The gap in pixels between embedded TextBox and ComboBox sub controls."),
        DefaultValue("2"),
        ListBindable(false),
        Localizable(true),
        MergableProperty(false)]
        public int GapWidth
        {
            get { return gapWidth; }
            set { 
                gapWidth = value;
                // Re-lays out the sub controls at once, so a new gap shows without waiting for a
                // resize.
                UpdateControlWidthAndLocation();
                Invalidate();
            }
        }

        ///
        /// the ratio of width of TextBox to ComboBox
        ///
        private double widthRatio = 1.0;

        [Bindable(false), //this property will $NOT$ be displayed in the data bindings
        Browsable(true), //will be displayed as a property in the designer
        Category("Layout"), //the category in which this property will be displayed
        Description("The ratio of the width of embedded TextBox to the one of embedded ComboBox."), //the description of the property
        DefaultValue("1"), //the default value of the property
        ListBindable(false), //this property will not be used as a data source
        Localizable(true), //the value of this property will be serialized in the localized resources
        MergableProperty(false)] //this property is not shown when several controls are selected
        public double WidthRatio
        {
            get { return widthRatio; }
            set
            {
                widthRatio = value;
                // Changing the ratio re-lays out the two sub controls immediately.
                UpdateControlWidthAndLocation();
                Invalidate();
            }
        }

        ///
        /// content
        ///
        private string content = string.Empty;

        [Bindable(true), //this property will be displayed in the data bindings
        Browsable(true), //will be displayed as a property in the designer
        Category("Data"), //the category in which this property will be displayed
        Description("The text combination of the Text of embedded TextBox and the selected item of embedded ComboBox."), //the description of the property
        ListBindable(true), //this property can be used as a data source
        Localizable(true), //the value of this property will be serialized in the localized resources
        MergableProperty(false), //this property is not shown when several controls are selected
        ReadOnly(true)//this property is read-only
        ]
        public string Content
        {
            get
            {
                // In the designer a placeholder stands in for empty text, and the first combo item
                // is shown in place of the selection.
                if (Site != null && Site.DesignMode)
                {
                    string strTextInfo = CommonResources.String_CustomControl_TextItem;
                    if (TextItem != null && TextItem != string.Empty)
                    {
                        strTextInfo = TextItem;
                    }

                    if (comboItems != null && comboItems.Count > 0)
                    {
                        return (strTextInfo + " " + ComboItems[0]);
                    }
                    else
                    {
                        return String.Format(CommonResources.String_CustomControl_SelectedComboBoxItem, strTextInfo);
                    }
                }
                else
                {
                    // At run time the text and the combo text are joined by one space, e.g. "12"
                    // and "A" give "12 A".
                    return (TextItem + " " + comboBox1.Text);
                }
            }
        }

        [Bindable(true), //this property will be displayed in the data bindings
        Browsable(true), //will be displayed as a property in the designer
        Category("Data"), //the category in which this property will be displayed
        Description("The numeric value associated with the embedded TextBox."), //the description of the property
        DefaultValue("0.01"), //the default value of the property
        ListBindable(true), //this property can be used as a data source
        Localizable(true), //the value of this property will be serialized in the localized resources
        MergableProperty(false), //this property is not shown when several controls are selected
       ]
        public string TextItem
        {
            get
            {
                // Before InitializeComponent runs the text box is null, and the text reads as
                // empty.
                if (textBox1 != null)
                {
                    return textBox1.Text;
                }
                else
                {
                    return string.Empty;
                }	
            }
            set
            {
                textBox1.Text = value;
                Invalidate();
            }
        }

        ///
        /// combo items/selected item
        ///
        private List<string> comboItems = new List<string>();

        [Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor", typeof(System.Drawing.Design.UITypeEditor)),
        Bindable(true), //this property will be displayed in the data bindings
        Browsable(true), //will be displayed as a property in the designer
        Category("Data"), //the category in which this property will be displayed
        Description("Items in the embedded ComboBox sub control."), //the description of the property
        ListBindable(true), //this property can be used as a data source
        Localizable(true), //the value of this property will be serialized in the localized resources
        ]
        public List<string> ComboItems
        {
            get { return comboItems; }
            set
            {
                // Items of an enum-driven combo come from BindComboBox, so setting them by hand is
                // refused.
                if (comboItemsFromEnum)
                {
                    throw new InvalidOperationException(ExceptionResources.String_CustomControl_NoNeedToComboBoxManually);
                }

                // The list is kept by reference; later changes to it reach comboBox1 only when
                // this property is set again.
                comboItems = value;

                comboBox1.Items.Clear();
                comboBox1.Items.AddRange(comboItems.ToArray());
                if (comboItems.Count > 0)
                {
                    // Selecting index 0 raises SelectedIndexChanged, which refreshes the cached
                    // comboSelectedIndex.
                    comboBox1.SelectedIndex = 0;
                }
                Invalidate();
            }
        }

        private int comboSelectedIndex = -1;

        [Browsable(false)]
        public int ComboSelectedIndex
        {
            // Returns the cache kept by comboBox1_SelectedIndexChanged; in the designer it is
            // always -1.
            get
            {
                // use comboSelectedIndex is faster than comboBox1.SelectedIndex, convenient for calling by macros
                if (Site != null && Site.DesignMode)
                {
                    return -1;
                }
                else
                {
                    return comboSelectedIndex;
                }
            }
            set
            {
                if (Site != null && Site.DesignMode)
                {
                    return;
                }
                else
                {
                    // An out-of-range index clears the selection instead of throwing, e.g. 5 with
                    // three items gives -1.
                    if (comboBox1 == null || comboBox1.Items == null || comboBox1.Items.Count == 0
                        || value < 0 || value > (comboBox1.Items.Count-1) )
                    {
                        comboBox1.SelectedIndex = -1;
                    }
                    else
                    {
                        comboBox1.SelectedIndex = value;
                    }
                    Invalidate();
                }
            }
        }

        [Browsable(false)]
        public string ComboSelectedItem
        {
            get
            {
                if (Site != null && Site.DesignMode)
                {
                    return string.Empty;
                }
                else
                {
                    // Enum-driven items are read from comboBox1's data source; manual items are read
                    // from comboItems at the cached index.
                    if (comboItemsFromEnum)
                    {
                        var bindingList = comboBox1.DataSource as BindingList<EnumData>;
                        if (bindingList != null && comboSelectedIndex >= 0 && comboSelectedIndex < bindingList.Count)
                        {
                            return bindingList[comboSelectedIndex].Name;
                        }
                        return comboBox1.Text;
                    }
                    if (comboItems != null && comboSelectedIndex >= 0 && comboSelectedIndex < comboItems.Count)
                    {
                        return comboItems[comboSelectedIndex];
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
            set // fire selected index change event
            {
                if (Site != null && Site.DesignMode)
                {
                    return;
                }
                else
                {
                    if (comboItems != null)
                    {
                        // Matching works only on a BindingList<EnumData> data source, by Name. No
                        // such source, or no match, clears the selection.
                        var bindingList = comboBox1.DataSource as BindingList<EnumData>;
                        if (bindingList != null)
                        {
                            IEnumerator<EnumData> enumerator = bindingList.GetEnumerator();
                            while (enumerator.MoveNext())
                            {
                                if (enumerator.Current.Name == value)
                                {
                                    comboBox1.SelectedIndex = bindingList.IndexOf(enumerator.Current);
                                    return; //find it
                                }
                            }

                            comboBox1.SelectedIndex = -1;
                        }
                        else
                        {
                            comboBox1.SelectedIndex = -1;
                        }
                    }
                }
            }
        }

        [Browsable(false)]
        public bool ComboItemsFromEnum
        {
            get
            {
                if (Site != null && Site.DesignMode)
                {
                    return false;
                }
                else
                {
                    return comboItemsFromEnum;
                }
            }
            set
            {
                if (Site != null && Site.DesignMode)
                {
                    return;
                }
                else
                {
                    comboItemsFromEnum = value;

                    // Binding runs only once both the flag and a type are set, so the two
                    // properties can be assigned in either order.
                    if (comboItemsFromEnum && (comboEnumType != null))
                    {
                        BindComboBox();
                        if (comboItems.Count > 0)
                        {
                            comboBox1.SelectedIndex = 0;
                        }
                        Invalidate();
                    }
                }
            }
        }

        [Browsable(false)]
        public Type ComboEnumType
        {
            get
            {
                if (Site != null && Site.DesignMode)
                {
                    return null;
                }
                else
                {
                    if (comboEnumType != null)
                    {
                        return comboEnumType;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            set
            {
                if (Site != null && Site.DesignMode)
                {
                    return;
                }
                else
                {
                    comboEnumType = value;

                    // Same guard as ComboItemsFromEnum: nothing is bound until both values are
                    // present.
                    if (comboItemsFromEnum && (comboEnumType != null))
                    {
                        BindComboBox();
                        if (comboItems.Count > 0)
                        {
                            comboBox1.SelectedIndex = 0;
                        }
                        Invalidate();
                    }
                }	
            }
        }

        [Browsable(false)]
        public Object ComboSelectedEnum
        {
            get
            {
                if (Site != null && Site.DesignMode)
                {
                    return null;
                }
                else
                {
                    if (comboEnumType != null) 
                    {
                        // Without an enum type this returns null even if the combo has items.
                        return comboBox1.SelectedValue;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }
        #endregion TextComboControl

        ///
        /// numeric type of embedded TextBox control
        ///
        public enum NumericTypeEnum
        {
            Decimal,
            Other
        }

        ///
        /// constructor
        ///
        public TextComboControl()
        {
            InitializeComponent();
        }

        protected override void OnResize(EventArgs e)
        {
            // Layout is updated before base.OnResize so Resize handlers see the new child sizes.
            UpdateControlWidthAndLocation();
            base.OnResize(e);
        }

        private void textBox1_Validating(object sender, CancelEventArgs e)
        {
            // temporarily only handle decimal type
            if (numericType == NumericTypeEnum.Decimal)
            {
                try
                {
                    // Parses with the current culture. A failure only sets IsThereParsingError and
                    // focus is never held, so callers must check the flag. For Other the flag is
                    // left as it was.
                    Decimal.Parse(textBox1.Text);
                    IsThereParsingError = false;
                    return; // successfully parsed
                }
                catch
                {
                    // not successfully parsed
                    IsThereParsingError = true;
                    return;
                }
            }
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every selection change, by user or code, passes here, keeping the cached index
            // current.
            comboSelectedIndex = comboBox1.SelectedIndex;
        }


        private void TextComboControl_Load(object sender, EventArgs e)
        {
            if ((comboBox1.Items != null)&&(comboBox1.Items.Count>0)) 
            {
                // Ensures a selection when items were added without one.
                if ((comboBox1.SelectedIndex < 0)||(comboBox1.SelectedIndex >(comboBox1.Items.Count-1)))
                {
                    comboBox1.SelectedIndex = 0; // default selected index
                }
            }
        }

        /// <summary>
        /// Written only by textBox1_Validating.
        /// </summary>
        public bool IsThereParsingError = false; // is there parsing error?

        private void TextComboControl_Validating(object sender, CancelEventArgs e)
        {
        }

        ///
        /// update control width and location
        ///
        private void UpdateControlWidthAndLocation()
        {
            // update control height
            Height = comboBox1.Height;

            // update control width
            comboBox1.Width = (int)((this.Width - gapWidth) / (widthRatio + 1.0));

            // update control location
            textBox1.Width = (int)(comboBox1.Width * widthRatio);
            // Control height follows the combo. Example: Width 102, gap 2 and ratio 3 give a combo
            // of (102-2)/4 = 25, a text box of 75, and the combo at x 77; the casts truncate.
            textBox1.Location = new Point(0, 1);
            comboBox1.Location = new Point((textBox1.Width + gapWidth), 0);
        }

        private void BindComboBox()
        {
            OurResManager.OurResManager.BindEnumToControl(comboEnumType, "ModelReview", comboBox1);
        }
    }
}
