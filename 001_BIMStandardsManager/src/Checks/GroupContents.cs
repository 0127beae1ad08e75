/*
 * Counts the model groups in a project that contain at least one member of the chosen categories,
 * then passes or fails by comparing that count against a target using a chosen operator. Run walks
 * the elements returned by the RevitElementFilter and keeps only Group instances. For each group
 * it gathers the display names of the chosen categories found among its members into a GCresult.
 * The category choices, operator and target are stored in the check's XML by ToXml and restored by
 * FromXml. The tree and the table both cap their output at a limit taken from the configuration
 * file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Autodesk.Revit.DB;
using System.Xml;
using System.Windows.Forms;
using BIMStandardsManager.Helpers;
using CheckResources = BIMStandardsManager.Resources.CheckResources;
using CommonResources = BIMStandardsManager.Resources.CommonResources;

namespace BIMStandardsManager.Checks
{
	[Check("Group Contents", "Standards")]
	public class GroupContents : Check
	{
		/// <summary>
		/// Read once, when the type is first used, and shared by every instance. Later changes to
		/// the configuration are not picked up.
		/// </summary>
		private static int _maxReportedElements = SessionManager.GetInstance().ConfigFile.CheckOptions.MaxElementToReport;
	    private int _numTarget;
	    private OperatorEnum _operator;


        /// <summary>
        /// Holds the category selection that is serialized as a whole into the Details node.
        /// </summary>
        public class Settings
        {
            public Settings()
            {
                mChosenItems = new List<string>();
                mMatchIndex  = 0;
            }
            

	        /// <summary>
	        /// Each item is a BuiltInCategory member name, parsed with Enum.Parse in Run. A name
	        /// that is not a member makes that parse throw.
	        /// </summary>
	        List<string> mChosenItems;
            public List<string> ChosenItems
            {
                get {return mChosenItems;}
                set {mChosenItems = value;}
            }

            /// <summary>
            /// Run acts on these choices only when this is 0, which its comment calls "match any".
            /// </summary>
            int mMatchIndex;
            public int MatchIndex
            {
                get {return mMatchIndex;}
                set {mMatchIndex = value;}
            }
        }

        /// <summary>
        /// The count that test compares the number of matching groups against. It also fills the
        /// %NumTarget% placeholder.
        /// </summary>
        public int NumTarget
        {
            get { return _numTarget; }
            set { _numTarget = value; }
        }
        public OperatorEnum Operator
        {
            get { return _operator; }
            set { _operator = value; }
        }

        private bool _correctGroups;
        public bool CorrectGroups
        {
            get { return _correctGroups; }
            set { _correctGroups = value; }
        }

        private Settings mSettingsObj;
        public Settings SettingsObj
        {
            get
            {
                return mSettingsObj;
            }
            set
            {
                mSettingsObj = value;
            }
        }

        /// <summary>
        /// A list of category name pairs, loaded once per instance in the constructor.
        /// </summary>
        public List<KeyValuePair<string, string>> CategoryNameList;

		public GroupContents(string name, bool isCondition)
			: base(name, isCondition)
		{
            _filter = new RevitElementFilter();

            _detailWindowControl = typeof(BIMStandardsManager.Windows.CheckDetailControls.GroupContentsDetails);
            _resultsType = typeof(GroupContentsResult);
            // Both templates print %NumGroups%; only the pass template adds %GroupTable%.
            _outputMessageFail = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumGroups% {1}</P>",
                CheckResources.String_ThereWere,
                CheckResources.String_WhichMetTheCriteriaofThisCheck);
            _outputMessagePass = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumGroups% {1}</P>%GroupTable%",
                CheckResources.String_ThereWere,
                CheckResources.String_WhichMetTheCriteriaofThisCheck);
            _correctable = false;
            SupportsProjects = true;
            SupportsFamilyDocuments = false;
            SupportsEmbeddedFamilies = false;

            mSettingsObj = new Settings();

            CategoryNameList = FamilyCategory.GetRevitCategoryNameList();
        }

        #region Abstract Class Implementation
		public override void Run(CheckResult result)
		{
			// rember that results class for Group Content is different from the base class
			GroupContentsResult gcresult = result as GroupContentsResult;

            // start fresh
            gcresult.BadElements = new List<GCresult>();

			RevitElementFilter elemFilter = _filter as RevitElementFilter;
			// Only Group elements among the filtered elements are examined; all others are
			// ignored.
			List<Element> filteredElements = elemFilter.GetElements();

            foreach (Element elem in filteredElements)
            {
                Group g = elem as Group;
                if (null != g)
                {
                    // go through all the elements / Group is member of selected categories

                    GCresult ger;
                    // Each field of ger is assigned before the struct value is added to the list.
                    ger.Name = g.Name;
                    ger.Id = g.Id.IntegerValue;
                    ger.TypeName = g.Category != null ?  g.Category.Name : string.Empty;
                    ger.Categories = new List<string>();
                    // Members are fetched one by one through the group's document by their ids.
                    foreach (ElementId elemId in g.GetMemberIds())
                    {
                        Element member = g.Document.GetElement(elemId);

                        if (mSettingsObj.MatchIndex == 0) // match any
                        {
                            foreach (string catBuiltInStr in mSettingsObj.ChosenItems)
                            {
                                // A member matches when its category id equals the integer value
                                // of a chosen BuiltInCategory. Members with no category never
                                // match.
                                if (null != member.Category
                                    && member.Category.Id.IntegerValue == (int)Enum.Parse(typeof(BuiltInCategory), catBuiltInStr))
                                {
                                    // Category names are kept without duplicates, so a group
                                    // holding five doors lists the door category name once.
                                    if (!ger.Categories.Contains(member.Category.Name.ToString()))
                                    {
                                        ger.Categories.Add(member.Category.Name.ToString());
                                    }
                                }
                            }
                        }
                    }

                    // Only groups with at least one matching category are counted and reported.
                    if (ger.Categories.Count > 0)
                    {
                        gcresult.BadElements.Add(ger);
                    }
                }
			}

			//All done
			if (test(gcresult.BadElements))
			{
				result.Status = CheckResult.StatusEnum.Passed;
			}
			else
			{
				result.Status = CheckResult.StatusEnum.Failed;
			}
		}

		public override void ParseReport(CheckResult result, ref string report)
		{
			//Parse the report and pass it back.
			GroupContentsResult gcResult = result as GroupContentsResult;
			// The list can be null if Run has not filled it, which is why %NumGroups% falls back
			// to "0".
			List<GCresult> badElements = gcResult.BadElements;
			if (report.Contains("%NumGroups%"))
			{
				if (null != badElements)
				{
					report = report.Replace("%NumGroups%", badElements.Count.ToString());
				}
				else
				{
					report = report.Replace("%NumGroups%", "0");
				}
			}

			if (report.Contains("%NumTarget%"))
			{
				report = report.Replace("%NumTarget%", _numTarget.ToString());
			}
			if (report.Contains("%GroupTable%"))
			{
                report = report.Replace("%GroupTable%", buildElementTable(badElements));
			}
		}

        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
            GroupContentsResult gcResult = result as GroupContentsResult;
            if (null != gcResult)
            {
                List<GCresult> badElements = gcResult.BadElements;
                if (null != badElements)
                {
					// iIndex is incremented before the comparison, so items get their own nodes
					// only while their 1-based position is below the cap.
					int iIndex = 0;
                    foreach(GCresult ger in badElements)
                    {
						iIndex++;
						if (iIndex < _maxReportedElements)
						{
							TreeNode tn = new TreeNode();
							tn.Text = string.Format("{0} {1}: ({2}={3})", CommonResources.String_Group, ger.Name, CommonResources.String_ID, ger.Id);
							tn.Tag = ger.Id;
							node.Nodes.Add(tn);
						}
						else
						{
							TreeNode tn = new TreeNode();
							// At the cap position, a single summary node with the count Count
							// minus that position replaces the remaining items, and the method
							// returns.
							int iRestOfCount = gcResult.BadElements.Count - iIndex;
							tn.Text = string.Format("{0} {1} {2}", CheckResources.String_And, iRestOfCount, CheckResources.String_MoreElementsNotReported);
							node.Nodes.Add(tn);
							return;
						}
                    }
                }
            }
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Writes one row per matching category for each group. The counter restarts for every
        /// group, so the cap applies per group rather than to the whole table.
        /// </summary>
        private static string buildElementTable(List<GCresult> badElements)
        {
            StringBuilder text = new System.Text.StringBuilder();
            text.Append(string.Format("<TABLE border=1><TR><TH>{0}<TH>{1}</TH></TH><TH>{2}</TH><TH>{3}</TH></TR>", 
                CommonResources.String_ID, 
                CheckResources.String_GroupName, 
                CheckResources.String_GroupType, 
                CheckResources.String_Category));
            foreach (GCresult ger in badElements)
            {
				int iIndex = 0;
                foreach (string cat in ger.Categories)
                {
					iIndex++;
					if (iIndex < _maxReportedElements)
					{
						text.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD></TR>", ger.Id.ToString(), ger.Name, ger.TypeName, cat);
					}
					else
					{
						// Example: with a cap of 100 and a group of 120 categories, rows are
						// written for the first 99, and the summary reports 120 - 100 + 1 = 21.
						int iRestOfCount = ger.Categories.Count - iIndex + 1;
						text.Append("<TR><TD colspan=\"4\">"+ CheckResources.String_And + " " + iRestOfCount.ToString() + " " + CheckResources.String_MoreNotReported + "</TD></TR>");
						break;
					}
				}
            }

            text.Append("</TABLE>");
            return text.ToString();
        }

		
        public override void ToXml(XmlElement parent)
        {
            base.ToXml(parent);
			//Adding the 'Details' child Element
            XmlElement detailsNode = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(detailsNode);

            // The Settings object is serialized first, and the Operator and Target elements are
            // then appended inside the same Details node.
            XmlHelper.Serialize2XmlElement(mSettingsObj, detailsNode);

            XmlNode operNode = parent.OwnerDocument.CreateElement("Operator");
            detailsNode.AppendChild(operNode);
            operNode.InnerText = _operator.ToString();

            XmlNode targetNode = parent.OwnerDocument.CreateElement("Target");
            detailsNode.AppendChild(targetNode);
            // The target is written with the invariant culture so that FromXml, which parses it
            // the same way, reads the same number on any machine.
            targetNode.InnerText = _numTarget.ToString(CultureInfo.InvariantCulture);
        }
        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);
            XmlNode operNode = checkNode.SelectSingleNode("./Details/Operator");
            if (null != operNode)
            {
                // Enum.Parse throws when the text is not an OperatorEnum member name. A missing
                // node keeps the current operator.
                _operator = (OperatorEnum)Enum.Parse(typeof(OperatorEnum), operNode.InnerText);
            }

            XmlNode targetNode = checkNode.SelectSingleNode("./Details/Target");
            if (null != targetNode)
            {
				_numTarget = Convert.ToInt32(targetNode.InnerText, CultureInfo.InvariantCulture);
			}

            XmlNode detailsNode = checkNode.SelectSingleNode("./Details");
            if (null != detailsNode)
            {
                // Settings are replaced only when a Details node exists; otherwise the defaults
                // from the constructor remain.
                mSettingsObj = XmlHelper.ReadFromXmlNode<Settings>(detailsNode);
            }
            
        }

        /// <summary>
        /// Returns true when the number of matching groups meets the operator against the target.
        /// Example: GreaterThan with a target of 0 and three matching groups gives 3 &gt; 0, so the
        /// check passes.
        /// </summary>
        protected bool test(List<GCresult> badElements)
        {
            int count = badElements.Count;
            switch (_operator)
            {
                case OperatorEnum.Equals:
                    return (count == _numTarget);
                case OperatorEnum.GreaterThan:
                    return (count > _numTarget);
                case OperatorEnum.GreaterThanOrEqual:
                    return (count >= _numTarget);
                case OperatorEnum.IsNot:
                    return (count != _numTarget);
                case OperatorEnum.LessThan:
                    return (count < _numTarget);
                case OperatorEnum.LessThanOrEqual:
                    return (count <= _numTarget);
                default:
                    // Reached only with a value outside the six declared members, for example an
                    // integer cast to OperatorEnum.
                    throw new Exception(string.Format("{0} {1}", CheckResources.String_UnknownOperator, _operator.ToString()));
            }
        }

        #endregion

        public enum OperatorEnum { Equals, GreaterThan, GreaterThanOrEqual, LessThan, LessThanOrEqual, IsNot }

        /// <summary>
        /// Orders two pairs by their keys using string CompareTo.
        /// </summary>
        static int MyComparion(KeyValuePair<string, string> kvp1, KeyValuePair<string, string> kvp2)
        {
            return kvp1.Key.CompareTo(kvp2.Key);
        }

    }
    /// <summary>
    /// Wraps a value in a Predicate that matches key/value pairs whose Value equals it, for use
    /// with List searches over pair lists such as CategoryNameList.
    /// </summary>
    public class FindIndex
    {

        private string m_Index;

        public FindIndex(string index)
        {
            m_Index = index;
        }

        public String Index
        {
            get { return m_Index; }
            set { m_Index = value; }
        }

        public Predicate<KeyValuePair<string, string>> Match
        {
            get { return new Predicate<KeyValuePair<string, string>>(IsMatch); }
        }

        /// <summary>
        /// Ordinal string equality: the match is case-sensitive, and a null index matches only null
        /// values.
        /// </summary>
        bool IsMatch(KeyValuePair<string, string> s)
        {
            if (s.Value == m_Index)
            {
                return true;
            }
            return false;
        }
    }
}
