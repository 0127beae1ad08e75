/*
 * Measures the saved model file's size on disk and checks whether it falls within an allowed range
 * of byte counts. Run stores the measured size in _actualSize, and ParseReport later reads it to
 * fill %ModelFileSize% in the chosen unit, so Run must come first. In ReportOnly mode Run only
 * rewrites the pass message to state the size; otherwise the IntegerRangeList decides pass or
 * fail. The range, unit and min/max flags are written to the check's XML and read back from it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using BIMStandardsManager.Resources;
using System.IO;

using CO = BIMStandardsManager.Resources.CheckResources;

namespace BIMStandardsManager.Checks
{
	[Check("Model File Size", "Standards")]
	class ModelFileSize : Check
	{
		public ModelFileSize(string name, bool isCondition)
			: base(name, isCondition)
		{
            _filter = new NoFilter();
            _detailWindowControl = typeof(BIMStandardsManager.Windows.CheckDetailControls.ModelFileSize);
            _resultsType = typeof(CheckResult);
			_outputMessageFail = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0}</P><P>{1} %ModelFileSize% </P>",
                CO.String_TheModelFileSizeOutsideTheRecommendedRange,
                CO.String_FileSize);

            _outputMessagePass = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0}</P><P>{1} %ModelFileSize% </P>",
                CO.String_TheModelFileSizeWithinTheRecommendedRange,
                CO.String_FileSize);
            _correctable = false;
            SupportsFamilyDocuments = true;
            SupportsEmbeddedFamilies = false;
            SupportsProjects = true;

            // The default range is given in bytes: 1048576 is 1024 × 1024 and 104857600 is 100 ×
            // 1024 × 1024.
            string rangeStr = "1048576-104857600";  // 1MB - 100MB
            _irl = new IntegerRangeList(rangeStr);
		}

        public enum FileSizeUnit { BYTES, KB, MB, GB }
        
        // backing fields
        private IntegerRangeList _irl;
        /// <summary>
        /// Bounds are compared against the raw byte count, whatever Unit says. Unit affects only
        /// how the size is displayed.
        /// </summary>
        public IntegerRangeList AllowedRange
        {
            get { return _irl; }
            set { _irl = value; }
        }

        /// <summary>
        /// Stored and persisted with the check, like CheckMax below.
        /// </summary>
        private bool _checkMin = true;
        public bool CheckMin
        {
            get { return _checkMin; }
            set { _checkMin = value; }
        }
        
        private bool _checkMax = true;
        public bool CheckMax
        {
            get { return _checkMax; }
            set { _checkMax = value; }
        }

        private FileSizeUnit _unit = FileSizeUnit.MB;
        public FileSizeUnit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        /// <summary>
        /// -1 means the file is not saved or not found. It stays -1 until Run has measured the
        /// file.
        /// </summary>
        private long _actualSize = -1;

        #region Abstract Class Implementation
		public override void Run(CheckResult result)
		{
            _actualSize = GetCurrentModelFileSize();
            // In this mode no Status is set here, and the pass template is replaced by one that
            // just states the size.
            if (ReportOnly)
            {
                _outputMessagePass = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %ModelFileSize% </P>",
                    CO.String_FileSize);
            }
            else
            {
                if (_irl.IsMatch(_actualSize))
                {
                    result.Status = CheckResult.StatusEnum.Passed;
                }
                else
                {
                    result.Status = CheckResult.StatusEnum.Failed;
                    // When the size is -1 and the range rejects it, the fail message is swapped
                    // for the "file not saved" text, which has no size placeholder.
                    if (_actualSize == -1)
                    {
                        _outputMessageFail = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0}</P>",
                            CO.String_FileNotSaved);
                    }
                }
            }

		}

        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> reportVars = base.GetReportVariables();
            reportVars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_ModelFileSize, "%ModelFileSize%"));

            return reportVars;
        }

        public override void ParseReport(CheckResult result, ref string report)
        {
            if (report.Contains("%ModelFileSize%"))
            {
                report = report.Replace("%ModelFileSize%", ReportFileSizeAndUnit());
            }
        }

        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
        }

		public override void Correct(CheckResult res)
		{
		}
        #endregion
        
        #region XML Methods
        public override void ToXml(XmlElement parent)
        {
            base.ToXml(parent);
            XmlElement detailsNode = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(detailsNode);
            
            XmlElement operNode = parent.OwnerDocument.CreateElement("Operator");
            detailsNode.AppendChild(operNode);

            // The flags, the range type name and the unit are stored as attributes of Operator,
            // and the range itself is written beneath it.
            XmlAttribute xa = parent.OwnerDocument.CreateAttribute("CheckMin");
            operNode.Attributes.Append(xa);
            xa.InnerText = _checkMin.ToString();

            xa = parent.OwnerDocument.CreateAttribute("CheckMax");
            operNode.Attributes.Append(xa);
            xa.InnerText = _checkMax.ToString();

            xa = parent.OwnerDocument.CreateAttribute("Type");
            operNode.Attributes.Append(xa);
            // FromXml accepts only the exact name "IntegerRangeList", so a range object of any
            // other runtime type is rejected when loaded back.
            xa.InnerText = _irl.GetType().Name;

            xa = parent.OwnerDocument.CreateAttribute("Unit");
            operNode.Attributes.Append(xa);
            xa.InnerText = _unit.ToString();

            _irl.ToXml(parent.OwnerDocument, operNode);
        }
        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);
            XmlNode detailsNode = checkNode.SelectSingleNode("./Details");
            if (null != detailsNode)
            {
                XmlNode operNode = detailsNode.SelectSingleNode("Operator");
                // All four attributes must be present; the code reads each one without a null
                // check.
                _checkMin = Convert.ToBoolean(operNode.Attributes["CheckMin"].InnerText);
                _checkMax = Convert.ToBoolean(operNode.Attributes["CheckMax"].InnerText);
                _unit = (FileSizeUnit) Enum.Parse(typeof(FileSizeUnit), operNode.Attributes["Unit"].InnerText);

                string irlTypeString = operNode.Attributes["Type"].InnerText;
                if (irlTypeString == "IntegerRangeList")
                {
                    _irl = IntegerRangeList.CreateFromXML(operNode);
                }
                else
                {
                    // Loading stops with an exception for any other range type name, and the range
                    // from the constructor is not kept as a fallback.
                    throw new Exception(ExceptionResources.String_OperatorClassNotRecognized + " " + operNode.Attributes["Type"].InnerText);
                }
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Returns -1 when the model has no location, which is the case for a model that was never
        /// saved, or when no file exists at that path.
        /// </summary>
        private long GetCurrentModelFileSize()
        {
            if (SessionManager.GetInstance().CurrentModel.Location == string.Empty)
            {
                return -1;
            }
            FileInfo fi = new FileInfo(SessionManager.GetInstance().CurrentModel.Location);
            if (fi.Exists)
            {
                return fi.Length;
            }
            return -1;
        }
        /// <summary>
        /// Converts bytes with powers of 1024, rounding KB to whole numbers, MB to one decimal and
        /// GB to three. Example: 5242880 bytes in MB gives 5242880 / 1024 / 1024 = 5, shown as "5
        /// MB".
        /// </summary>
        private string ReportFileSizeAndUnit()
        {
	        double size=-1;
            switch (_unit)
            {
                case FileSizeUnit.BYTES:
                    size = _actualSize;
                    break;
                case FileSizeUnit.KB:
					size = Math.Round(_actualSize / 1024.00, 0);
					break;
                case FileSizeUnit.MB:
                    size = Math.Round(_actualSize / 1024.00 / 1024.00, 1);
					break;
                case FileSizeUnit.GB:
                    size = Math.Round(_actualSize / 1024.00 / 1024.00 / 1024.00, 3);
					break;
            }
            // The number is formatted with the current culture, so the decimal separator follows
            // the user's locale.
            return (size.ToString() + " " + _unit.ToString());
        }
        #endregion
    }
}
