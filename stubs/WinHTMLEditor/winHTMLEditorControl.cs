// Stand-in for an outside vendor's HTML editor control (WinHTMLEditor), which no package serves. Written for this
// project, with only the members ConfiguratorWindow uses: the message HTML is edited as plain text in a multi-line
// text box, under two tool strips; the clipboard and insert commands act on that text box.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace WinHTMLEditor
{
    // The add-in's result files import this namespace without using a type from it.
    internal static class NamespaceMarker
    {
    }
}

namespace WinHTMLEditorControl
{
    public enum EnteryKeyResponses
    {
        Paragraph,
        LineBreak
    }

    public enum ScrollBarVisibility
    {
        Auto,
        None
    }

    /// <summary>
    /// The HTML element around the caret; tagName is lower-case.
    /// </summary>
    public class EditorElement
    {
        public EditorElement(string tagName)
        {
            this.tagName = tagName;
        }

        public string tagName { get; private set; }
    }

    public class winHTMLEditorControl : UserControl
    {
        public class ContextMenuShowingEventArgs : EventArgs
        {
            public bool CancelDefaultMenu { get; set; }
        }

        public event EventHandler<ContextMenuShowingEventArgs> ContextMenuShowing;

        static readonly Regex TagRegex = new Regex(@"<(/?)([a-zA-Z][a-zA-Z0-9]*)[^>]*?(/?)>");
        static readonly Regex BodyRegex = new Regex(@"<body[^>]*>(.*)</body>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly HashSet<string> VoidTags = new HashSet<string> { "br", "img", "hr", "input", "meta", "link", "col", "area", "base", "param" };

        private TextBox _textBox;
        private ToolStrip _toolStripFirst;
        private ToolStrip _toolStripSecond;
        private ContextMenuStrip _defaultMenu;

        public winHTMLEditorControl()
        {
            _textBox = new TextBox();
            _textBox.Multiline = true;
            _textBox.AcceptsReturn = true;
            _textBox.AcceptsTab = true;
            _textBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            _textBox.Dock = DockStyle.Fill;
            _textBox.Name = "htmlTextBox";

            _defaultMenu = new ContextMenuStrip();
            _defaultMenu.Items.Add("Cut", null, (s, e) => Cut());
            _defaultMenu.Items.Add("Copy", null, (s, e) => Copy());
            _defaultMenu.Items.Add("Paste", null, (s, e) => Paste());
            _defaultMenu.Items.Add("Select All", null, (s, e) => SelectAll());
            _defaultMenu.Opening += onMenuOpening;
            // Mono's TextBox brings its own ContextMenu, which would be shown instead of this one.
            _textBox.ContextMenu = null;
            _textBox.ContextMenuStrip = _defaultMenu;

            _toolStripFirst = new ToolStrip();
            _toolStripFirst.Dock = DockStyle.Top;
            _toolStripFirst.Items.Add(newButton("Cut", (s, e) => Cut()));
            _toolStripFirst.Items.Add(newButton("Copy", (s, e) => Copy()));
            _toolStripFirst.Items.Add(newButton("Paste", (s, e) => Paste()));

            _toolStripSecond = new ToolStrip();
            _toolStripSecond.Dock = DockStyle.Top;
            _toolStripSecond.Items.Add(newButton("Table", (s, e) => InsertTableDialog()));
            _toolStripSecond.Items.Add(newButton("Link", (s, e) => HyperLink()));
            _toolStripSecond.Items.Add(newButton("Image", (s, e) => InsertImage()));

            // The fill control is added first, so the two strips dock above it in order.
            this.Controls.Add(_textBox);
            this.Controls.Add(_toolStripSecond);
            this.Controls.Add(_toolStripFirst);
            this.Size = new Size(400, 250);
        }

        private static ToolStripButton newButton(string text, EventHandler click)
        {
            ToolStripButton b = new ToolStripButton(text);
            b.DisplayStyle = ToolStripItemDisplayStyle.Text;
            b.Click += click;
            return b;
        }

        private void onMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ContextMenuShowingEventArgs args = new ContextMenuShowingEventArgs();
            if (ContextMenuShowing != null)
            {
                ContextMenuShowing(this, args);
            }
            e.Cancel = args.CancelDefaultMenu;
        }

        #region Content

