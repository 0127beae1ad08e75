/*
 * Validates and evaluates a boolean expression written over named checks, such as "[A] AND NOT
 * [B]". CheckValidation trims the UI text and checks that parentheses and brackets balance. It
 * then splits out each bracketed name, resolves it to a check ID through the session's condition
 * list, and rewrites the text into Expression with numbered placeholders "[{0}]", "[{1}]" in the
 * same order as ConditionIDs. Evaluate runs each referenced check, puts true or false in place of
 * its placeholder, turns the keywords into C# operators and hands the string to BoolEvaluator.
 * ReconstructExpression prunes IDs whose checks are gone, and the static helpers show message
 * boxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager
{
    /// <summary>
    /// Expression and ConditionIDs hold the stored form, which is placeholders plus IDs in matching
    /// order. ExpressionUI is excluded from XML serialization, so names are not persisted and
    /// checks are found again by ID.
    /// </summary>
    public class Conditioner
    {
        public enum OperatorEnum
        {
            [Description("")]
            Only,
            And,
            Or
        };

        private string mExpression;
        public string Expression
        {
            get { return mExpression; }
            set { mExpression = value; }
        }

        private List<string> mConditionIDs;
        public List<string> ConditionIDs
        {
            get { return mConditionIDs; }

            set { mConditionIDs = value; }
        }

        private string mExpressionUI;
        [System.Xml.Serialization.XmlIgnore]
        public string ExpressionUI
        {
            get
            {
                return mExpressionUI;
            }
            set
            {
                mExpressionUI = value;
            }
        }

        private string mCSharpExpression;
        /// <summary>
        /// Pairs each bracketed text as written in ExpressionUI (the key, brackets included) with
        /// its trimmed name (the value). It stays null until ParseOutConditionNames runs.
        /// </summary>
        private List<KeyValuePair<string, string>> mConditionExpNamePairs;

        public Conditioner()
        {
            Initialize();            
        }

        /// <summary>
        /// The expression must not be null, because it is trimmed here. CheckValidation must still
        /// be called before Evaluate, since until then Expression is empty and Evaluate returns
        /// true.
        /// </summary>
        public Conditioner(string expression)
        {
            Initialize();
            mExpressionUI = expression.Trim();
        }

        /// <summary>
        /// Both constructors go through here, so every string field starts empty rather than null.
        /// </summary>
        private void Initialize()
        {
            mCSharpExpression = mExpression = mExpressionUI = string.Empty;
            mConditionIDs = new List<string>();           
        }

        /// <summary>
        /// Only the counts are compared, so "a)(b" passes. The patterns are escaped because
        /// NumberOfOccurrences treats its argument as a regular expression.
        /// </summary>
        private void CheckMatching()
        {
            if (NumberOfOccurrences(mExpressionUI, "\\(") != NumberOfOccurrences(mExpressionUI, "\\)"))
            {
                throw new ConditionerException(ExceptionResources.String_ParenthesesDoNotBalanceInTheExpression);
            }
            if (NumberOfOccurrences(mExpressionUI, "\\[") != NumberOfOccurrences(mExpressionUI, "\\]"))
            {
                throw new ConditionerException(ExceptionResources.String_BraketsDoNotBalanceInTheExpression);
            }            
        }

        /// <summary>
        /// Cuts the text at the first '[' and splits it on '['. Each piece must contain ']', and
        /// the text up to that bracket becomes a name. For "[ Walls ] OR [Doors]" the pieces are "
        /// Walls ] OR " and "Doors]", giving keys "[ Walls ]" and "[Doors]" with names "Walls" and
        /// "Doors". A piece with no ']' throws, and a name written twice yields two pairs.
        /// </summary>
        private void ParseOutConditionNames()
        {
            mConditionExpNamePairs = new List<KeyValuePair<string, string>>();
            // These are reset on each call, so a repeated CheckValidation does not append to IDs
            // left from an earlier run.
            mConditionIDs = new List<string>();

            string str = mExpressionUI;

            int openBraketIdx = mExpressionUI.IndexOf('[');
            if (openBraketIdx == -1)
            {
                return;
            }
            str = str.Substring(openBraketIdx);

            string[] items = str.Split(new[] { '[' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in items)
            {
                int i = item.IndexOf(']');
                if (i == -1)
                {
                    throw new ConditionerException(ExceptionResources.String_InappropriateExpression + item);
                }
                string expression = "[" + item.Substring(0, i + 1);
                string condtionName = expression.Substring(1, expression.Length - 2).Trim();
                mConditionExpNamePairs.Add(new KeyValuePair<string, string>(expression, condtionName));
            }
        }

        /// <summary>
        /// Adds one ID per pair, in pair order, so ConditionIDs[i] belongs to placeholder i. An
        /// unknown name throws from GetCheckIDFromName.
        /// </summary>
        private void PopulateConditionIDs()
        {
            foreach (var pair in mConditionExpNamePairs)
            {
                string id = GetCheckIDFromName(pair.Value);
                if (id == string.Empty)
                {
                    throw new ConditionerException(string.Format(ExceptionResources.String_ConditionNameDoesNotExist, pair.Value));
                }
                mConditionIDs.Add(id);
            }
        }

        /// <summary>
        /// Each keyword must be upper case and, except NOT, have a space on each side. A space is
        /// put in front before " NOT" is replaced, so a leading NOT is also caught. Example: "true
        /// AND NOT false" becomes "true &amp;&amp; ! false".
        /// </summary>
        private void ReplaceLogicalOperators()
        {
            mCSharpExpression = mCSharpExpression.Replace(" XOR ", " ^ ");
            mCSharpExpression = mCSharpExpression.Replace(" AND ", " && ");
            mCSharpExpression = mCSharpExpression.Replace(" OR ", " || ");
            mCSharpExpression = (" " + mCSharpExpression).Replace(" NOT", " !").Trim();
        }

        /// <summary>
        /// Placeholder i is replaced by the lower-cased result of running ConditionIDs[i], so
        /// "[{0}] OR [{1}]" might become "true OR false". Every listed check is run, with no
        /// short-circuiting.
        /// </summary>
        private void RunConditions()
        {
            for (int i = 0; mConditionIDs != null && i < mConditionIDs.Count; i++)
            {
                mCSharpExpression = mCSharpExpression.Replace(Enclose(ConditionPlaceHolder(i)),
                    RunCondition(mConditionIDs[i]).ToString().ToLower());
            }
        }

        /// <summary>
        /// Builds a result object of the check's ResultsType through a constructor taking the check
        /// and the current model. It then prepares the check on that model and runs it. Any status
        /// other than Failed or ERROR counts as true, and an ID not in the session list throws.
        /// </summary>
        private bool RunCondition(string id)
        {
            var list = SessionManager.GetInstance().AllConditions;
            foreach (Check condition in list)
            {
                if (condition.ID == id)
                {
                    var result = (CheckResult)Activator.CreateInstance(condition.ResultsType, condition, SessionManager.GetInstance().CurrentModel);
                    condition.Prepare(SessionManager.GetInstance().CurrentModel);
                    condition.Run(result);                    
                    return result.Status != CheckResult.StatusEnum.Failed && result.Status != CheckResult.StatusEnum.ERROR;
                }
            }
            throw new ConditionerException(string.Format(ExceptionResources.String_ConditionIDDoesNotExist, id));
        }

        /// <summary>
        /// Returns the ID of the first check whose name matches exactly, and throws when none
        /// matches.
        /// </summary>
        private string GetCheckIDFromName(string name)
        {
            var list = SessionManager.GetInstance().AllConditions;
            foreach (Check condition in list)
            {
                if (condition.Name == name)
                {
                    return condition.ID;
                }
            }
            throw new ConditionerException(string.Format(ExceptionResources.String_ConditionNameDoesNotExist, name));
        }

        /// <summary>
        /// Unlike the lookup by name, an unknown ID does not throw here; the ID is returned with a
        /// suffix taken from the resources.
        /// </summary>
        private string GetCheckNameFromID(string id)
        {
            var list = SessionManager.GetInstance().AllConditions;
            foreach (Check condition in list)
            {
                if (condition.ID == id)
                {
                    return condition.Name;
                }
            }
            return id + ExceptionResources.String_NOT_EXIST;
        }

        /// <summary>
        /// Replaces every occurrence of the i-th key with "[{i}]", so "[ Walls ] OR [Doors]"
        /// becomes "[{0}] OR [{1}]". When a name is written twice, all its occurrences take the
        /// first index, and the second index has no placeholder left.
        /// </summary>
        private void ConstructExpression()
        {
            mExpression = mExpressionUI;
            for (int i = 0; mConditionExpNamePairs != null && i < mConditionExpNamePairs.Count; i++)
            {
                var pair = mConditionExpNamePairs[i];
                string origialStr = pair.Key;
                mExpression = mExpression.Replace(origialStr, Enclose(ConditionPlaceHolder(i)));
            }
        }

        private string Enclose(string holder)
        {
            return ("[" + holder + "]");
        }

        private string ConditionPlaceHolder(int i)
        {
            string holder = "{" + i.ToString() + "}";
            return holder;
        }

        /// <summary>
        /// An empty UI text returns early and leaves Expression and ConditionIDs as they were. Each
        /// later step can throw ConditionerException, and a failure stops the sequence before
        /// Expression is rewritten.
        /// </summary>
        public void CheckValidation()
        {
            mExpressionUI = mExpressionUI.Trim();
            if (mExpressionUI == string.Empty)
            {
                return;
            }
            CheckMatching();
            ParseOutConditionNames();
            PopulateConditionIDs();
            ConstructExpression();
        }

        /// <summary>
        /// An empty stored expression counts as true, and no check is run. The work is done on a
        /// copy in mCSharpExpression, so Expression keeps its placeholders for the next call.
        /// </summary>
        public bool Evaluate()
        {
            if (mExpression.Trim() == string.Empty)
            {
                return true;
            }
            mCSharpExpression = mExpression;
            RunConditions();
            ReplaceLogicalOperators();
            bool result = false;
            BoolEvaluator evaluator = new BoolEvaluator(mCSharpExpression);
            result = evaluator.Evaluate();
            return result;
        }        

        /// <summary>
        /// Drops references to checks that no longer exist in the session. Only one or two IDs are
        /// handled; with more, nothing changes. With two IDs where the first is missing, the whole
        /// expression is cleared even if the second still exists.
        /// </summary>
        public void ReconstructExpression()
        {
            if (mConditionIDs == null || mConditionIDs.Count == 0)
            {
                return;
            }

            var allChecks = SessionManager.GetInstance().AllConditions;
            if (mConditionIDs.Count == 1)
            {
                if (allChecks.Find(c => c.ID == mConditionIDs[0]) == null)
                {
                    mConditionIDs.Clear();
                    mExpression = string.Empty;
                }
                return;
            }

            if (mConditionIDs.Count == 2)
            {
                List<string> removeIDList = new List<string>();
                foreach (string id in mConditionIDs)
                {
                    if (allChecks.Find(c => c.ID == id) == null)
                    {
                        removeIDList.Add(id);
                    }
                }

                if (removeIDList.Count == 2)
                {
                    mConditionIDs.Clear();
                    mExpression = string.Empty;
                    return;
                }

                if (removeIDList.Count == 1)
                {
                    if (removeIDList[0] == mConditionIDs[0])
                    {
                        mConditionIDs.Clear();
                        mExpression = string.Empty;
                        return;
                    }
                    // When only the second check is missing, its placeholder and any NOT in front
                    // of it are removed, then the operator words. XOR is removed before OR, so no
                    // stray "X" is left. Example: "[{0}] AND NOT [{1}]" becomes "[{0}]  ", and the
                    // trailing spaces are trimmed when it is evaluated.
                    if (removeIDList[0] == mConditionIDs[1])
                    {
                        mConditionIDs.RemoveAt(1);
                        mExpression = System.Text.RegularExpressions.Regex.Replace(mExpression,
                            "NOT\\s*" + System.Text.RegularExpressions.Regex.Escape(Enclose(ConditionPlaceHolder(1))), string.Empty);
                        mExpression = mExpression.Replace(Enclose(ConditionPlaceHolder(1)), string.Empty);
                        mExpression = mExpression.Replace("XOR", string.Empty);
                        mExpression = mExpression.Replace("AND", string.Empty);
                        mExpression = mExpression.Replace("OR", string.Empty);
                    }
                }
            }

            return;
        }

        /// <summary>
        /// toSearch is a regular expression pattern, not literal text. Null or empty input on
        /// either side gives 0.
        /// </summary>
        public static int NumberOfOccurrences(string content, string toSearch)
        {
            if (string.IsNullOrEmpty(content) || string.IsNullOrEmpty(toSearch))
            {
                return 0;
            }
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(toSearch);
            var matches = regex.Matches(content);
            return matches.Count;
        }

        /// <summary>
        /// These dialogs all use the fixed "Model Review" caption and, when shown without an
        /// owner, the DefaultDesktopOnly option.
        /// </summary>
        public static void ShowInformation(string msg)
        {
            MessageBox.Show(msg, "Model Review",
              MessageBoxButtons.OK, MessageBoxIcon.Information,
              MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        public static void ShowError(IWin32Window owner, string msg)
        {
            // (MessageBoxOptions)0 sets no options, so when an owner is given the box is shown
            // modal to that window.
            MessageBox.Show(owner, msg, "Model Review",
              MessageBoxButtons.OK, MessageBoxIcon.Error,
              MessageBoxDefaultButton.Button1, owner == null ? MessageBoxOptions.DefaultDesktopOnly : (MessageBoxOptions)0);
        }

        public static void ShowInformation(IWin32Window owner, string msg)
        {
            MessageBox.Show(owner, msg, "Model Review",
              MessageBoxButtons.OK, MessageBoxIcon.Information,
              MessageBoxDefaultButton.Button1, owner == null ? MessageBoxOptions.DefaultDesktopOnly : (MessageBoxOptions)0);
        }

        public static void ShowError(string msg)
        {
            MessageBox.Show(msg, "Model Review",
              MessageBoxButtons.OK, MessageBoxIcon.Error,
              MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

    }
}
