/*
 * Runs the plug-in's load step and ribbon commands end to end, answering each dialog they open
 * with a scripted callback and checking the texts Dialogs.run collects afterwards. The root
 * folder, the session file, the scene and the uploads folder are inherited from Setup. The tests
 * read them to see what was saved, exported or uploaded. Calling stopService in the middle of a
 * dialog reaches the connection errors.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _solmeRelAutodesk3DSMAXPlugin;
using _telvaBex;
using UiViewModels.Actions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The plug-in's jobs as the 3ds Max stand-in runs them: AssemblyMain at load, then the
    /// ribbon commands' Execute, against the cloud stand-in.
    /// </summary>
    public class PluginTests : Setup
    {
        /// <summary>
        /// Where the load step is expected to put the ribbon file, under root.
        /// </summary>
        private string xaml
        {
            get { return Path.Combine(root, "Ribbon", "Extensions", "solmeRel.xaml"); }
        }

        private void saveSession()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(sessionFile));
            // Stores a live session as an earlier sign-in would, so commands start already signed
            // in.
            File.WriteAllText(sessionFile, ClientcloudAPI.login("demo@example.com", "demo"));
        }

        private static Action<Form> login(string email, string password)
        {
            // Fails the test unless the open dialog is the sign-in form.
            return form =>
            {
                Assert.IsType<LoginForm>(form);
                form.type("emailTextBox", email);
                form.type("passwordTextBox", password);
                form.click("loginButton");
            };
        }

        private static void cancel(Form form)
        {
            form.click("cancelButton");
        }

        [Fact]
        public void loadCopiesTheRibbonAndRestoresTheSession()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(xaml));
            saveSession();

            Assert.Empty(Dialogs.run(AssemblyFunctions.AssemblyMain));
            Assert.Contains("Account", File.ReadAllText(xaml));
            // Signed in already: Upload opens the export dialog, not the sign-in.
            Dialogs.run(() => new CuiUploadScene().Execute(null), form => { Assert.IsType<FileNameOptionForm>(form); cancel(form); });
        }

        [Fact]
        public void loadKeepsAnExistingRibbonAndWarnsWhenItCantCopy()
        {
            // Without the Extensions folder the copy fails, and load shows exactly one message
            // about it.
            Assert.Contains("Can't copy solmeRel.xaml", Dialogs.run(AssemblyFunctions.AssemblyMain).Single());

            Directory.CreateDirectory(Path.GetDirectoryName(xaml));
            File.WriteAllText(xaml, "changed");
            // An existing ribbon file is left alone, and no message is shown.
            Assert.Empty(Dialogs.run(AssemblyFunctions.AssemblyMain));
            Assert.Equal("changed", File.ReadAllText(xaml));
        }

        [Fact]
        public void accountSignsInAndSavesTheSession()
        {
            Assert.Empty(Dialogs.run(() => new CuiAccountScene().Execute(null), login("demo@example.com", "demo")));

            // The saved session works: it lists the demo account's two projects.
            Assert.Equal(2, ClientcloudAPI.getProjectList(File.ReadAllText(sessionFile)).Count);
        }

        [Fact]
        public void signInErrorsEndInAMessage()
        {
            // One sign-in dialog takes all four answers, because each error keeps it open. The
            // last answer cancels.
            var messages = Dialogs.run(() => new CuiAccountScene().Execute(null),
                login("demo@example.com", ""),
                login("demo@example.com", "wrong"),
                form =>
                {
                    stopService();
                    login("demo@example.com", "demo")(form);
                },
                cancel);

            Assert.Equal("Error. Some fields are empty", messages[0]);
            Assert.Equal("Wrong e-mail or password", messages[1]);
            Assert.StartsWith("Can't connect to server.", messages[2]);
            // No attempt succeeded, so no session file was written.
            Assert.False(File.Exists(sessionFile));
        }

        [Theory]
        [InlineData(typeof(CuiUploadScene), "upload", "part.stl uploaded to project Gear housing.")]
        [InlineData(typeof(CuiPrintScene), "print", "part.stl uploaded to project Gear housing. Print request recorded.")]
        [InlineData(typeof(CuiIndustrialQScene), "IndustrialQ", "part.stl uploaded to project Gear housing. IndustrialQ request recorded.")]
        public void uploadExportsTheWholeSceneIntoTheProjectPicked(Type command, string action, string answer)
        {
            // With no saved session, each command opens the sign-in form first and then the export
            // dialog.
            var messages = Dialogs.run(() => ((CuiActionCommandAdapter)Activator.CreateInstance(command)).Execute(null),
                login("demo@example.com", "demo"),
                form =>
                {
                    Assert.Equal("sample", form.control<TextBox>("fileNameTextBox").Text);
                    form.type("fileNameTextBox", "part");
                    form.control<RadioButton>("projectFileRadioButton").Checked = true;
                    // Index 1 is Gear housing, which uploads.txt records as project id 2.
                    form.control<ComboBox>("projectComboBox").SelectedIndex = 1;
                    form.click("uploadButton");
                });

            Assert.Equal(new[] { answer }, messages);
            Assert.Equal("demo@example.com\t2\tAutodesk 3ds Max 2020\t" + action + "\tpart.stl", File.ReadAllText(Path.Combine(uploads, "uploads.txt")).Trim());
            string stl = File.ReadAllText(Path.Combine(uploads, "demo@example.com", "part.stl"));
            Assert.Equal(9, scene.undoSteps.Count);
            Assert.Contains("solid Table", stl);
            Assert.Contains("endsolid Cushion", stl);
            // The local STL made for the upload is gone from the target folder afterwards.
            Assert.False(File.Exists(Plugin.getTargetUploadDirectory() + "part.stl"));
        }

        [Fact]
        public void uploadErrorsEndInAMessageAndUploadNothing()
        {
            // No session and the sign-in cancelled, then the export dialog cancelled.
            Assert.Empty(Dialogs.run(() => new CuiUploadScene().Execute(null), form => { Assert.IsType<LoginForm>(form); cancel(form); }));
            // After initSession reloads the saved session, the next Upload skips the sign-in.
            saveSession();
            Plugin.initSession();
            Assert.Empty(Dialogs.run(() => new CuiUploadScene().Execute(null), cancel));
            // A name the export can't write: too long for the file system.
            Assert.Equal(new[] { "Can't export to STL" }, Dialogs.run(() => new CuiUploadScene().Execute(null), form =>
            {
                // A 300-character name makes the export fail, so the service is never reached and
                // the uploads folder never appears.
                form.type("fileNameTextBox", new string('a', 300));
                form.click("uploadButton");
            }));
            Assert.False(Directory.Exists(uploads));

            // The service stopped before the upload.
            var messages = Dialogs.run(() => new CuiUploadScene().Execute(null), form =>
            {
                stopService();
                form.click("uploadButton");
            });
            Assert.StartsWith("Can't connect to server.", messages.Single());
            // The exported sample.stl is removed even when the upload fails.
            Assert.False(File.Exists(Plugin.getTargetUploadDirectory() + "sample.stl"));
        }

        /// <summary>
        /// A command whose body throws, used to show how Execute reports failures.
        /// </summary>
        private class FailingCommand : CuisolmeRel
        {
            public override void InternalExecute()
            {
                throw new InvalidOperationException("no scene");
            }

            public override string InternalActionText
            {
                get { return "Fail"; }
            }
        }

        [Fact]
        public void commandErrorsAreShownInAMessage()
        {
            // Execute catches the exception and shows its message after a fixed prefix, instead of
            // letting it escape.
            Assert.Equal(new[] { "Uncaught exception occurred: no scene" }, Dialogs.run(() => new FailingCommand().Execute(null)));
        }
    }
}