        public string BodyHtml
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value ?? string.Empty; }
        }

        public string DocumentHtml
        {
            get { return "<html><body>" + BodyHtml + "</body></html>"; }
            set
            {
                Match m = BodyRegex.Match(value ?? string.Empty);
                BodyHtml = m.Success ? m.Groups[1].Value : value;
            }
        }

        public string BodyText
        {
            get { return WebUtility.HtmlDecode(TagRegex.Replace(BodyHtml, string.Empty)); }
            set { BodyHtml = WebUtility.HtmlEncode(value ?? string.Empty); }
        }

        public bool ReadOnly
        {
            get { return _textBox.ReadOnly; }
            set { _textBox.ReadOnly = value; }
        }

        public bool WordWrap
        {
            get { return _textBox.WordWrap; }
            set { _textBox.WordWrap = value; }
        }

        public ToolStrip EditorToolStripFirst
        {
            get { return _toolStripFirst; }
        }

        public ToolStrip EditorToolStripSecond
        {
            get { return _toolStripSecond; }
        }

        // Set by the designer; kept but not used by this stand-in.
        public string BaseURL { get; set; }
        public string BackgroundImagePath { get; set; }
        public string Charset { get; set; }
        public string DocumentTitle { get; set; }
        public string LicenseKey { get; set; }
        public string ToolbarConfigXML { get; set; }
        public Color BodyColor { get; set; }
        public string BodyStyle { get; set; }
        public string LanguageCulture { get; set; }
        public bool OutputXHTML { get; set; }
        public EnteryKeyResponses EnterKeyResponse { get; set; }
        public ScrollBarVisibility ScrollBars { get; set; }

        /// <summary>
        /// The innermost element open at the caret (or the tag the caret is inside), or null.
        /// </summary>
        public EditorElement ActiveHtmlElement
        {
            get
            {
                string text = BodyHtml;
                int caret = Math.Min(_textBox.SelectionStart, text.Length);
                Stack<string> open = new Stack<string>();
                foreach (Match m in TagRegex.Matches(text))
                {
                    if (m.Index >= caret)
                    {
                        break;
                    }
                    string name = m.Groups[2].Value.ToLowerInvariant();
                    if (m.Index + m.Length > caret)
                    {
                        // The caret is inside this tag's own text.
                        return new EditorElement(name);
                    }
                    if (m.Groups[1].Value == "/")
                    {
                        // A closing tag closes its element and any left open inside it.
                        if (open.Contains(name))
                        {
                            while (open.Pop() != name)
                            {
                            }
                        }
                    }
                    else if (m.Groups[3].Value != "/" && !VoidTags.Contains(name))
                    {
                        open.Push(name);
                    }
                }
                return open.Count > 0 ? new EditorElement(open.Peek()) : null;
            }
        }

        #endregion

        #region Commands

        public bool QueryCommandEnabled(string command)
        {
            switch (command)
            {
                case "Cut":
                    return !ReadOnly && _textBox.SelectionLength > 0;
                case "Copy":
                    return _textBox.SelectionLength > 0;
                case "Paste":
                    return !ReadOnly && Clipboard.ContainsText();
                default:
                    return true;
            }
        }

        public void Cut()
        {
            _textBox.Cut();
        }

        public void Copy()
        {
            _textBox.Copy();
        }

        public void Paste()
        {
            _textBox.Paste();
        }

        public void SelectAll()
        {
            _textBox.Focus();
            _textBox.SelectAll();
        }

        /// <summary>
        /// Replaces the selection (or inserts at the caret) with the text.
        /// </summary>
        public void InsertText(string text)
        {
            _textBox.SelectedText = text ?? string.Empty;
        }

        public void InsertTableDialog()
        {
            InsertText("<table border=\"1\"><tr><td>&nbsp;</td><td>&nbsp;</td></tr><tr><td>&nbsp;</td><td>&nbsp;</td></tr></table>");
        }

        public void HyperLink()
        {
            string label = _textBox.SelectionLength > 0 ? _textBox.SelectedText : "link";
            InsertText("<a href=\"http://\">" + label + "</a>");
        }

        public void TableCellEditor()
        {
            InsertText("<td>&nbsp;</td>");
        }

        public void InsertImage()
        {
            InsertText("<img src=\"\" alt=\"\" />");
        }

        #endregion
    }
}
