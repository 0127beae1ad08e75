/*
 * Edits the search-and-replace rules of a RestrictedText check, shown in a read-only grid.
 * InitializeUI copies the check's rules into _localConfigs, and Add, Update and Remove change that
 * list. PublishDetails then hands the list itself to the check. The new list holds the same rule
 * objects as the check, so Update changes a rule in place even before publishing. Selecting a row
 * loads its values into the entry fields and enables Update and Remove.
 */
using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
  public partial class RestrictedTextDetails : UserControl, ICheckDetails
  {
    private RestrictedText _textCheck;
    private List<RestrictedTextConfig> _localConfigs;
    /// <summary>
    /// Holds the last row taken from the selection; the button handlers read SelectedRows again
    /// rather than rely on it.
    /// </summary>
    private DataGridViewRow _selectedRow;

    public RestrictedTextDetails()
    {
      InitializeComponent();
      InitializeTable();

      _localConfigs = new List<RestrictedTextConfig>();
      dgvConfigs.AutoGenerateColumns = false;
      dgvConfigs.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
      dgvConfigs.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      this.dgvConfigs.SelectionChanged += new System.EventHandler(dataGridView1_SelectionChanged);
    }

    private void dataGridView1_SelectionChanged(object sender, System.EventArgs e)
    {
      if (dgvConfigs.SelectedRows.Count > 0)
      {
        _selectedRow = dgvConfigs.SelectedRows[0];
        var rtc = _selectedRow.DataBoundItem as RestrictedTextConfig;
        // A row with no bound config leaves the fields and buttons unchanged.
        if (rtc != null)
        {
          populateUIFromConfig(rtc);
          setUpdateRemove(true);
        }
      }
    }

    private void btnAdd_Click(object sender, System.EventArgs e)
    {
      var rtc = new RestrictedTextConfig();
      // An invalid pattern throws inside populateConfigFromUI, so nothing is added to the list.
      populateConfigFromUI(rtc);
      _localConfigs.Add(rtc);
      updateGrid();

      clearUI();
      // The fields are cleared, so Update and Remove stay disabled until a row is selected again.
      setUpdateRemove(false);
    }

    private void updateGrid()
    {
      // A plain List raises no change events. The source is detached and reattached so the grid
      // shows rules that were added, edited or removed.
      dgvConfigs.DataSource = null;
      dgvConfigs.DataMember = null;
      dgvConfigs.DataBindings.Clear();
      dgvConfigs.DataSource = _localConfigs;

      dgvConfigs.Update();
      dgvConfigs.Refresh();

    }

    private void clearUI()
    {
      cbRegex.Checked = false;
      tbSearch.Text = string.Empty;
      tbReplacement.Text = string.Empty;
      cbCase.Checked = false;
      cbReplace.Checked = false;
    }

    private void populateUIFromConfig(RestrictedTextConfig rtc)
    {
      cbRegex.Checked = rtc.ConfigType == RestrictedTextConfig.ConfigTypeEnum.Regex;
      tbSearch.Text = rtc.PlainText;
      cbCase.Checked = rtc.CaseSensitive;
      tbReplacement.Text = rtc.Replacement;
      cbReplace.Checked = rtc.Replace;
    }

    private void setUpdateRemove(bool enable)
    {
      btnRemove.Enabled = enable;
      btnUpdate.Enabled = enable;
    }

    private void populateConfigFromUI(RestrictedTextConfig conf)
    {
      // The pattern is compiled even for plain text, which is escaped first; an invalid regex
      // such as "a(" throws here before the config is touched. Case is
      // ignored unless case sensitive is checked.
      var regex = new System.Text.RegularExpressions.Regex(
        cbRegex.Checked ? tbSearch.Text : System.Text.RegularExpressions.Regex.Escape(tbSearch.Text),
        cbCase.Checked ? System.Text.RegularExpressions.RegexOptions.None : System.Text.RegularExpressions.RegexOptions.IgnoreCase);
      conf.CaseSensitive = cbCase.Checked;
      if (cbRegex.Checked)
        conf.ConfigType = RestrictedTextConfig.ConfigTypeEnum.Regex;
      else
        conf.ConfigType = RestrictedTextConfig.ConfigTypeEnum.Plain;
      conf.PlainText = tbSearch.Text;
      conf.RegexText = regex;
      conf.Replace = cbReplace.Checked;
      conf.Replacement = tbReplacement.Text;
    }

    #region ICheckDetails
    void ICheckDetails.InitializeUI(Check check)
    {
      _textCheck = check as RestrictedText;

      // A new list, so that Add and Remove leave the check's own collection alone until
      // PublishDetails.
      this._localConfigs = new List<RestrictedTextConfig>(_textCheck.Configurations);
      dgvConfigs.DataSource = _localConfigs;
      dgvConfigs.Update();
    }

    bool ICheckDetails.ValidateDetails()
    {
      // Patterns are already compiled when each rule is added or updated, so nothing is left to
      // validate here.
      return true;
    }

    void ICheckDetails.PublishDetails()
    {
      _textCheck.Configurations = _localConfigs;
    }


    #endregion

    private void btnRemove_Click(object sender, System.EventArgs e)
    {
      _selectedRow = null;
      if (dgvConfigs.SelectedRows.Count > 0)
      {
        var rtc = dgvConfigs.SelectedRows[0].DataBoundItem as RestrictedTextConfig;
        // Remove with a null rtc finds nothing and leaves the list unchanged.
        _localConfigs.Remove(rtc);
        updateGrid();

        clearUI();
      }
    }

    private void btnUpdate_Click(object sender, System.EventArgs e)
    {
      if (dgvConfigs.SelectedRows.Count > 0)
      {
        _selectedRow = dgvConfigs.SelectedRows[0];
        var rtc = _selectedRow.DataBoundItem as RestrictedTextConfig;
        if (rtc != null)
          populateConfigFromUI(rtc);

        updateGrid();

        clearUI();
      }
    }

    private void InitializeTable()
    {
      colConfigType.HeaderText = CommonResources.String_Type;
      colCase.HeaderText = CommonResources.String_Case;
      colTextSearch.HeaderText = CommonResources.String_TextToSeachFor;
      colReplaceText.HeaderText = CommonResources.String_Replace;
      colReplacementText.HeaderText = CommonResources.String_ReplacementText;
    }

    private void dgvConfigs_CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
    }
  }
}
