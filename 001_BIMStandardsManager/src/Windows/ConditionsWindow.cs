/*
 * Edits the session's list of conditions, each a Check, in a grid, with name, notes, detail and
 * filter tabs for the selected condition. On Load the window takes the SessionManager singleton.
 * It builds the Add menu from Check subclasses found by reflection and from plugins, then binds
 * the grid to a sortable wrapper of the manager's AllConditions list. Each selection change
 * rebinds the name and notes boxes through one shared BindingSource and replaces the detail and
 * filter tabs with new controls created from the condition's own types. Those controls change the
 * condition only when published: on tab validation, on menu activation and on close. Closing makes
 * every check rebuild its condition expression, then refreshes the owning configurator window and
 * passes it the dirty flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using BIMStandardsManager.Helpers;

namespace BIMStandardsManager.Windows
{
    public partial class ConditionsWindow : Form
    {
        /// <summary>
        /// Assigned only in onFormLoad. Nearly every method reads it, so none of them may run
        /// before Load.
        /// </summary>
        private SessionManager _mgr;
        /// <summary>
        /// Reset at the end of Load. It becomes true the first time the grid raises
        /// DataBindingComplete after that, and on close it is passed to the owner.
        /// </summary>
        private bool _isDirty;

        /// <summary>
        /// Interface of the control currently hosted in the details tab. It is replaced each time
        /// updateDetailsAndFilter runs and stays null until then.
        /// </summary>
        private Windows.CheckDetailControls.ICheckDetails _detail;
        /// <summary>
        /// Filter control interface from an 'as' cast, so it is null when the hosted filter control
        /// does not implement IFilterDetails. In that case filter edits are never published.
        /// </summary>
        private Windows.FilterControls.IFilterDetails _filter;

        /// <summary>
        /// Name and notes bind to the selected condition through this one source; under Mono a
        /// cleared binding keeps writing to the object it was bound to.
        /// </summary>
        private BindingSource _conditionSource = new BindingSource();

        /// <summary>
        /// Column headers come from resources. Turning off AutoGenerateColumns keeps the grid to
        /// the two designer columns, which bind by DataPropertyName to Name and DisplayName.
        /// </summary>
        public ConditionsWindow()
        {
            InitializeComponent();
            this.Icon = BIMStandardsManager.Resources.CommonResources.RVT_MR_launch;
            this.colCondName.HeaderText = BIMStandardsManager.Resources.CommonResources.String_ConditionName;
            this.colCondType.HeaderText = BIMStandardsManager.Resources.CommonResources.String_ConditionType;
            this.dataGridView1.AutoGenerateColumns = false;
        }

        /// <summary>
        /// The current row's bound item as a Check. It is null when there is no current row or the
        /// item is not a Check.
        /// </summary>
        private Check SelectedCondition
        {
            get
            {
                if (SelectedRow != null)
                {
                    return SelectedRow.DataBoundItem as Check;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Follows CurrentRow rather than the rows' Selected flags, which is why
        /// SetRowAsCurrentAndSelected sets both.
        /// </summary>
        private DataGridViewRow SelectedRow
        {
            get { return this.dataGridView1.CurrentRow; }
        }

        private void PopulateGridViewRows()
        {
            this.BindConditionsToGrid();
            this.RefreshUIs();
        }

        /// <summary>
        /// Setting CurrentCell to the row's first cell is what moves CurrentRow. A null row is
        /// ignored, leaving the current row unchanged.
        /// </summary>
        private void SetRowAsCurrentAndSelected(DataGridViewRow row)
        {
            if (row != null)
            {
                row.Selected = true;
                this.dataGridView1.CurrentCell = row.Cells[0];
            }
        }

        /// <summary>
        /// The basic tab is rebound first, then enabling follows whether a row is current. The
        /// detail and filter tabs are rebuilt only when a condition is selected.
        /// </summary>
        private void RefreshUIs()
        {
            this.BindSelectedRowDataToBasicTab();
            this.EnableControls(this.SelectedRow != null);

            this.showHelpOnThisCheckMenuItem(this.SelectedRow != null);
            if (this.SelectedCondition != null)
            {
                this.updateDetailsAndFilter(this.SelectedCondition);
            }
        }

        /// <summary>
        /// Returns false only when the detail control fails validation or throws. Filter details
        /// are published whatever that result. With no current row nothing is published and the
        /// result is true.
        /// </summary>
        private bool UpdateConditionDataFromUI()
        {
            bool isValid = true;

            if (this.SelectedRow != null)
            {
                isValid = updateCheckDetails(this.SelectedCondition);
                updateFilterDetails(this.SelectedCondition);
            }

            return isValid;
        }

        /// <summary>
        /// SelectionChanged is detached while the data source is swapped, so the swap itself does
        /// not run RefreshUIs through this handler.
        /// </summary>
        private void BindConditionsToGrid()
        {
            this.dataGridView1.SelectionChanged -= this.dataGridView1_SelectionChanged;
            BindingSource bs = new BindingSource();
            // A missing list is replaced on the manager itself, so conditions added later land in
            // the manager's list.
            if (_mgr.AllConditions == null)
            {
                _mgr.AllConditions = new List<Check>();
            }

            SortableBindingList<Check> sortableList = new SortableBindingList<Check>(_mgr.AllConditions);
            bs.DataSource = sortableList;
            this.dataGridView1.DataSource = bs;

            this.dataGridView1.SelectionChanged += this.dataGridView1_SelectionChanged;
            // GetLastRow returns -1 when no row is visible. An empty list then selects nothing.
            int lastRowIndex = this.dataGridView1.Rows.GetLastRow(DataGridViewElementStates.Visible);
            SetRowAsCurrentAndSelected(lastRowIndex >= 0 ? this.dataGridView1.Rows[lastRowIndex] : null);
        }

        /// <summary>
        /// Disabling tabConditions also disables its pages. With no selection the grid is disabled
        /// as well, and Remove and Copy are hidden from the menu.
        /// </summary>
        private void EnableControls(bool enableOrNot)
        {
            this.tabConditions.Enabled = enableOrNot;
            this.tabDetails.Enabled = enableOrNot;
            this.tabFilter.Enabled = enableOrNot;
            this.dataGridView1.Enabled = enableOrNot;
            this.removeToolStripMenuItem.Visible = enableOrNot && SelectedRow != null;
            this.copyToolStripMenuItem.Visible = enableOrNot && SelectedRow != null;
        }

        /// <summary>
        /// All bindings go through the single _conditionSource, which is repointed at the new row's
        /// item.
        /// </summary>
        private void BindSelectedRowDataToBasicTab()
        {
            if (this.SelectedRow != null)
            {
                // Bindings are cleared before adding, because WinForms throws when a second
                // binding is added for the same Text property.
                this.tbName.DataBindings.Clear();
                _conditionSource.DataSource = this.SelectedRow.DataBoundItem;
                // The data member names come from resource strings and must match property names
                // on the bound condition.
                this.tbName.DataBindings.Add("Text", _conditionSource, BIMStandardsManager.Resources.CommonResources.String_Name);

                this.tbNotes.DataBindings.Clear();
                this.tbNotes.DataBindings.Add("Text", _conditionSource, BIMStandardsManager.Resources.CommonResources.String_Notes);
            }
            else
            {
                this.tbName.DataBindings.Clear();
                this.tbNotes.DataBindings.Clear();
            }
        }

        /// <summary>
        /// Runs once at Load and appends to the Add menu, so calling it again would duplicate the
        /// entries.
        /// </summary>
        private void loadCheckAddMenu()
        {
            // Hashtable enumeration order is not defined, so categories appear unsorted. Checks
            // within a category are sorted by type name.
            Hashtable categoryTable = getCheckClassHash();

            IDictionaryEnumerator tableEnumerator = categoryTable.GetEnumerator();
            while (tableEnumerator.MoveNext())
            {
                string categoryName = tableEnumerator.Key.ToString();

                ToolStripMenuItem categoryItem = new ToolStripMenuItem(Helpers.CheckAttributeHelper.GetResourceCategoryName(categoryName));

                this.addToolStripMenuItem.DropDownItems.Add(categoryItem);

                List<Type> checkClasses = (List<Type>)tableEnumerator.Value;

                foreach (Type checkType in checkClasses)
                {
                    // Inherited attributes are excluded. A type with more than one CheckAttribute
                    // gets one entry per attribute under each category that lists it.
                    object[] attributeList = (checkType.GetCustomAttributes(typeof(CheckAttribute), false));

                    foreach (CheckAttribute attribute in attributeList)
                    {
                        // The menu item carries the type to construct and the category text that
                        // ccmi_Click later assigns to the new check.
                        CheckClassMenuItem cmi = new CheckClassMenuItem(Helpers.CheckAttributeHelper.GetResourceCheckName(attribute.DefaultName), checkType, Helpers.CheckAttributeHelper.GetResourceCategoryName(categoryName));
                        categoryItem.DropDownItems.Add(cmi);
                        cmi.Click += new EventHandler(ccmi_Click);
                    }
                }
            }

            List<Plugin> plugins = _mgr.GetPlugins();
            if (plugins != null)
            {
                ToolStripMenuItem mi = new ToolStripMenuItem(BIMStandardsManager.Resources.CommonResources.String_Plugins);
                this.addToolStripMenuItem.DropDownItems.Add(mi);

                foreach (Plugin plugin in plugins)
                {
                    // Every plugin entry constructs a PluginCheck and carries its Plugin, which
                    // ccmi_Click uses to create the plugin instance.
                    CheckClassMenuItem cmi = new CheckClassMenuItem(plugin.Name, typeof(BIMStandardsManager.Checks.PluginCheck), BIMStandardsManager.Resources.CommonResources.String_Plugin, plugin);
                    mi.DropDownItems.Add(cmi);
                    cmi.Click += new EventHandler(ccmi_Click);
                }
            }
        }

        private Hashtable getCheckClassHash()
        {
            Hashtable h = new Hashtable();

            // Only the assembly that defines Check is scanned. Plugin checks are added separately
            // from GetPlugins.
            Type[] types = Assembly.GetAssembly(typeof(Check)).GetTypes();

            List<string> categories = new List<string>();

            foreach (Type t in types)
            {
                if (t.IsClass)
                {
                    // IsSubclassOf is false for Check itself, so only derived classes are
                    // collected.
                    if (t.IsSubclassOf(typeof(Check)))
                    {
                        foreach (Attribute attribute in t.GetCustomAttributes(false))
                        {
                            CheckAttribute checkAttribute = attribute as CheckAttribute;
                            if (checkAttribute != null)
                            {
                                // Types are grouped by the attribute's DefaultCategory key, and
                                // each group gets its own list.
                                if (h.Contains(checkAttribute.DefaultCategory))
                                {
                                    List<Type> list = h[checkAttribute.DefaultCategory] as List<Type>;
                                    list.Add(t);
                                }
                                else
                                {
                                    List<Type> list = new List<Type>();
                                    list.Add(t);
                                    h.Add(checkAttribute.DefaultCategory, list);
                                }
                            }
                        }
                    }
                }
            }

            IDictionaryEnumerator tableEnumerator = h.GetEnumerator();
            while (tableEnumerator.MoveNext())
            {

                List<Type> t = (List<Type>)tableEnumerator.Value;
                // Each list is sorted in place, and the Hashtable holds that same list, so the
                // sorted order is what the caller sees.
                t.Sort(sortTypesByName);
            }

            return h;
        }

        /// <summary>
        /// Orders nulls first, then compares short type names ignoring case. For example,
        /// "RoomArea" sorts before "roomCheck" because 'A' precedes 'c' once case is ignored.
        /// </summary>
        private static int sortTypesByName(Type t1, Type t2)
        {
            if (t1 == null && t2 == null)
            {
                return 0;
            }
            else if (t1 == null)
            {
                return -1;
            }
            else if (t2 == null)
            {
                return 1;
            }

            return String.Compare(t1.Name, t2.Name, true);
        }

        /// <summary>
        /// Filters have no validation step; the hosted control's edits are simply published to the
        /// condition's filter.
        /// </summary>
        private void updateFilterDetails(Check chk)
        {
            if (this._filter != null)
            {
                this._filter.PublishDetails();
            }
        }

        /// <summary>
        /// Validation comes before publishing, so rejected input never reaches the check.
        /// Exceptions from either step are shown with their type and message and count as invalid.
        /// Without a detail control the result is true.
        /// </summary>
        private bool updateCheckDetails(Check chk)
        {
            if (this._detail != null)
            {
                try
                {
                    bool bValidated = this._detail.ValidateDetails();
                    if (!bValidated)
                    {
                        return false;
                    }
                    _detail.PublishDetails();
                    return true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(BIMStandardsManager.Resources.ExceptionResources.String_ErrorWithCheckDetails + Environment.NewLine + ex.GetType().Name + ": " + ex.Message);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Old controls are disposed without publishing. Pending edits therefore have to be
        /// published before this runs, which the Validating and MenuActivate handlers do.
        /// </summary>
        private void updateDetailsAndFilter(Check chk)
        {
            // The placeholder types are used only when chk is null.
            Type detailControl = typeof(BIMStandardsManager.Windows.CheckDetailControls.NoDetailsAvailable);

            if (chk != null)
            {
                detailControl = chk.DetailControl;
            }

            // The type needs a parameterless constructor. A type that is not a UserControl makes
            // the cast throw, and one without ICheckDetails gets the exception below.
            object o = Activator.CreateInstance(detailControl);
            UserControl ctrl = (UserControl)o;

            BIMStandardsManager.Windows.CheckDetailControls.ICheckDetails icd = o as BIMStandardsManager.Windows.CheckDetailControls.ICheckDetails;
            if (null == icd)
            {
                throw new Exception("The Detail Control is not a valid ICheckDetails");
            }

            if (this.tabDetails.Controls != null)
            {
                foreach (Control c in this.tabDetails.Controls)
                {
                    this.tabDetails.Controls.Remove(c);
                    c.Dispose();
                }
            }
            this.tabDetails.Controls.Add(ctrl);
            ctrl.Dock = DockStyle.Fill;
            // The new interface is stored before InitializeUI, so a later publish targets this
            // control.
            this._detail = icd;

            if ((this._detail != null) && (chk != null))
            {
                this._detail.InitializeUI(chk);
            }

            //filter
            if (this.tabFilter.Controls != null)
            {
                foreach (Control c in this.tabFilter.Controls)
                {
                    this.tabFilter.Controls.Remove(c);
                    c.Dispose();
                }
            }

            Type filterDetailControl = typeof(BIMStandardsManager.Windows.FilterControls.NoFilterControl);

            if (chk != null)
            {
                // chk.Filter must be non-null here, because it supplies both the control type and
                // the InitializeUI argument.
                filterDetailControl = chk.Filter.GetUIControl();
            }

            object o1 = Activator.CreateInstance(filterDetailControl);
            UserControl ctrl1 = (UserControl)o1;

            BIMStandardsManager.Windows.FilterControls.IFilterDetails icd1 = o1 as BIMStandardsManager.Windows.FilterControls.IFilterDetails;

            this.tabFilter.Controls.Add(ctrl1);
            ctrl1.Dock = DockStyle.Fill;

            this._filter = icd1;

            if ((this._filter != null) && (chk != null))
            {
                this._filter.InitializeUI(chk.Filter);
            }
        }

        private void showHelpOnThisCheckMenuItem(bool show)
        {
            this.onThisConditionToolStripMenuItem.Visible = show;
        }

        /// <summary>
        /// Walks the manager's AllChecks list and has each check's Conditioner rebuild its
        /// expression. It is called from FormClosed after condition edits are published.
        /// </summary>
        private void UpdateConditionerOfChecks()
        {
            foreach (Check check in _mgr.AllChecks)
            {
                check.Conditioner.ReconstructExpression();
            }
        }

        #region Event Handlers

        /// <summary>
        /// Requires the owner to be a ConfiguratorWindow, since c is used without a null check. The
        /// publish result is ignored, so invalid details do not stop the form closing.
        /// </summary>
        private void ConditionsWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.UpdateConditionDataFromUI();

            UpdateConditionerOfChecks();

            ConfiguratorWindow c = this.Owner as ConfiguratorWindow;

            c.UpdateTabConditions();

            c.ConditionForm = null;
            // The owner's dirty flag can be raised here but never cleared.
            if (!c.IsDirty)
            {
                c.IsDirty = _isDirty;
            }
        }

        /// <summary>
        /// Attached at Load. Hiding this window activates the Revit window, and the owner's
        /// visibility is kept equal to this window's.
        /// </summary>
        private void ConditionsWindow_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
            {
                WindowHelper.ActivateRevitWindow(_mgr);
            }

            if (Owner.Visible != Visible)
            {
                Owner.Visible = this.Visible;
            }
        }

        private void onFormLoad(object sender, EventArgs e)
        {
            // The manager comes first because building the menu and binding the grid both read it.
            _mgr = SessionManager.GetInstance();

            loadCheckAddMenu();
            PopulateGridViewRows();

            // Reset after the initial population, and the handlers below are attached only
            // afterwards.
            _isDirty = false;
            this.VisibleChanged += new EventHandler(ConditionsWindow_VisibleChanged);
            this.dataGridView1.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(dataGridView1_DataBindingComplete);
            this.tabConditions.Validating += new System.ComponentModel.CancelEventHandler(tabConditions_Validating);
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
        }

        private void ccmi_Click(object sender, EventArgs e)
        {
            // Add New Check to the Condition List!
            CheckClassMenuItem ccmi = (CheckClassMenuItem)sender;

            if (null == ccmi)
            {
                return;
            }

            object o = null;
            Check check;

            // Plugin entries need two objects: the plugin itself, and a PluginCheck built from it.
            if (ccmi.IsPlugin)
            {
                // the Plugin Check
                try
                {
                    // the Plugin
                    object plugin = Activator.CreateInstance(ccmi.PluginType.TypeClass);
                    // Selects the PluginCheck constructor taking name, plugin instance, assembly
                    // and a bool. A mismatch throws and is handled like any activation failure.
                    o = Activator.CreateInstance(ccmi.CheckType, ccmi.Text, plugin, ccmi.PluginType.Assembly, true);
                }
                catch (Exception exc)
                {
                    // log error message
                    Logging.WriteLog(BIMStandardsManager.Resources.ExceptionResources.String_UnableToActivatePlugin + ccmi.PluginType.Name + "(" + ccmi.PluginType.TypeClass.Name + ") " + BIMStandardsManager.Resources.CommonResources.String_From + " " + ccmi.PluginType.Assembly.FullName);
                    Logging.WriteLog(BIMStandardsManager.Resources.ExceptionResources.String_Exception + exc.GetType().Name + ": " + exc.Message);

                    // display cancellation message
                    MessageBox.Show(BIMStandardsManager.Resources.ExceptionResources.String_PluginCreationError, BIMStandardsManager.Resources.ExceptionResources.String_PluginError);
                    // On failure the error is logged and shown, and no condition is added.
                    return;
                }
            }
            else // a regular check
            {
                // Regular checks must have a constructor taking the display name and a bool.
                o = Activator.CreateInstance(ccmi.CheckType, ccmi.Text, true);
            }

            check = (Check)o;
            _mgr.AllConditions.Add(check);
            check.Category = ccmi.Category;
            this.BindConditionsToGrid();
            // The list has just gained an item, so a visible row exists and GetLastRow does not
            // return -1.
            SetRowAsCurrentAndSelected(this.dataGridView1.Rows[this.dataGridView1.Rows.GetLastRow(DataGridViewElementStates.Visible)]);
            this.RefreshUIs();
        }

        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (SelectedRow != null)
            {

                // The condition leaves the manager's list by its index there, then its row leaves
                // the grid.
                this._mgr.AllConditions.RemoveAt(this._mgr.AllConditions.IndexOf(SelectedRow.DataBoundItem as Check));
                this.dataGridView1.Rows.Remove(this.SelectedRow);

                if (this.dataGridView1.Rows.Count > 0)
                {
                    // After removal the first remaining row becomes current. This handler calls no
                    // RefreshUIs, so the tabs update only through SelectionChanged.
                    this.SetRowAsCurrentAndSelected(this.dataGridView1.Rows[0]);
                }
            }
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (SelectedRow != null)
            {
                // The grid is rebuilt from AllConditions and its last visible row made current
                // before the tabs refresh.
                Check newCheck = this._mgr.CopyCondition(this.SelectedCondition);

                this.BindConditionsToGrid();
                SetRowAsCurrentAndSelected(this.dataGridView1.Rows[this.dataGridView1.Rows.GetLastRow(DataGridViewElementStates.Visible)]);
                this.RefreshUIs();
            }
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Rebuilds the tabs for the new selection, replacing the previous detail and filter
        /// controls.
        /// </summary>
        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            RefreshUIs();
        }

        private void tabConditions_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Publishes the pending details. On failure the focus stays in the tabs.
            if (!UpdateConditionDataFromUI())
            {
                e.Cancel = true;
                MessageBox.Show(BIMStandardsManager.Resources.ExceptionResources.String_ConditionDetailsDataInputError);
                this.tabConditions.Focus();
                // Index 1 is tabDetails, the second page added in the designer, so the user lands
                // on the rejected input.
                this.tabConditions.SelectedIndex = 1;
            }
        }

        private void dataGridView1_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            _isDirty = true;

            // One-shot handler: it detaches itself, so only the first binding completion marks the
            // window dirty.
            dataGridView1.DataBindingComplete -= this.dataGridView1_DataBindingComplete;
        }

        /// <summary>
        /// Opening the menu while the focus is in the tabs runs tabConditions_Validating, as
        /// leaving them does (Mono does not implement Validate(false)), so pending detail edits
        /// are published before add, remove or copy acts on the list. The focused name or notes box
        /// writes its text to the condition first, as leaving it would.
        /// </summary>
        private void menuStrip1_MenuActivate(object sender, EventArgs e)
        {
            WindowHelper.WriteFocusedBindings(this);
            // The CancelEventArgs is discarded here. A failed validation shows its message and
            // selects the details tab, but the menu still opens.
            if (tabConditions.ContainsFocus)
                tabConditions_Validating(tabConditions, new System.ComponentModel.CancelEventArgs());
        }

        private void onThisConditionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (SelectedRow != null)
            {
                // Help opens at the topic for the selected condition's check type.
                string topicID = UtilityHelper.GetCurrentCheckHelpContextID(this.SelectedCondition);
                UtilityHelper.ShowHelpInRevit(topicID);
            }
            else
            {
                // With no selection it falls back to the general contents topic.
                this.contentsToolStripMenuItem_Click(sender, e);
            }
        }

        private void contentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string webWindowHLPBookmark = "HID_MR_MANAGE";

            UtilityHelper.ShowHelpInRevit(webWindowHLPBookmark);
        }

        /// <summary>
        /// F1 always opens the contents topic, whatever condition is selected.
        /// </summary>
        private void ConditionsWindow_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            contentsToolStripMenuItem_Click(sender, hlpevent);
        }
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shown modally with this window as owner.
            Sytatra.Windows.AboutBox a = new Sytatra.Windows.AboutBox();
            a.ShowDialog(this);
        }
        #endregion
    }
}
