/*
 * Holds the outcome of one named check: a pass/fail status, whether the problem can be or was
 * corrected, timing, a multi-line output message, and a tree of affected items held as WinForms
 * TreeNodes. The status and correction values are plain settable state that callers fill in, and
 * StatusDisplay turns the status into a localized label. StartTimer and StopTimer bracket a run to
 * produce ElapsedTime. FromXml rebuilds a result from an XML element, recursing through nested
 * Item elements with addTreeItem, while buildItemTreeXml writes a TreeNode tree back out in that
 * same Item shape.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager
{
    public partial class CheckResult
    {


        /// <summary>
        /// Only the name is set here; Status starts as UNKNOWN and CorrectionStatus as
        /// NotCorrectable, the first member of each enum, and the filter size starts at 1.
        /// </summary>
        public CheckResult(string name)
        {
            _name = name;
        }

        public enum StatusEnum
        {
            UNKNOWN,
            Passed,
            Failed,
            ReportOnly,
            Skipped,
            ERROR
        }

        public enum CorrectionStatusEnum
        {
            NotCorrectable,
            Correctable,
            Corrected,
            UnableToCorrect
        }

        /// <summary>
        /// Flags lets run modes combine: Interactive | Batch is 3, and None (0) means neither mode.
        /// </summary>
        [Flags]
        public enum CheckRunMode
        {
            None = 0,
            Interactive = 1,
            Batch = 2
        }

        private string _name;
        private string _category;
        protected bool _correctable;
        private CorrectionStatusEnum _correctionStatus;
        protected StatusEnum _status;
        protected string _outputMessage;
        /// <summary>
        /// Starts at 1; FromXml overwrites it when a FilterSize element exists.
        /// </summary>
        private int _filterSize = 1;
        private bool _triedCorrection;
        private TimeSpan _elapsedTime;
        private DateTime _startTime;

        /// <summary>
        /// Full, multi-lined output message for this check.
        /// </summary>
        public string OutputMessage
        {
            get { return _outputMessage; }
            set { _outputMessage = value; }
        }

        /// <summary>
        /// SkipCheck stores its reason here, kept apart from OutputMessage.
        /// </summary>
        private string _skipMessage = string.Empty;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public StatusEnum Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public string StatusDisplay
        {
            get
            {
                try
                {
                    // Looks up a localized label keyed by the enum name, such as "Passed"; any
                    // exception from the lookup falls back to that raw name.
                    return OurResManager.OurResManager.ReadEnumLocalizableString<StatusEnum>(this._status.ToString(), "ModelReview");
                }
                catch
                {
                    return this._status.ToString();
                }
            }
        }

        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        public bool TriedCorrection
        {
            get { return _triedCorrection; }
            set { _triedCorrection = value; }
        }

        public TimeSpan ElapsedTime
        {
            get { return _elapsedTime; }
        }

        /// <summary>
        /// Root of the item tree; FromXml sets it from the first child of Items, and
        /// buildItemTreeXml walks a tree recursively.
        /// </summary>
        protected TreeNode _rootItemNode;
        public TreeNode ItemsNode
        {
            get { return _rootItemNode; }
            set { _rootItemNode = value; }
        }
        public CorrectionStatusEnum CorrectionStatus
        {
            get
            {
                return _correctionStatus;
            }
            set { _correctionStatus = value; }
        }

        /// <summary>
        /// Must come before StopTimer; StopTimer with no earlier StartTimer measures from
        /// DateTime.MinValue.
        /// </summary>
        public void StartTimer()
        {
            _startTime = DateTime.Now;
        }

        public void StopTimer()
        {
            _elapsedTime = DateTime.Now - _startTime;
        }

        public void SkipCheck(string msg)
        {
            // Changes only the status; correction status and output message keep their current
            // values.
            _status = StatusEnum.Skipped;
            _skipMessage = msg;
        }
        /// <summary>
        /// Name, Category and OutputMessage elements must exist, since their InnerText is read with
        /// no null check and a missing one throws NullReferenceException. Status and
        /// CorrectionStatus are optional, but when present must hold an exact enum member name or
        /// Enum.Parse throws.
        /// </summary>
        public void FromXml(System.Xml.XmlNode checkNode)
        {
            XmlNode node;
            node = checkNode.SelectSingleNode("./Name");
            _name = node.InnerText;
            node = checkNode.SelectSingleNode("./Category");
            _category = node.InnerText;
            node = checkNode.SelectSingleNode("./Status");
            if (node != null)
                _status = (StatusEnum)Enum.Parse(typeof(StatusEnum), node.InnerText);
            node = checkNode.SelectSingleNode("./CorrectionStatus");
            if (node != null)
                _correctionStatus = (CorrectionStatusEnum)Enum.Parse(typeof(CorrectionStatusEnum), node.InnerText);
            node = checkNode.SelectSingleNode("./FilterSize");
            // TryParse writes its out argument even when parsing fails, so a FilterSize of "abc"
            // leaves 0 here rather than the default 1.
            if (node != null)
                int.TryParse(node.InnerText, out _filterSize);
            node = checkNode.SelectSingleNode("./OutputMessage");
            _outputMessage = node.InnerText;
            node = checkNode.SelectSingleNode("./Items");
            if (node != null)
            {
                // Only the first child of Items becomes the root; any further children are
                // ignored.
                if (node.ChildNodes.Count >= 1)
                {
                    addTreeItem(node.ChildNodes[0], null);
                }
            }
        }

        /// <summary>
        /// Appends one Item element with a Text attribute and, when Tag is set, a Tag attribute
        /// holding Tag.ToString(); child nodes nest as Item elements inside it, the shape
        /// addTreeItem reads.
        /// </summary>
        private void buildItemTreeXml(XmlNode parent, TreeNode node)
        {
            XmlDocument doc = parent.OwnerDocument;
            XmlElement elem = doc.CreateElement("Item");
            parent.AppendChild(elem);
            XmlAttribute itemText = doc.CreateAttribute("Text");
            itemText.InnerText = node.Text;
            elem.Attributes.Append(itemText);
            if (node.Tag != null)
            {
                XmlAttribute itemData = doc.CreateAttribute("Tag");
                itemData.InnerText = node.Tag.ToString();
                elem.Attributes.Append(itemData);
            }
            if (node.Nodes.Count > 0)
            {
                foreach (TreeNode childNode in node.Nodes)
                {
                    buildItemTreeXml(elem, childNode);
                }
            }
        }

        /// <summary>
        /// Every Item needs a Text attribute or the indexer returns null and this throws. Tag
        /// attributes are not read, so a round trip through buildItemTreeXml restores only the
        /// text. A null parent marks the root call.
        /// </summary>
        private void addTreeItem(XmlNode itemNode, TreeNode parentNode)
        {
            TreeNode node = new TreeNode(itemNode.Attributes["Text"].InnerText);
            if (parentNode == null)
                _rootItemNode = node;
            else
                parentNode.Nodes.Add(node);
            // The relative path picks only direct Item children; deeper levels are reached by the
            // recursive call.
            XmlNodeList items = itemNode.SelectNodes("./Item");
            if (items != null)
            {
                foreach (XmlNode childNode in items)
                {
                    addTreeItem(childNode, node);
                }
            }
        }

    }//end object


}
