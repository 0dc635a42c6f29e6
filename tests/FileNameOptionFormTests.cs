/*
 * Drives FileNameOptionForm through ShowDialog with scripted answers, each a callback that gets
 * the open dialog and sets its controls as a user would. The tests then check the texts
 * Dialogs.run collects, the DialogResult and the ExportOptions object passed in. A session signed
 * in as the demo account lets the form fetch that account's projects. Together the cases cover
 * name checks, converting the tolerance between units, quality presets and the range each typed
 * value is clamped to on OK.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using _telvaBex;
using Xunit;

namespace Tests
{
    /// <summary>
    /// FileNameOptionForm in its three modes, answered as a user would.
    /// </summary>
    public class FileNameOptionFormTests : Setup
    {
        private readonly string session;
        /// <summary>
        /// Both are set inside show while the form still exists, so tests can check them after it
        /// has been disposed.
        /// </summary>
        private DialogResult result;
        private string projectId;

        public FileNameOptionFormTests()
        {
            // xUnit builds a new instance for each test, so every test signs in again and gets its
            // own session.
            session = ClientcloudAPI.login("demo@example.com", "demo");
        }

        private List<string> show(ExportOptions options, STL_OPTION_MOD mode, params Action<Form>[] answers)
        {
            using (FileNameOptionForm form = new FileNameOptionForm(session, options, mode))
            {
                // ShowDialog blocks until an answer closes the form. The lambda stores its result
                // in a field because Dialogs.run returns only the collected texts.
                List<string> messages = Dialogs.run(() => result = form.ShowDialog(), answers);
                projectId = form.getProjectId();
                return messages;
            }
        }

        private static double number(Form form, string name)
        {
            // Invariant culture, so that values like 0.03937 parse with a dot whatever the
            // machine's locale.
            return double.Parse(form.control<TextBox>(name).Text, CultureInfo.InvariantCulture);
        }

        private static void select(Form form, string name, int index)
        {
            form.control<ComboBox>(name).SelectedIndex = index;
        }

        /// <summary>
        /// A key typed into a text box, then its new text.
        /// </summary>
        private static void typeKey(Form form, string name, char key, string text)
        {
            TextBox box = form.control<TextBox>(name);
            // OnKeyPress is protected on Control, so reflection calls it to raise KeyPress as a
            // real key would. Setting Text afterwards raises TextChanged, so handlers of both
            // events run in the order real typing gives.
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new KeyPressEventArgs(key) });
            box.Text = text;
        }

        private static ExportOptions full()
        {
            return new ExportOptions { fileName = "part", tolerance = 1, surfacePlaneAngle = 8 };
        }

        [Fact]
        public void noOptionsReturnsTheNameAndTheProjectPicked()
        {
            ExportOptions options = new ExportOptions { fileName = "part.v2.max" };
            var messages = show(options, STL_OPTION_MOD.NO_OPTIONS, form =>
            {
                // The dialog starts with the name minus its last extension: part.v2.max shows as
                // part.v2.
                Assert.Equal("part.v2", form.control<TextBox>("fileNameTextBox").Text);
                Assert.False(form.control<TrackBar>("toleranceTrackBar").Visible);
                // Choosing a project fills the list with id and name pairs from the signed-in
                // account. The first item, 1 Bracket, gives project id 1.
                form.control<RadioButton>("projectFileRadioButton").Checked = true;
                Assert.Equal(new[] { "1 Bracket", "2 Gear housing" }, form.control<ComboBox>("projectComboBox").Items.Cast<string>());
                select(form, "projectComboBox", 0);
                form.type("fileNameTextBox", "bolt");
                form.click("uploadButton");
            });

            Assert.Empty(messages);
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("bolt", options.fileName);
            Assert.Equal("1", projectId);
        }

        [Fact]
        public void badNamesKeepTheDialogOpenAndAStoppedServiceCancelsIt()
        {
            // Three answers to one dialog: each error message leaves the dialog open, and the next
            // answer gets it again.
            var messages = show(new ExportOptions { fileName = "part" }, STL_OPTION_MOD.NO_OPTIONS,
                form => { form.type("fileNameTextBox", ""); form.click("uploadButton"); },
                form => { form.type("fileNameTextBox", "a*b"); form.click("uploadButton"); },
                form =>
                {
                    // With the service stopped, fetching the project list fails, and the form
                    // closes with Cancel instead of waiting for more input.
                    stopService();
                    form.control<RadioButton>("projectFileRadioButton").Checked = true;
                });

            Assert.Equal("Error. Some fields are empty", messages[0]);
            Assert.Equal("Invalid filename chars", messages[1]);
            Assert.StartsWith("Can't connect to server.", messages[2]);
            Assert.Equal(DialogResult.Cancel, result);
        }

        [Fact]
        public void qualityOnlyReturnsTheQualityPicked()
        {
            ExportOptions options = new ExportOptions { fileName = "part" };
            show(options, STL_OPTION_MOD.QUALITY_ONLY, form =>
            {
                // In this mode the units combo shows quality names, and the index picked comes
                // back as exportUnits: Medium gives 1.
                Assert.Equal(new[] { "High", "Medium", "Low" }, form.control<ComboBox>("ConversionToleranceComboBox").Items.Cast<string>());
                select(form, "ConversionToleranceComboBox", 1);
                form.click("uploadButton");
            });

            Assert.Equal(1, options.exportUnits);
        }

        [Fact]
        public void unitsConvertTheToleranceBothWays()
        {
            ExportOptions options = full();
            show(options, STL_OPTION_MOD.FULL_OPTIONS, form =>
            {
                // Tolerance 1 under unit 1 shows as 0.03937 and puts the slider at 393. Going back
                // to unit 0 gives 1 again.
                select(form, "ConversionToleranceComboBox", 1);
                Assert.Equal(0.03937, number(form, "toleranceTextBox"));
                Assert.Equal(393, form.control<TrackBar>("toleranceTrackBar").Value);
                select(form, "ConversionToleranceComboBox", 0);
                Assert.Equal(1, number(form, "toleranceTextBox"));
                select(form, "ConversionToleranceComboBox", 1);
                form.click("uploadButton");
            });

            // The box showed 0.03937 at OK, yet tolerance comes back as 1. So the returned value
            // is in unit 0's terms, while exportUnits records the unit picked.
            Assert.Equal(1, options.tolerance, 4);
            Assert.Equal(1, options.exportUnits);
        }

        [Fact]
        public void valuesOutsideTheSliderOrNoNumberKeepTheDialogOpen()
        {
            ExportOptions options = full();
            var messages = show(options, STL_OPTION_MOD.FULL_OPTIONS,
                form =>
                {
                    TrackBar slider = form.control<TrackBar>("toleranceTrackBar");
                    // A typed 5, shown in unit 1, puts the slider at its maximum without an error.
                    typeKey(form, "toleranceTextBox", '5', "5");
                    select(form, "ConversionToleranceComboBox", 1);
                    Assert.Equal(slider.Maximum, slider.Value);
                    slider.Value = slider.Minimum;
                    select(form, "ConversionToleranceComboBox", 0);
                    Assert.Equal(slider.Minimum, slider.Value);
                    // An empty tolerance box fails the number check at Upload and keeps the dialog
                    // open. The lone dot in the second answer fails the same way.
                    typeKey(form, "toleranceTextBox", '\b', "");
                    select(form, "ConversionToleranceComboBox", 1);
                    form.click("uploadButton");
                },
                form =>
                {
                    // Preset 0 refills the tolerance with a number, so only the angle is left to
                    // fail.
                    select(form, "qualityComboBox", 0);
                    typeKey(form, "planeAngleTextBox", '.', ".");
                    form.click("uploadButton");
                },
                form =>
                {
                    typeKey(form, "planeAngleTextBox", '9', "9");
                    form.click("uploadButton");
                });

            Assert.Equal(new[] { "Error. Tolerance and angle must be numbers", "Error. Tolerance and angle must be numbers" }, messages);
            Assert.Equal(DialogResult.OK, result);
            // Tolerance 2 comes from preset 0 in the second answer, and angle 9 from the third
            // answer, the only one that reached OK.
            Assert.Equal(2, options.tolerance, 2);
            Assert.Equal(9, options.surfacePlaneAngle);
        }

        [Fact]
        public void presetsSetToleranceAndAngleAndTypingSwitchesToCustom()
        {
            show(full(), STL_OPTION_MOD.FULL_OPTIONS, form =>
            {
                // Presets traced: index 0 sets tolerance 2 and angle 16, index 2 sets 0.5 and 4,
                // and index 1 under unit 1 sets 0.0295 and 8.
                select(form, "qualityComboBox", 0);
                Assert.Equal(2, number(form, "toleranceTextBox"));
                Assert.Equal(16, number(form, "planeAngleTextBox"));
                select(form, "qualityComboBox", 2);
                Assert.Equal(0.5, number(form, "toleranceTextBox"));
                Assert.Equal(4, number(form, "planeAngleTextBox"));
                select(form, "ConversionToleranceComboBox", 1);
                select(form, "qualityComboBox", 1);
                Assert.Equal(0.0295, number(form, "toleranceTextBox"));
                Assert.Equal(8, number(form, "planeAngleTextBox"));
                // Typing into the angle box moves the quality combo to index 3, so no preset
                // describes the values any more.
                typeKey(form, "planeAngleTextBox", '7', "7");
                Assert.Equal(3, form.control<ComboBox>("qualityComboBox").SelectedIndex);
                form.click("uploadButton");
            });
        }

        /// <summary>
        /// Out-of-range values are accepted in the boxes and limited only at OK. The cases show
        /// tolerance held between 0.01 and 2.0066, and angle between 0.1 and 90.
        /// </summary>
        [Theory]
        [InlineData("5", "0.01", 2.0066, 0.1)]
        [InlineData("0.001", "95", 0.01, 90)]
        public void typedValuesAreClampedOnOk(string tolerance, string angle, double clampedTolerance, double clampedAngle)
        {
            ExportOptions options = full();
            show(options, STL_OPTION_MOD.FULL_OPTIONS, form =>
            {
                typeKey(form, "toleranceTextBox", '0', tolerance);
                typeKey(form, "planeAngleTextBox", '0', angle);
                form.click("uploadButton");
            });

            Assert.Equal(clampedTolerance, options.tolerance);
            Assert.Equal(clampedAngle, options.surfacePlaneAngle);
        }
    }
}
