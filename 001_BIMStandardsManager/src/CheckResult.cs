using System;
using System.Windows.Forms;
using System.Xml;

namespace BIMStandardsManager
{
    /// <summary>
    /// The add-in's half of CheckResult (the other half, shared with the results browser, reads a
    /// result back from XML): a result made for a check run on a model, and its XML.
    /// </summary>
    public partial class CheckResult
    {
        protected Check _check;
        private RevitDocument _document;

        public CheckResult(Check definition, RevitDocument document)
        {
            _check = definition;
            _document = document;
            _name = definition.Name;
            _category = definition.Category;
            _correctable = definition.Correctable;
            _correctionStatus = definition.Correctable && definition.AllowCorrection
                ? CorrectionStatusEnum.Correctable : CorrectionStatusEnum.NotCorrectable;
        }

        public Check CheckDefinition
        {
            get { return _check; }
        }

        public RevitDocument Document
        {
            get { return _document; }
        }

        /// <summary>
        /// Why the check was skipped, when it was.
        /// </summary>
        public string SkipMessage
        {
            get { return _skipMessage; }
        }

        public int FilterSize
        {
            get { return _filterSize; }
            set { _filterSize = value; }
        }

        /// <summary>
        /// Builds the item tree afresh through the check; the root node holds the result's name.
        /// </summary>
        public void BuildItemTree()
        {
            TreeNode root = new TreeNode(_name);
            _check.BuildItemTree(this, root);
            _rootItemNode = root;
        }

        /// <summary>
        /// Writes one CheckResult element, the shape FromXml reads.
        /// </summary>
        public void ToXml(XmlNode parent)
        {
            XmlDocument doc = parent.OwnerDocument;
            XmlElement elem = doc.CreateElement("CheckResult");
            parent.AppendChild(elem);
            addValue(elem, "Name", _name);
            addValue(elem, "Category", _category);
            addValue(elem, "Status", _status.ToString());
            addValue(elem, "CorrectionStatus", _correctionStatus.ToString());
            addValue(elem, "FilterSize", _filterSize.ToString());
            addValue(elem, "OutputMessage", _outputMessage ?? string.Empty);
            XmlElement items = doc.CreateElement("Items");
            elem.AppendChild(items);
            if (_rootItemNode != null)
                buildItemTreeXml(items, _rootItemNode);
        }

        private static void addValue(XmlElement parent, string name, string value)
        {
            XmlElement elem = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(elem);
            elem.InnerText = value;
        }
    }
}
