using BIMStandardsManager.Resources;
using System;
using System.Collections.Generic;
using System.Text;
using BIMStandardsManager.Helpers;
using System.Xml.Xsl;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace BIMStandardsManager
{
	/// <summary>
	/// Encapsulates the results of a review session.
	/// </summary>
	public class Session
	{
		private List<CheckResult> _checks;
		private RevitDocument _document;
		private DateTime _startTime;
		private DateTime _stopTime;
		/// <summary>
		/// A value of -1 means the counts have not been computed yet; computeSummary sets them.
		/// </summary>
		private int _numPassed = -1;
		private int _numFailed = -1;
		private int _numSkipped = -1;
		private bool _summaryComputed;
		private String _outputXmlFile = string.Empty;
		private List<RevitDocument> _embeddedFamilies;
		private Dictionary<int, List<CheckResult>> _familyChecks;
		// What a session read back from a results file holds in place of its document.
		private string _modelName;
		private string _modelPath;
		private string[] _revitInfo;
		private string[] _checkFile;
		private Dictionary<int, string> _familyNames;

		/// <summary>
		/// Gets the session name
		/// </summary>
		public String Name
		{
			get { return _document != null ? _document.Name : _modelName; }
		}

		/// <summary>
		/// Gets the check results produced by the session
		/// </summary>
		public List<CheckResult> Checks
		{
			get { return _checks; }
		}

		/// <summary>
		/// Gets the time it takes to perform the session
		/// </summary>
		public TimeSpan ElapsedTime
		{
			get { return _stopTime.Subtract(_startTime); }
		}

		/// <summary>
		/// gets the number of passed response
		/// </summary>
		public int NumPassed
		{
			get { return _numPassed; }
		}

		/// <summary>
		/// gets the number of failed responses
		/// </summary>
		public int NumFailed
		{
			get { return _numFailed; }
		}

		/// <summary>
		/// gets the number of skipped responses
		/// </summary>
		public int NumSkipped
		{
			get { return _numSkipped; }
		}

        ///<summary>
        /// get the list of embedded Families
        /// </summary>
		public List<RevitDocument> EmbeddedFamilies
		{
			get { return _embeddedFamilies; }
		}

        /// <summary>
        /// This is a collection of checks related to embedded families.
        /// </summary>
		public Dictionary<int, List<CheckResult>> FamilyChecks
		{
			get { return _familyChecks; }
		}


        /// <summary>
        /// Gets or sets the revit document under review.
        /// </summary>
		public RevitDocument Document
		{
			get { return _document; }
			set { _document = value; }
		}

		public string OutputXMLFile
		{
			get { return _outputXmlFile; }
		}

		/// <summary>
		/// Construts an empty session instance.
		/// </summary>
		public Session()
		{

		}

		/// <summary>
		/// Constructs a new Session for the specified Revit document.
		/// </summary>
		/// <param name="document"></param>
		public Session(RevitDocument document)
		{
			_document = document;
			_checks = new List<CheckResult>();
		}


        ///<summary>
        ///Adds a check to the list of available checks to be performed.
        /// </summary>
		public void AddCheckResult(CheckResult res)
		{
			_checks.Add(res);
		}

        /// <summary>
        /// Adds a Built-in or Custom EmbeddedFamily to a Check.  
        /// </summary>
        /// <param name="famDoc"></param>
		public void AddEmbeddedFamily(RevitDocument famDoc)
		{
			if (_embeddedFamilies == null)
			{
				_embeddedFamilies = new List<RevitDocument>();
				_familyChecks = new Dictionary<int, List<CheckResult>>();
				_familyNames = new Dictionary<int, string>();
			}
			_embeddedFamilies.Add(famDoc);
			_familyNames[famDoc.Id] = famDoc.Name;
		}

        /// <summary>
        /// Adds the check result used for the embedded family-corrected to HTML. 
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="res"></param>
		public void AddEmbeddedFamilyCheck(RevitDocument doc, CheckResult res)
		{
			// Results are keyed by the document Id, which is a hash of the title. Families with
			// the same title therefore share one list.
			if (!_familyChecks.ContainsKey(doc.Id))
				_familyChecks.Add(doc.Id, new List<CheckResult>());
			_familyChecks[doc.Id].Add(res);
		}

        /// <summary>
        /// Starts the timer for benchmarking the check time of each check. 
        /// Used for benchmarking a particular test.
        /// </summary>
		public void StartTimer()
		{
			_startTime = DateTime.Now;
		}

        /// <summary>
        /// Stops the timer after a log is completed.
        /// Used for benchmarking a particular test.
        /// </summary>
		public void StopTimer()
		{
			_stopTime = DateTime.Now;
		}

		/// <summary>
		/// Builds a Xml representation of the review session.
		/// </summary>
		/// <returns></returns>
		public string ToXml()
		{
			// prepare our output dir - the same dir as the primary model, regardles of what file checker selected.
			string fpath = SessionManager.GetInstance().OutputPath;
			// The output goes to the session manager's output path, not to the folder of the file
			// being checked.
			if (!System.IO.Directory.Exists(fpath))
				System.IO.Directory.CreateDirectory(fpath);

			// Named after the model title with a .bcr extension, so each run replaces the file
			// from the previous run.
			String path = Path.Combine(fpath, System.IO.Path.GetFileNameWithoutExtension(
				_document != null ? _document.GetRevitDoc().Title : _modelName) + ".bcr");

			XmlDocument xmlDoc = buildXml();
			xmlDoc.Save(path);
			_outputXmlFile = path;
			return path;

		}

		public void Sort(String field)
		{
			if (_checks == null || _checks.Count == 0)
				return;
			// An unrecognised field name leaves the order unchanged.
			if (field == "NAME") _checks.Sort(compareCheckName);
			if (field == "FIX") _checks.Sort(compareFixStatus);
			if (field == "CATEGORY") _checks.Sort(compareCategory);
			if (field == "RESULT") _checks.Sort(compareResult);
		}

		/// <summary>
		/// Builds a basic html report for the session suitable for
		/// placement in Revits html browser control.
		/// </summary>
		/// <param name="sb"></param>
		public void BuildHTML(StringBuilder sb)
		{
			// The counts are recomputed on every HTML build, so checks added since the last build
			// are included.
			computeSummary();
			XmlDocument doc = buildXml();
			XslCompiledTransform proc = new XslCompiledTransform();
			string dllPath = SessionManager.GetInstance().DLLPath;
			string resourcePath = System.IO.Path.Combine(dllPath, "BIMResult.xslt");
			// The XSLT file must sit next to the plug-in assembly.
			proc.Load(resourcePath);
			System.IO.StringWriter sw = new System.IO.StringWriter();
			proc.Transform(doc, null, sw);
			sb.Append(sw.GetStringBuilder().ToString());

		}

		/// <summary>
		/// Does the work of building internal Xml representing
		/// the session suitable for serialization or html rendering through
		/// an xsl template.
		/// </summary>
		/// <returns>XmlDocument </returns>
		private XmlDocument buildXml()
		{
			XmlDocument doc = new XmlDocument();
			XmlProcessingInstruction xmlDeclaration = doc.CreateProcessingInstruction("xml", "version=\"1.0\"");
			doc.AppendChild(xmlDeclaration);


			XmlElement root = doc.CreateElement("ModelResults");
			doc.AppendChild(root);
			
			AddRevitInfoToXml(root);
			AddModelInfoToXml(root);
			addCheckFileInfoToXml(root);
			AddSummaryInfoToXml(root);
			addCheckInfoToXml(root);
			// Always writes an EmbeddedFamilies element, which may be empty, so the stylesheet can
			// rely on it being there.
			addEmbeddedFamilyToXML(root);
			return doc;
		}

		/// <summary>
		/// Determines summary statistics.
		/// </summary>
		internal void computeSummary()
		{
			_numFailed = 0;
			_numPassed = 0;
			_numSkipped = 0;
			foreach (CheckResult chk in _checks)
			{
				if (chk.Status == CheckResult.StatusEnum.Failed)
					_numFailed++;
				if (chk.Status == CheckResult.StatusEnum.Passed)
					_numPassed++;
				if (chk.Status == CheckResult.StatusEnum.Skipped)
					_numSkipped++;
			}
			_summaryComputed = true;

		}

		public void AddRevitInfoToXml(XmlNode parent)
		{
			SessionManager man = SessionManager.GetInstance();
			XmlElement elem = parent.OwnerDocument.CreateElement("RevitInfo");
			parent.AppendChild(elem);
			if (_revitInfo == null)
				_revitInfo = new[] { man.Application.Application.VersionName, man.Application.Application.VersionNumber, man.Application.Application.VersionBuild };
			addValue(elem, "Application", _revitInfo[0]);
			addValue(elem, "Version", _revitInfo[1]);
			addValue(elem, "Build", _revitInfo[2]);
		}

		private void addCheckFileInfoToXml(XmlNode parent)
		{
			SessionManager man = SessionManager.GetInstance();
			XmlElement elem = parent.OwnerDocument.CreateElement("CheckFile");
			parent.AppendChild(elem);
			if (_checkFile == null)
				_checkFile = new[] { man.CurrentCheckFile, man.CheckFileVersion.ToString() };
			addValue(elem, "Name", _checkFile[0]);
			addValue(elem, "Version", _checkFile[1]);
		}

		public void AddModelInfoToXml(XmlNode parent)
		{
			XmlElement elem = parent.OwnerDocument.CreateElement("ModelInfo");
			parent.AppendChild(elem);
			addValue(elem, "Name", Name);
			addValue(elem, "Path", _document != null ? _document.Location : _modelPath);
		}

		public void AddSummaryInfoToXml(XmlNode parent)
		{
			// The counts are computed only once here; a later XML save without BuildHTML reuses
			// the earlier counts.
			if (!_summaryComputed)
				computeSummary();
			XmlElement elem = parent.OwnerDocument.CreateElement("Summary");
			parent.AppendChild(elem);
			addValue(elem, "NumPassed", _numPassed.ToString());
			addValue(elem, "NumFailed", _numFailed.ToString());
			addValue(elem, "NumSkipped", _numSkipped.ToString());

		}

		private void addCheckInfoToXml(XmlNode parent)
		{
			XmlElement elem = parent.OwnerDocument.CreateElement("CheckResults");
			parent.AppendChild(elem);
			foreach (CheckResult res in _checks)
			{
				res.ToXml(elem);
			}
		}

		private void addEmbeddedFamilyToXML(XmlNode parent)
		{
			XmlElement elem = parent.OwnerDocument.CreateElement("EmbeddedFamilies");
			parent.AppendChild(elem);
			if (_familyNames != null)
			{
				foreach (KeyValuePair<int, string> fam in _familyNames)
				{
					XmlElement fElem = parent.OwnerDocument.CreateElement("EmbeddedFamily");
					elem.AppendChild(fElem);

					XmlAttribute attr = parent.OwnerDocument.CreateAttribute("Name");
					attr.InnerText = fam.Value;
					fElem.Attributes.Append(attr);

					attr = parent.OwnerDocument.CreateAttribute("Id");
					attr.InnerText = fam.Key.ToString();
					fElem.Attributes.Append(attr);

					// A family with no recorded results gets no CheckResults child element at all.
					if (_familyChecks.ContainsKey(fam.Key))
					{
						List<CheckResult> curList = _familyChecks[fam.Key];
						XmlElement checkElem = parent.OwnerDocument.CreateElement("CheckResults");
						fElem.AppendChild(checkElem);
						if (curList != null)
						{
							foreach (CheckResult chk in curList)
							{
								chk.ToXml(checkElem);
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Reads a session back from the ModelResults element of a results file.
		/// </summary>
		public void FromXml(XmlNode root)
		{
			_checks = readResults(root.SelectSingleNode("./CheckResults"));
			_modelName = valueOf(root, "./ModelInfo/Name");
			_modelPath = valueOf(root, "./ModelInfo/Path");
			_revitInfo = new[] { valueOf(root, "./RevitInfo/Application"), valueOf(root, "./RevitInfo/Version"), valueOf(root, "./RevitInfo/Build") };
			_checkFile = new[] { valueOf(root, "./CheckFile/Name"), valueOf(root, "./CheckFile/Version") };
			foreach (XmlNode fam in root.SelectNodes("./EmbeddedFamilies/EmbeddedFamily"))
			{
				if (_familyChecks == null)
				{
					_familyChecks = new Dictionary<int, List<CheckResult>>();
					_familyNames = new Dictionary<int, string>();
				}
				int id = int.Parse(fam.Attributes["Id"].InnerText);
				_familyChecks[id] = readResults(fam.SelectSingleNode("./CheckResults"));
				_familyNames[id] = fam.Attributes["Name"].InnerText;
			}
			computeSummary();
		}

		private static List<CheckResult> readResults(XmlNode parent)
		{
			List<CheckResult> list = new List<CheckResult>();
			if (parent == null)
				return list;
			foreach (XmlNode node in parent.SelectNodes("./CheckResult"))
			{
				CheckResult res = new CheckResult(string.Empty);
				res.FromXml(node);
				list.Add(res);
			}
			return list;
		}

		private static string valueOf(XmlNode root, string xpath)
		{
			XmlNode node = root.SelectSingleNode(xpath);
			return node == null ? string.Empty : node.InnerText;
		}

		private void addValue(XmlNode node, String name, String value)
		{
			XmlElement tmpElem = node.OwnerDocument.CreateElement(name);
			node.AppendChild(tmpElem);
			tmpElem.InnerText = value;
		}

		private static int compareCheckName(CheckResult chk1, CheckResult chk2)
		{
			return string.Compare(chk1.Name, chk2.Name, true);
		}

		private static int compareCategory(CheckResult chk1, CheckResult chk2)
		{
			int baseResult = string.Compare(chk1.Category, chk2.Category, true);
			if (baseResult == 0)
				return string.Compare(chk1.Name, chk2.Name, true);
			return baseResult;
		}

		private static int compareResult(CheckResult chk1, CheckResult chk2)
		{
			// Orders by the text name of the status, ignoring its enum value, and then by check
			// name.
			int baseResult = string.Compare(chk1.Status.ToString(), chk2.Status.ToString(), false);
			if (baseResult == 0)
				return string.Compare(chk1.Name, chk2.Name, true);
			return baseResult;
		}

		private static int compareFixStatus(CheckResult chk1, CheckResult chk2)
		{
			int baseResult = string.Compare(chk1.CorrectionStatus.ToString(), chk2.CorrectionStatus.ToString(), false);
			if (baseResult == 0)
				return string.Compare(chk1.Name, chk2.Name, true);
			return baseResult;
		}
	}

	public class CheckComparer : System.Collections.IComparer
	{
		int System.Collections.IComparer.Compare(object x, object y)
		{
			CheckResult chk1 = x as CheckResult;
			CheckResult chk2 = y as CheckResult;
			// Failed checks sort first. Checks with equal status are ordered by name, and any
			// other status pair is ordered by status value.
			if (chk1.Status == chk2.Status)
				return String.Compare(chk1.Name, chk2.Name, true);
			else if (chk1.Status == CheckResult.StatusEnum.Failed)
				return -1;
			else if (chk2.Status == CheckResult.StatusEnum.Failed)
				return 1;
			return chk1.Status.CompareTo(chk2.Status);
		}
	}
}
