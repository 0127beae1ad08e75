/*
 * Tests the check file editor (ConfiguratorWindow), its conditions window, and the profile,
 * expression tester and import windows. They also test every check type's detail and filter
 * controls. The windows are used as a user would: menu items are clicked with PerformClick, and
 * controls are focused and edited. Their private fields and methods are reached by name through
 * reflection (field, call). messages runs an action while a 20 ms timer closes or answers every
 * modal form. It collects the text of each message box and fills in file dialogs through private
 * members of the WinForms implementation in use. inEditor shows a fresh editor, runs a test in it,
 * and clears IsDirty before closing it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using BIMStandardsManager;
using BIMStandardsManager.Checks;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Windows;
using BIMStandardsManager.Windows.CheckDetailControls;
using BIMStandardsManager.Windows.FilterControls;
using Xunit;

namespace ModelReview.Tests
{
    /// <summary>
    /// The check file editor (the configure command's window) and the windows it opens.
    /// </summary>
    public class EditorTests
    {
        private static T field<T>(object owner, string name)
        {
            // GetField returns null for a name that does not exist, so a misspelt field fails here
            // with a NullReferenceException, not a clear message.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        private static void call(object owner, string name, params object[] args)
        {
            // GetMethod throws AmbiguousMatchException if the name is overloaded, and Invoke needs
            // args to match the parameters in count and type.
            owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args);
        }

        /// <summary>The Add menu's entry for a check type, under its category.</summary>
        private static ToolStripMenuItem addMenuEntry(Form window, Type checkType)
        {
            // The Add menu holds one submenu per category, each listing CheckClassMenuItem
            // entries. First throws InvalidOperationException when no entry has the type.
            return field<ToolStripMenuItem>(window, "addToolStripMenuItem").DropDownItems.OfType<ToolStripMenuItem>()
                .SelectMany(category => category.DropDownItems.OfType<CheckClassMenuItem>()).First(item => item.CheckType == checkType);
        }

        /// <summary>
        /// Runs the action. A file dialog it shows is handed to answer, which gives the file name to
        /// enter or null to cancel; other dialogs and message boxes are closed. Returns the messages.
        /// </summary>
        private static List<string> messages(Action action, Func<FileDialog, string> answer = null)
        {
            List<string> shown = new List<string>();
            // The action blocks while it shows a modal form, so the ticks run inside that form's
            // message loop. Disposing the timer after the action returns stops them.
            using (Timer dismiss = new Timer { Interval = 20 })
            {
                dismiss.Tick += delegate
                {
                    // ToList takes a copy, because closing a form changes OpenForms while it is
                    // being walked.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        // A message box's text is recorded before the box is closed, so the
                        // returned list keeps the order in which boxes appeared.
                        if (box.GetType().Name == "MessageBoxForm")
                            shown.Add(field<string>(box, "msgbox_text"));
                        // Only file dialogs are given to answer, so a test whose action opens one
                        // must pass answer. Otherwise the call fails on null.
                        string name = box.GetType().Name == "DialogForm" ? answer(field<FileDialog>(box, "owner")) : null;
                        if (name == null)
                            box.Close();
                        else
                        {
                            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(field<FileDialog>(box, "owner"))).Text = name;
                            box.AcceptButton.PerformClick();
                        }
                    }
                };
                dismiss.Start();
                action();
            }
            return shown;
        }

        [Fact]
        public void ACheckFileMadeInTheEditorIsSavedAndReadBack()
        {
            // As CommandConfig opens the window on the active model; File > Open (past its dialog) then opens an empty check file.
            SessionManager sm = new SessionManager();
            // The session is given the active example model and the host, as the comment above
            // says CommandConfig does.
            sm.CurrentModel = new RevitDocument(TestHost.OpenExample(), TestHost.UIApp);
            sm.Application = TestHost.UIApp;
            string file = Path.Combine(TestHost.TempFolder(), "new.bcf");
            // An empty check file is written first, so openFile has a real file to load and later
            // save into.
            new SessionManager(true).WriteChecks(file);
            ConfiguratorWindow window = new ConfiguratorWindow();
            window.SetSessionManager(sm);
            window.Show(TestHost.HostWindow);
            try
            {
                // openFile is called directly, skipping the Open dialog.
                call(window, "openFile", file);
                addMenuEntry(window, typeof(UnPlacedRooms)).PerformClick();
                addMenuEntry(window, typeof(ModelName)).PerformClick();
                Assert.True(window.IsDirty);

                // The new check is selected: its panels are shown in the tabs.
                Check shown = sm.AllChecks[1];
                Assert.IsType(shown.DetailControl, Assert.Single(field<TabPage>(window, "tabDetails").Controls.Cast<Control>()));
                Assert.IsType(shown.Filter.GetUIControl(), Assert.Single(field<TabPage>(window, "tabFilter").Controls.Cast<Control>()));

                // Identity and fail message edited in their controls; leaving a field writes it into the check. Then File > Save.
                TextBox name = field<TextBox>(window, "tbName");
                window.ActiveControl = name;
                name.Text = "Model is named";
                CheckBox reportOnly = field<CheckBox>(window, "cbReportOnly");
                window.ActiveControl = reportOnly;
                reportOnly.Checked = true;
                TextBox notes = field<TextBox>(window, "tbNotes");
                window.ActiveControl = notes;
                notes.Text = "by the editor";
                // The HTML editor is set directly. Focus then moves to the grid so the last edited
                // field is left before File > Save.
                field<WinHTMLEditorControl.winHTMLEditorControl>(window, "winHTMLEditorControl2").BodyHtml = "<B>%CheckName%</B> is wrong";
                window.ActiveControl = field<DataGridView>(window, "dataGridView1");
                field<ToolStripMenuItem>(window, "saveToolStripMenuItem").PerformClick();
                Assert.False(window.IsDirty);
            }
            finally
            {
                // Clearing IsDirty in finally lets Close go ahead without the unsaved-changes box,
                // even when an assertion failed.
                window.IsDirty = false;
                window.Close();
            }

            // The file is read back into a separate session, so nothing reaches it except what was
            // written.
            SessionManager read = TestHost.Session(TestHost.OpenExample());
            read.ReadChecks(file);
            Assert.Equal(new[] { typeof(UnPlacedRooms), typeof(ModelName) }, read.AllChecks.Select(c => c.GetType()));
            Check edited = read.AllChecks[1];
            Assert.Equal(new object[] { "Model is named", true, "by the editor", "<B>%CheckName%</B> is wrong" },
                new object[] { edited.Name, edited.ReportOnly, edited.Notes, edited.OutputMessageFailed });
            // The unplaced rooms check, which was not edited, is expected to carry the Cleanup
            // category.
            Assert.Equal(CheckAttributeHelper.GetResourceCategoryName("Cleanup"), read.AllChecks[0].Category);
        }

        /// <summary>
        /// Opens the editor on a fresh example model as CommandConfig does, runs the test in it and
        /// closes it without the unsaved-changes prompt.
        /// </summary>
        private static void inEditor(Action<ConfiguratorWindow, SessionManager> test)
        {
            SessionManager sm = TestHost.Session(TestHost.OpenExample());
            ConfiguratorWindow window = new ConfiguratorWindow();
            window.SetSessionManager(sm);
            window.Show(TestHost.HostWindow);
            try
            {
                test(window, sm);
            }
            finally
            {
                // Without this, Close on a dirty editor would show the unsaved-changes box and
                // block the test.
                window.IsDirty = false;
                window.Close();
            }
        }

        /// <summary>Conditions > Edit in the editor.</summary>
        private static ConditionsWindow openConditions(ConfiguratorWindow window)
        {
            // Conditions > Edit opens the conditions window, which the editor exposes as
            // ConditionForm.
            field<ToolStripMenuItem>(window, "editToolStripMenuItem1").PerformClick();
            return window.ConditionForm;
        }

        /// <summary>Adds two of the window's checks or conditions, selects the first and types its name.</summary>
        private static void nameTheFirstOfTwo(Form window, Type first, Type second, string name)
        {
            // This works for both windows because each has fields named addToolStripMenuItem,
            // dataGridView1 and tbName.
            addMenuEntry(window, first).PerformClick();
            addMenuEntry(window, second).PerformClick();
            DataGridView grid = field<DataGridView>(window, "dataGridView1");
            // Row 0 holds the first of the two items added.
            grid.CurrentCell = grid[0, 0];
            TextBox box = field<TextBox>(window, "tbName");
            window.ActiveControl = box;
            box.Text = name;
            // Moving the focus back to the grid leaves the name box, which is what writes the
            // typed name.
            window.ActiveControl = grid;
        }

        [Fact]
        public void AnIdentityEditReachesOnlyTheShownCheckOrCondition()
        {
            inEditor((window, sm) =>
            {
                nameTheFirstOfTwo(window, typeof(UnPlacedRooms), typeof(ModelName), "Rooms placed");
                // The second check keeps its default name from the resources, so the edit reached
                // only the row that was shown.
                Assert.Equal(new[] { "Rooms placed", CheckAttributeHelper.GetResourceCheckName("Model Name") }, sm.AllChecks.Select(c => c.Name));
                nameTheFirstOfTwo(openConditions(window), typeof(ModelName), typeof(ModelType), "Is example");
                // Conditions live in AllConditions, apart from the checks, and follow the same
                // rule.
                Assert.Equal(new[] { "Is example", CheckAttributeHelper.GetResourceCheckName("Model Type") }, sm.AllConditions.Select(c => c.Name));
            });
        }

        [Fact]
        public void FileSaveValidatesTheDetailsAsLeavingTheirTabDoes()
        {
            string file = Path.Combine(TestHost.TempFolder(), "new.bcf");
            new SessionManager(true).WriteChecks(file);
            // The file's text is kept, to prove later that a refused save does not change it.
            string written = File.ReadAllText(file);
            inEditor((window, sm) =>
            {
                call(window, "openFile", file);
                addMenuEntry(window, typeof(NumberOfRooms)).PerformClick();
                field<TabControl>(window, "tabControl1").SelectedTab = field<TabPage>(window, "tabDetails");
                TextBox target = (TextBox)window.Controls.Find("tbTarget", true)[0];
                window.ActiveControl = target;
                target.Text = "abc";
                // Each refusal is expected to show two boxes, in this order: the decimal-value
                // message, then the check-details error.
                string[] refused = { ExceptionResources.String_PleaseEnterDecimalValue, ExceptionResources.String_ErrorWithCheckDetails };
                // Calling OnMenuActivate on the menu strip copies what opening the menu bar does.
                // Here that alone shows the validation messages.
                Assert.Equal(refused, messages(() => call(field<MenuStrip>(window, "menuStrip1"), "OnMenuActivate", EventArgs.Empty)));
                Assert.Equal(refused, messages(() => field<ToolStripMenuItem>(window, "saveToolStripMenuItem").PerformClick()));
                Assert.Equal(written, File.ReadAllText(file));

                // Ctrl+S opens no menu: the save itself validates again, refusing the same value and saving a corrected one.
                Action ctrlS = () => Assert.True((bool)typeof(Form).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(window, new object[] { Message.Create(target.Handle, 0x100, IntPtr.Zero, IntPtr.Zero), Keys.Control | Keys.S }));
                Assert.Equal(refused, messages(ctrlS));
                Assert.Equal(written, File.ReadAllText(file));
                target.Text = "5";
                Assert.Empty(messages(ctrlS));
                // Once corrected, the save goes through, and the file's Target element holds 5.
                Assert.Equal("5", XDocument.Load(file).Descendants("Target").Single().Value);
            });
        }

        [Fact]
        public void AMenuCommandWritesTheIdentityControlHoldingTheFocus()
        {
            string file = Path.Combine(TestHost.TempFolder(), "Example.bcf");
            File.Copy(Path.Combine(TestHost.Folder, "Standards", "Example.bcf"), file);
            // Rows are picked so that each control applies to the check shown: row 7's check
            // allows correction.
            string cleanup = CheckAttributeHelper.GetResourceCategoryName("Cleanup");
            // Each control is edited while it holds the focus, then File > Save is chosen with the mouse.
            // Row 0 is a model name check, row 7 a correctable duplicate elements check.
            var edits = new (int row, string control, Action<Control> edit, string element, string saved)[]
            {
                (0, "tbName", c => c.Text = "Model named", "Name", "Model named"),
                (0, "cbCategory", c => c.Text = cleanup, "Category", cleanup),
                (0, "tbNotes", c => c.Text = "hello notes", "Notes", "hello notes"),
                (0, "cbEnabled", c => ((CheckBox)c).Checked = false, "Enabled", "False"),
                (0, "cbReportOnly", c => ((CheckBox)c).Checked = true, "ReportOnly", "True"),
                (7, "cbAllowCorrection", c => ((CheckBox)c).Checked = false, "AllowCorrection", "False"),
            };
            inEditor((window, sm) =>
            {
                call(window, "openFile", file);
                DataGridView grid = field<DataGridView>(window, "dataGridView1");
                foreach (var edit in edits)
                {
                    // Selecting the row shows that check in the identity controls before one of
                    // them takes the focus.
                    grid.CurrentCell = grid[0, edit.row];
                    Control control = field<Control>(window, edit.control);
                    Assert.True(control.Focus());
                    edit.edit(control);
                    // Only the menu activation lies between the edit and the save, so the value
                    // must be committed while the control still has the focus.
                    call(field<MenuStrip>(window, "menuStrip1"), "OnMenuActivate", EventArgs.Empty);
                    field<ToolStripMenuItem>(window, "saveToolStripMenuItem").PerformClick();
                    // This assumes the Check elements in the saved file are in grid-row order.
                    Assert.Equal(edit.saved, XDocument.Load(file).Descendants("Check").ElementAt(edit.row).Element(edit.element).Value);
                }

                // In the conditions window, the name typed last stays with its condition when Condition > Add follows.
                ConditionsWindow conditions = openConditions(window);
                addMenuEntry(conditions, typeof(ModelName)).PerformClick();
                TextBox name = field<TextBox>(conditions, "tbName");
                Assert.True(name.Focus());
                name.Text = "Is example";
                // The menu activation commits the name before Condition > Add changes the
                // selection to the new condition.
                call(field<MenuStrip>(conditions, "menuStrip1"), "OnMenuActivate", EventArgs.Empty);
                addMenuEntry(conditions, typeof(ModelType)).PerformClick();
                Assert.Equal("Is example", sm.AllConditions[0].Name);
            });
        }

        /// <summary>
        /// The detail panel's target is published into the condition when the menu activates,
        /// before the next Add.
        /// </summary>
        [Fact]
        public void AConditionMenuPublishesTheDetailsBeingEdited()
        {
            inEditor((window, sm) =>
            {
                ConditionsWindow conditions = openConditions(window);
                addMenuEntry(conditions, typeof(NumberOfRooms)).PerformClick();
                field<TabControl>(conditions, "tabConditions").SelectedTab = field<TabPage>(conditions, "tabDetails");
                TextBox target = (TextBox)conditions.Controls.Find("tbTarget", true)[0];
                conditions.ActiveControl = target;
                target.Text = "5";
                call(field<MenuStrip>(conditions, "menuStrip1"), "OnMenuActivate", EventArgs.Empty);
                addMenuEntry(conditions, typeof(ModelName)).PerformClick();
                // The first condition's NumTarget is read as a number, 5, so the text was parsed.
                Assert.Equal(5, ((NumberOfRooms)sm.AllConditions[0]).NumTarget);
            });
        }

        [Fact]
        public void ClosingTheEditorWithUnsavedChangesAsksFirst()
        {
            inEditor((window, sm) =>
            {
                addMenuEntry(window, typeof(ModelName)).PerformClick();
                // The box is closed without Yes, so the editor stays open.
                Assert.Equal(new[] { ExceptionResources.String_ThisFileHasBeenModified }, messages(() => field<ToolStripMenuItem>(window, "exitToolStripMenuItem").PerformClick()));
                Assert.True(window.Visible);
            });
        }

        [Fact]
        public void ConditionsEditAgainKeepsTheOpenWindow()
        {
            inEditor((window, sm) =>
            {
                ConditionsWindow conditions = openConditions(window);
                // A second Conditions > Edit returns the same window, not a new one.
                Assert.Same(conditions, openConditions(window));
                Assert.True(conditions.Visible && window.Visible);
            });
        }

        [Fact]
        public void TheConditionsWindowHidesWithTheEditor()
        {
            inEditor((window, sm) =>
            {
                ConditionsWindow conditions = openConditions(window);
                window.Hide();
                // Hiding the editor hides the conditions window too, and showing it shows it
                // again.
                Assert.False(conditions.Visible);
                window.Show();
                Assert.True(conditions.Visible);
            });
        }

        [Fact]
        public void SaveAsOffersTheOpenFileAndImportRefusesIt()
        {
            string file = Path.Combine(TestHost.TempFolder(), "open.bcf");
            new SessionManager(true).WriteChecks(file);
            inEditor((window, sm) =>
            {
                call(window, "openFile", file);
                string offered = null;
                // The answer returns null, so Save As is cancelled after the offered file name is
                // recorded.
                messages(() => field<ToolStripMenuItem>(window, "saveAsToolStripMenuItem").PerformClick(), dialog => { offered = dialog.FileName; return null; });
                Assert.Equal(file, offered);
                // Import is answered with the file already open, and only the refusal message is
                // expected.
                Assert.Equal(new[] { ExceptionResources.String_PleaseSelectDifferentCheckFile },
                    messages(() => field<ToolStripMenuItem>(window, "importToolStripMenuItem").PerformClick(), dialog => file));
            });
        }

        [Fact]
        public void HelpHandsTheTopicInTheAddInsHelpFolderToTheSystem()
        {
            // A stand-in for the desktop's opener writes down what it is handed.
            string bin = TestHost.TempFolder(), handed = Path.Combine(bin, "handed"), path = Environment.GetEnvironmentVariable("PATH");
            // A shell script named xdg-open, put first on PATH, appends each argument it gets to
            // the handed file.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> '" + handed + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            // PATH is joined with ':', so this test assumes a Unix-like system. PATH is put back
            // in finally.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                inEditor((window, sm) =>
                {
                    addMenuEntry(window, typeof(ModelName)).PerformClick();
                    messages(() => field<ToolStripMenuItem>(window, "helpOnThisCheckToolStripMenuItem").PerformClick());
                    messages(() => field<ToolStripMenuItem>(window, "contentsToolStripMenuItem").PerformClick());
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
            // The opener runs as a separate process, so this waits up to 100 × 50 ms, 5 seconds,
            // for both lines to appear.
            for (int i = 0; i < 100 && (!File.Exists(handed) || File.ReadAllLines(handed).Length < 2); i++)
                System.Threading.Thread.Sleep(50);
            string page = Path.Combine(TestHost.Folder, "help", "index.html");
            // The lines are sorted because the two processes may finish in either order. The
            // contents topic is the page, and the check's topic adds #ModelName.
            Assert.Equal(new[] { new Uri(page).AbsoluteUri, new Uri(page).AbsoluteUri + "#ModelName" }, File.ReadAllLines(handed).OrderBy(l => l));
            Assert.Contains("<h2 id=\"ModelName\">" + CheckAttributeHelper.GetResourceCheckName("Model Name") + "</h2>", File.ReadAllText(page));
        }

        [Fact]
        public void TheProfileIsSavedAndReadBackByConfigFile()
        {
            // ConfigFile reads and writes ModelReview.config beside the add-in: it is put back byte for byte.
            string configPath = Path.Combine(TestHost.Folder, "ModelReview.config");
            // The config file beside the add-in is shared, so its bytes are saved here and written
            // back in finally.
            byte[] original = File.ReadAllBytes(configPath);
            try
            {
                string output = TestHost.TempFolder(), plugins = TestHost.TempFolder();
                ProfileWindow window = new ProfileWindow(new ConfigFile());
                window.AddCheckFile("Tower standards", "[BIM]/Standards/Tower.bcf");
                window.OutputFolder = output;
                window.PluginFolder = plugins;
                EventCheckFile saving = window.ProjectEvents[(int)EventCheckFile.ProjectEventName.DocumentSaving];
                saving.Checked = true;
                saving.CheckFilePath = "/standards/saving.bcf";
                window.FamilyEvents[(int)EventCheckFile.FamilyEventName.DocumentOpened].CheckFilePath = "/standards/family.bcf";
                window.MaxElementToReport = 25;
                Assert.Null(window.ValidateInput());
                window.Save();
                window.Close();

                ConfigFile read = new ConfigFile();
                // Example standards was already in the config, and the new entry comes after it.
                Assert.Equal(new[] { "Example standards", "Tower standards" }, read.CheckFiles.Select(c => c.Description));
                Assert.Equal("[BIM]/Standards/Tower.bcf", read.CheckFiles[1].OriginalPath);
                // The [BIM] prefix is kept as written in OriginalPath but resolves to
                // TestHost.Folder in FullPath.
                Assert.Equal(Path.Combine(TestHost.Folder, "Standards", "Tower.bcf"), read.CheckFiles[1].FullPath);
                Assert.Equal(new object[] { output, plugins, 25 }, new object[] { read.OutputPath, read.AlternatePluginFolder, read.CheckOptions.MaxElementToReport });
                // Of the three project events, only DocumentSaving (index 1) is checked.
                Assert.Equal(new[] { false, true, false }, read.EventsSetting.ProjectEventsCheckFiles.Select(e => e.Checked));
                Assert.Equal("/standards/saving.bcf", read.EventsSetting.ProjectEventsCheckFiles[1].CheckFilePath);
                // The family event got a check file path but was never checked, so it stays
                // unchecked and keeps the path.
                Assert.Equal(new[] { false, false }, read.EventsSetting.FamilyEventsCheckFiles.Select(e => e.Checked));
                Assert.Equal("/standards/family.bcf", read.EventsSetting.FamilyEventsCheckFiles[0].CheckFilePath);
            }
            finally
            {
                File.WriteAllBytes(configPath, original);
            }
        }

        [Theory]
        [InlineData("A-.*\nB-.*", "B-12", false, 2)]
        [InlineData("abc", "ABC", false, 1)]
        [InlineData("abc", "ABC", true, 0)]
        [InlineData("abc", "xabcx", false, 0)]
        [InlineData("a(b", "ab", false, -1)]
        [InlineData("", "ab", false, -1)]
        public void TheExpressionTesterFollowsTheChecksRules(string expression, string text, bool caseSensitive, int matchedLine)
        {
            string message = new TestRegexpWindow().Test(expression, text, caseSensitive);
            if (matchedLine > 0)
                Assert.Equal(CommonResources.String_TheExpressionsMatch + Environment.NewLine + CommonResources.String_MatchedOnLine + " " + matchedLine, message);
            else if (matchedLine == 0)
                Assert.Equal(ExceptionResources.String_TheExpressionsDoNotMatch, message);
            else
                Assert.StartsWith(ExceptionResources.String_RegularExpressionError, message);
        }

        [Fact]
        public void ImportAddsTheChosenChecksWithTheConditionsTheyReference()
        {
            // The other file: two conditions, a check conditioned on the first and a check without condition.
            SessionManager other = new SessionManager(true);
            // The trailing true creates these as conditions, not checks, judging by their use
            // below.
            Check isExample = TestHost.NewCheck("ModelName", "Is example", true), isTower = TestHost.NewCheck("ModelName", "Is tower", true);
            other.AllConditions = new List<Check> { isExample, isTower };
            Check conditioned = TestHost.NewCheck("UnPlacedRooms", "Rooms placed"), free = TestHost.NewCheck("UnenclosedRooms");
            // The expression refers to the condition by its position, and ConditionIDs supplies
            // the ID for position 0.
            conditioned.Conditioner.Expression = "([{0}])";
            conditioned.Conditioner.ConditionIDs = new List<string> { isExample.ID };
            other.AllChecks = new List<Check> { conditioned, free };
            string file = Path.Combine(TestHost.TempFolder(), "other.bcf");
            other.WriteChecks(file);

            // The open file already has the first condition (same ID).
            SessionManager sm = TestHost.Session(TestHost.OpenExample());
            sm.AllConditions = new List<Check> { isExample };
            sm.AllChecks = new List<Check> { TestHost.NewCheck("ModelName") };

            // As Check > Import does after its file dialog.
            SessionManager import = new SessionManager(true);
            import.Application = sm.Application;
            import.CurrentModel = sm.CurrentModel;
            import.ReadChecks(file);
            // Reading a file into a second SessionManager(true) leaves the shared instance
            // unchanged, so the import cannot replace the open session.
            Assert.Same(sm, SessionManager.GetInstance());
            ImportCheckWindow window = new ImportCheckWindow(import);
            // With nothing checked, Accept refuses.
            Assert.False(window.Accept());
            window.SetChecked(import.AllChecks[0], true);
            Assert.True(window.Accept());
            // Conditions are added before the checks, so the imported check's reference already
            // exists when the check arrives.
            sm.AddConditions(import.FindReferencedConditions(window.SelectedChecks).ToArray());
            sm.AddChecks(window.SelectedChecks);

            Assert.Equal(new[] { "ModelName", "Rooms placed" }, sm.AllChecks.Select(c => c.Name));
            // isExample has the same ID as the open file's condition and is not added twice.
            // isTower is referenced by no chosen check and is left out.
            Assert.Equal(new[] { isExample.ID }, sm.AllConditions.Select(c => c.ID));
            // The imported check keeps its reference to the existing condition's ID.
            Assert.Equal(new[] { isExample.ID }, sm.AllChecks[1].Conditioner.ConditionIDs);
        }

        [Fact]
        public void EveryCheckTypesDetailAndFilterControlsOpenOnANewCheck()
        {
            // Only types carrying CheckAttribute themselves count (inherit is false), so abstract
            // bases without it are skipped.
            Type[] types = typeof(Check).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Check)) && t.GetCustomAttributes(typeof(CheckAttribute), false).Length > 0).ToArray();
            // The lower bound stops the test from passing with an empty or short list. The message
            // gives the count found.
            Assert.True(types.Length > 30, types.Length.ToString());
            // A session on the example model is opened before any control is built.
            TestHost.Session(TestHost.OpenExample());
            // A fresh check may lack settings its control asks for: ValidateDetails then says so in a message box, closed here.
            using (Timer dismiss = new Timer { Interval = 20 })
            {
                dismiss.Tick += delegate
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                        box.Close();
                };
                dismiss.Start();
                foreach (Type t in types)
                {
                    // Every check type needs a constructor taking a name and a bool. A type
                    // without one fails here with MissingMethodException.
                    Check check = (Check)Activator.CreateInstance(t, t.Name, false);
                    // DetailControl is a control type, built here with its parameterless
                    // constructor. The as cast gives null, caught by the next assert, when it does
                    // not implement ICheckDetails.
                    ICheckDetails details = Activator.CreateInstance(check.DetailControl) as ICheckDetails;
                    Assert.True(details != null, t.Name);
                    details.InitializeUI(check);
                    details.ValidateDetails();
                    details.PublishDetails();
                    // The filter's UI control is built the same way and must implement
                    // IFilterDetails.
                    IFilterDetails filter = Activator.CreateInstance(check.Filter.GetUIControl()) as IFilterDetails;
                    Assert.True(filter != null, t.Name);
                    filter.InitializeUI(check.Filter);
                    filter.PublishDetails();
                }
            }
        }
    }
}
