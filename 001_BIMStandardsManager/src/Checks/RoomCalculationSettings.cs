using System;
using System.Xml;

using Autodesk.Revit.DB;

using BIMStandardsManager.Resources;


namespace BIMStandardsManager.Checks
{
    // Energy modelling requires accurate volumes of rooms, if this setting is not correct then rooms shoudln't
    // even be used much use you will have trouble moving models between checking software
    [CheckAttribute("Room Calculation Settings", "Energy Analysis")]
    class RoomCalculationSettings : Check
    {
        private SpatialElementBoundaryLocation _actualLocationType;

        private bool _actualVolumeSetting;
        private bool _checkBoundary = true;
        private bool _checkComputation = true;

        /// <summary>
        /// The boundary location the model is compared against and set to; Center unless chosen otherwise.
        /// </summary>
        private SpatialElementBoundaryLocation _correctLocationType = SpatialElementBoundaryLocation.Center;

        private bool _computeVolumes = true;
        
        public RoomCalculationSettings(string name, bool isCondition)
            : base(name, isCondition)
        {
            _filter = new NoFilter();

            _detailWindowControl = typeof(BIMStandardsManager.Windows.CheckDetailControls.RoomCalcSettingDetails);

            _outputMessageFail = String.Format(
                "<B>%CheckName%: %CheckResult%</B><BR/><BR/>" +
                "<P>{0} <I>{1}</I></P>" +
                "<IMG SRC='file://%BIMREF%/images/computevolumeOption.jpg' alt='{2}'/>",
                CheckResources.String_InOrderForEnergyAnalysisToWorkCorrectly,
                CheckResources.String_SettingsRoomAndAreaSettings,
                CheckResources.String_ComputeVolume);

            _outputMessagePass = String.Format(
                "<B>%CheckName%: %CheckResult%</B><BR/><BR/>" +
                "<P>{0}</P>",
                CheckResources.String_TheRoomAreaSettingsAreCorrect);

            _correctable = true;
        }

        public bool CheckBoundary
        {
            get { return _checkBoundary; }
            set { _checkBoundary = value; }
        }

        public bool CheckComputation
        {
            get { return _checkComputation; }
            set { _checkComputation = value; }
        }

        public object ValidLocationType
        {
            get
            {
                return _correctLocationType;
            }
            set
            {
                _correctLocationType = (SpatialElementBoundaryLocation)value;
            }
        }

        public bool ValidComputeOption
        {
            get { return _computeVolumes; }
            set { _computeVolumes = value; }
        }
        public override void Run(CheckResult result)
        {
            var doc = SessionManager.GetInstance().CurrentModel.GetRevitDoc();
            var settings = AreaVolumeSettings.GetAreaVolumeSettings(doc);
            // Only the Room boundary setting is read; Area and Space settings are not compared.
            _actualLocationType = settings.GetSpatialElementBoundaryLocation(SpatialElementType.Room);
            _actualVolumeSetting = settings.ComputeVolumes;



            //set the message based on the problem
            result.Status = CheckResult.StatusEnum.Passed;

            //this implies it does not match the valid options
            if (_checkBoundary && _correctLocationType != _actualLocationType)
            {
                result.Status = CheckResult.StatusEnum.Failed;
            }

            if (_checkComputation && _computeVolumes != _actualVolumeSetting)
            {
                result.Status = CheckResult.StatusEnum.Failed;
            }
        }

        public override System.Collections.Generic.List<ReportVariable> GetReportVariables()
        {
            var vars = base.GetReportVariables();
            vars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_ActualVolumeSetting, "%ComputeVolumeSetting%"));
            vars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_CorrectVolumeSetting, "%CorrectVolumeSetting%"));
            vars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_ActualBoundarySetting, "%BoundaryLocationSetting%"));
            vars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_CorrectBoundarySetting, "%CorrectBoundarySetting%"));

            return vars;
        }

        /// <summary>
        /// The values come from fields set by the last Run, so calling this before Run shows the
        /// default values.
        /// </summary>
        public override void ParseReport(CheckResult result, ref string report)
        {
            //result is null for this as there are no results as such other than to say it passed or not

            // *ComputeVolumeSetting* replaced with the compute volume setting value
            if (report.Contains("%ComputeVolumeSetting%"))
            {
                report = report.Replace("%ComputeVolumeSetting%", _actualVolumeSetting.ToString());
            }

            // *CorrectVolumeSetting* replaced with the value that compute volume should be
            if (report.Contains("%CorrectVolumeSetting%"))
            {
                report = report.Replace("%CorrectVolumeSetting%", _computeVolumes.ToString());
            }

            // *BoundaryLocationSetting* replaced with the boundary location setting value
            if (report.Contains("%BoundaryLocationSetting%"))
            {
                report = report.Replace("%BoundaryLocationSetting%", _actualLocationType.ToString());
            }

            // *CorrectBoundarySetting* replaced with the value that correct boundary location type should be
            if (report.Contains("%CorrectBoundarySetting%"))
            {
                report = report.Replace("%CorrectBoundarySetting%", _correctLocationType.ToString());
            }
        }

        public override void ToXml(XmlElement parent)
        {
            base.ToXml(parent);
            XmlElement details = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(details);
            addXmlValue(details, "CheckBoundary", _checkBoundary.ToString());
            addXmlValue(details, "CheckComputation", _checkComputation.ToString());
            addXmlValue(details, "ComputeVolumes", _computeVolumes.ToString());
            addXmlValue(details, "BoundaryLocation", _correctLocationType.ToString());
        }

        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);
            _checkBoundary = getXmlValue(checkNode, "./Details/CheckBoundary") != bool.FalseString;
            _checkComputation = getXmlValue(checkNode, "./Details/CheckComputation") != bool.FalseString;
            _computeVolumes = getXmlValue(checkNode, "./Details/ComputeVolumes") != bool.FalseString;
            // Check files written before the boundary location was stored keep Center.
            string location = getXmlValue(checkNode, "./Details/BoundaryLocation");
            if (location != null)
                _correctLocationType = (SpatialElementBoundaryLocation)Enum.Parse(typeof(SpatialElementBoundaryLocation), location);
        }

        public override void BuildItemTree(CheckResult result, System.Windows.Forms.TreeNode node)
        {
            //this check has no item tree. It passes or not as a whole
        }

        

        public override void Correct(CheckResult res)
        {
            var doc = SessionManager.GetInstance().CurrentModel.GetRevitDoc();
            // Changing AreaVolumeSettings modifies the document and so needs an open transaction.
            var trans = new Transaction(doc, this.Name);
            try
            {
                trans.Start();
                var settings = AreaVolumeSettings.GetAreaVolumeSettings(doc);
                if (_checkComputation)
                {
                    // ValidComputeOption is backed by _computeVolumes, the same value Run compares
                    // against.
                    settings.ComputeVolumes = ValidComputeOption;
                }

                if (_checkBoundary)
                {
                    settings.SetSpatialElementBoundaryLocation(_correctLocationType, SpatialElementType.Room);
                }
                trans.Commit();
            }
            catch
            {
                trans.RollBack();
            }
        }
    }
}
