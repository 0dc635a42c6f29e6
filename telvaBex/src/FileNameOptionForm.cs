/*
 * Shows a dialog that takes an upload file name, a choice between a single file and a server
 * project, and, depending on an STL_OPTION_MOD, a mesh tolerance and a surface plane angle. The
 * constructor strips the extension, clamps the incoming ExportOptions values and loads them into
 * paired text boxes and sliders. After that, the slider ValueChanged handlers and the units and
 * quality combo handlers keep the text boxes current, and the text boxes are what the upload
 * button reads. uploadButton_Click converts an inch tolerance back to millimetres, clamps where
 * bounds apply, writes the values into options and closes with DialogResult.OK. Choosing Project
 * fetches the list from ClientcloudAPI with the session string, and the leading id of the picked
 * entry becomes the project id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.Globalization;

namespace _telvaBex
{
    /// <summary>
    /// Collects the upload name, target project and mesh settings. Results are read through
    /// options, getProjectId and getProjectName after DialogResult.OK.
    /// </summary>
    public class FileNameOptionForm : Form
    {
        /// <summary>
        /// The mode passed to the constructor. Handlers return early in QUALITY_ONLY, and
        /// uploadButton_Click clamps the angle only in FULL_OPTIONS.
        /// </summary>
        private STL_OPTION_MOD options_mod;
        /// <summary>
        /// Session string sent to ClientcloudAPI.getProjectList. It is set to "" when that call
        /// throws a WebException.
        /// </summary>
        private string user_session;
        /// <summary>
        /// Empty while Single file is checked or while no project entry has been picked. Otherwise
        /// it holds the id text taken from the project combo.
        /// </summary>
        private string project_id;
        /// <summary>
        /// Written only by uploadButton_Click, so it stays "" after Cancel.
        /// </summary>
        private string project_name;
        private int currentSelectedUnits;
        /// <summary>
        /// Slider ticks per tolerance unit, so a tolerance of 0.5 is Value 5000 and the slider
        /// moves in steps of 0.0001.
        /// </summary>
        private const int trackBarToleranceRound = 10000;
        /// <summary>
        /// Slider ticks per degree, so 8 degrees is Value 8000 and the smallest step is 0.001
        /// degree.
        /// </summary>
        private const int trackBarPlaneAngleRound = 1000;

        private IContainer components = null;
        private Button uploadButton;
        private TextBox fileNameTextBox;
        private Button cancelButton;
        private ComboBox projectComboBox;
        private RadioButton singleFileRadioButton;
        private RadioButton projectFileRadioButton;
        private ComboBox ConversionToleranceComboBox;
        private TrackBar toleranceTrackBar;
        private TrackBar planeAngleTrackBar;
        private PictureBox backgroundWithoutOptionsPictureBox;
        private PictureBox fusionBackgroundPictureBox;
        private TextBox planeAngleTextBox;
        private TextBox toleranceTextBox;
        private ComboBox qualityComboBox;
        private PictureBox backgroundPictureBox;

        /// <summary>
        /// InitializeComponent must come first because initOptions writes into the controls it
        /// creates.
        /// </summary>
        public FileNameOptionForm(string session, ExportOptions options, STL_OPTION_MOD optionsMod) {
            InitializeComponent();
            // Replaces the title that InitializeComponent assigned.
            this.Text = Plugin.WindowTitle;
            user_session = session;
            project_id = "";
            project_name = "";
            // options is set before initOptions, which reads and changes it. Its fileName must not
            // be null.
            this.options = options;
            initOptions(optionsMod);
        }

        /// <summary>
        /// Export settings shared with the caller. initOptions changes them for display, and
        /// uploadButton_Click writes the accepted values back. Cancel therefore still leaves the
        /// extension stripped and the values clamped.
        /// </summary>
        public ExportOptions options { get; set; }
        /// <summary>
        /// Returns "" while Single file is checked. Otherwise it returns the leading id of the
        /// picked project entry, for example "42" for "42 Bracket".
        /// </summary>
        public string getProjectId()
        {
            return project_id;
        }

        /// <summary>
        /// Returns the whole project combo text captured when Upload succeeded, or "" if it never
        /// did.
        /// </summary>
        public string getProjectName()
        {
            return project_name;
        }

        /// <summary>
        /// Used for NO_OPTIONS. The three background pictures share one location, so their
        /// visibility selects the layout, and here only the plain one is shown. The text boxes
        /// cleared here are filled again later in initOptions.
        /// </summary>
        private void hideAllOptions()
        {
            this.backgroundPictureBox.Visible = false;
            this.toleranceTextBox.Visible = false;
            this.planeAngleTextBox.Visible = false;
            this.toleranceTrackBar.Visible = false;
            this.planeAngleTrackBar.Visible = false;
            this.qualityComboBox.Visible = false;
            this.ConversionToleranceComboBox.Visible = false;
            this.fusionBackgroundPictureBox.Visible = false;
            this.backgroundWithoutOptionsPictureBox.Visible = true;
            toleranceTextBox.Text = "";
            planeAngleTextBox.Text = "";
            qualityComboBox.Text = "";
            ConversionToleranceComboBox.Text = "";
        }

        /// <summary>
        /// Used for QUALITY_ONLY. It hides the numeric controls but leaves the units combo visible
        /// to serve as the quality selector. Setting SelectedIndex raises
        /// ConversionToleranceComboBox_SelectedIndexChanged, which returns at once because
        /// initOptions assigns options_mod before calling this.
        /// </summary>
        private void qualityOnlyOptions()
        {
            this.backgroundPictureBox.Visible = false;
            this.fusionBackgroundPictureBox.Visible = true;
            this.toleranceTextBox.Visible = false;
            this.planeAngleTextBox.Visible = false;
            this.toleranceTrackBar.Visible = false;
            this.planeAngleTrackBar.Visible = false;
            this.qualityComboBox.Visible = false;
            // The units combo is reused to hold quality presets, and index 2 is "Low".
            ConversionToleranceComboBox.Items.Clear();
            ConversionToleranceComboBox.Items.Add("High");
            ConversionToleranceComboBox.Items.Add("Medium");
            ConversionToleranceComboBox.Items.Add("Low");
            ConversionToleranceComboBox.SelectedIndex = 2;
        }

        /// <summary>
        /// The order of steps matters. options_mod is stored first so that handlers fired by the
        /// control changes below see the mode. Bounds are set before clamping. The clamped values
        /// then go into the text boxes, then the slider ranges and values, then the units, and last
        /// the quality combo. With full bounds, an incoming tolerance of 3 becomes 2.0066 and an
        /// angle of 0.05 becomes 0.1.
        /// </summary>
        private void initOptions(STL_OPTION_MOD mod)
        {
            options_mod = mod;
            // This strips the last extension only, so "a.b.stl" becomes "a.b". A name with no dot
            // is kept as it is.
            int lastDotIndex = options.fileName.LastIndexOf(".");
            if (lastDotIndex >= 0)
            {
                options.fileName = options.fileName.Substring(0, lastDotIndex);
            }

            // The box starts with the name without its extension. uploadButton_Click later copies
            // the box, not this value, back into options.fileName.
            fileNameTextBox.Text = options.fileName;

            // Only FULL_OPTIONS sets the bounds. The other modes clamp against whatever bounds the
            // caller put in options.
            switch(options_mod) {
                case STL_OPTION_MOD.NO_OPTIONS:
                    hideAllOptions();
                    break;
                case STL_OPTION_MOD.QUALITY_ONLY:
                    qualityOnlyOptions();
                    break;
                case STL_OPTION_MOD.FULL_OPTIONS:
                    options.min_surfacePlaneAngle = 0.1;
                    options.max_surfacePlaneAngle = 90;
                    options.min_tolerance = 0.01;
                    options.max_tolerance = 2.0066;
                    break;
            }
            
            // The tolerance is rounded to 5 places, then clamped into the min..max range.
            this.options.tolerance = Math.Round(this.options.tolerance, 5);

            if (this.options.tolerance > this.options.max_tolerance)
            {
                this.options.tolerance = this.options.max_tolerance;
            }
            else if (this.options.tolerance < this.options.min_tolerance)
            {
                this.options.tolerance = this.options.min_tolerance;
            }

            // Unlike the tolerance, the angle is clamped first and then rounded to 4 places.
            if (this.options.surfacePlaneAngle > this.options.max_surfacePlaneAngle)
            {
                this.options.surfacePlaneAngle = this.options.max_surfacePlaneAngle;
            }

            else if (this.options.surfacePlaneAngle < this.options.min_surfacePlaneAngle)
            {
                this.options.surfacePlaneAngle = this.options.min_surfacePlaneAngle;
            }

            // ToString("G") follows the current culture, which may use a comma. The comma is
            // swapped for a dot so the later InvariantCulture parses read it.
            toleranceTextBox.Text = this.options.tolerance.ToString("G").Replace(',', '.');
            this.options.surfacePlaneAngle = Math.Round(this.options.surfacePlaneAngle, 4);
            planeAngleTextBox.Text = this.options.surfacePlaneAngle.ToString("G").Replace(',', '.');
            // Sliders hold ints, so tolerance is scaled by 10000 and angle by 1000. With the
            // full-option bounds the tolerance slider spans 100..20066 and the angle slider
            // 100..90000. Minimum and Maximum are set before Value because a Value outside the
            // range throws.
            toleranceTrackBar.Minimum = (int)(this.options.min_tolerance * trackBarToleranceRound);
            toleranceTrackBar.Maximum = (int)(this.options.max_tolerance * trackBarToleranceRound);
            planeAngleTrackBar.Minimum = (int)(this.options.min_surfacePlaneAngle * trackBarPlaneAngleRound);
            planeAngleTrackBar.Maximum = (int)(this.options.max_surfacePlaneAngle * trackBarPlaneAngleRound);
            // The int cast truncates. A change of Value raises ValueChanged, which rewrites the
            // text box from the slider. For example, 0.12345 becomes 1234 and the box then shows
            // 0.1234.
            toleranceTrackBar.Value = (int)(this.options.tolerance * trackBarToleranceRound);
            planeAngleTrackBar.Value = (int)(this.options.surfacePlaneAngle * trackBarPlaneAngleRound);

            //set tolerance units
            if (this.options.exportUnitsText == "")
            {
                // exportUnits 0 selects millimetres and any other value selects inch.
                // uploadButton_Click writes the same 0/1 indexes back.
                if (this.options.exportUnits == 0)
                {
                    // A change of SelectedIndex raises
                    // ConversionToleranceComboBox_SelectedIndexChanged. Picking inch here converts
                    // the millimetre tolerance already shown.
                    ConversionToleranceComboBox.SelectedIndex = 0; //millimiter
                }
                else
                {
                    ConversionToleranceComboBox.SelectedIndex = 1; //inch
                }
            }
            else
            {
                // The list uses DropDownList style, so Text only selects an existing item. A
                // missing entry is therefore added first.
                if (!ConversionToleranceComboBox.Items.Contains(options.exportUnitsText))
                {
                    ConversionToleranceComboBox.Items.Add(options.exportUnitsText);
                }
                ConversionToleranceComboBox.Text = options.exportUnitsText;
            }

            // When disabled, the units stay at the entry chosen above, so the tolerance is both
            // shown and typed in those units.
            ConversionToleranceComboBox.Enabled = options.exportUnitsEnabled;
            // Index 3 is Custom, so the handler leaves the values loaded above untouched.
            qualityComboBox.SelectedIndex = 3;
        }

        /// <summary>
        /// Turns the millimetre value in the text box into inches. For example, 1 mm gives 0.03937
        /// in, which is slider 393 after the int cast.
        /// </summary>
        private void convertToleranceUnitsToInch()
        {

            // Bounds are stored in millimetres and rescaled here. 0.01 mm gives 0.0003937 in,
            // which is slider 3. 2.0066 mm gives 0.079 in, which puts the slider near 790.
            toleranceTrackBar.Minimum = (int)(this.options.min_tolerance / 25.4 * trackBarToleranceRound);
            toleranceTrackBar.Maximum = (int)(this.options.max_tolerance / 25.4 * trackBarToleranceRound);

            double tolerance;
            // A cleared or lone-dot box has nothing to convert; uploadButton_Click asks for a number.
            if (!double.TryParse(this.toleranceTextBox.Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tolerance))
            {
                return;
            }
            tolerance = tolerance /25.4;
            tolerance = Math.Round(tolerance, 5);
            // A typed value may lie outside the slider range; the slider stops at its end.
            toleranceTrackBar.Value = Math.Max(toleranceTrackBar.Minimum, Math.Min(toleranceTrackBar.Maximum, (int)(tolerance * trackBarToleranceRound)));

            //show on UI
            toleranceTextBox.Text = tolerance.ToString("G").Replace(',', '.');
        }

        /// <summary>
        /// Reverses convertToleranceUnitsToInch and runs when any entry other than Inch is chosen.
        /// The slider bounds return to the millimetre scale before the value is converted.
        /// </summary>
        private void convertToleranceUnitsToMillimiters()
        {
            toleranceTrackBar.Minimum = (int)(this.options.min_tolerance * trackBarToleranceRound);
            toleranceTrackBar.Maximum = (int)(this.options.max_tolerance * trackBarToleranceRound);

            double tolerance;

            if (!double.TryParse(this.toleranceTextBox.Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tolerance))
            {
                return;
            }
            // Dividing by 0.03937 (inches per mm) is close to multiplying by 25.4. For example,
            // 0.03937 in gives 1 mm, which is slider 10000.
            tolerance = tolerance / 0.03937;
            tolerance = Math.Round(tolerance, 5);
            // The inch slider's minimum, 0.0003 in, gives 0.00762 mm, below this slider's minimum.
            toleranceTrackBar.Value = Math.Max(toleranceTrackBar.Minimum, Math.Min(toleranceTrackBar.Maximum, (int)(tolerance * trackBarToleranceRound)));

            //show on UI
            toleranceTextBox.Text = tolerance.ToString("G").Replace(',', '.');
        }

        /// <summary>
        /// uploadButton_Click calls this only after it has rejected an empty name, so only
        /// non-empty text is tested here.
        /// </summary>
        private bool IsValidFilename(string testName)
        {
            // This rejects characters from GetInvalidFileNameChars and '*'. Every other character
            // passes.
            System.Text.RegularExpressions.Regex containsABadCharacter = new System.Text.RegularExpressions.Regex("[" + System.Text.RegularExpressions.Regex.Escape(new string(System.IO.Path.GetInvalidFileNameChars())) + "*]");
            if (containsABadCharacter.IsMatch(testName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks run in this order: empty name, bad character, unparsable tolerance, unparsable
        /// angle. The first failure returns and leaves the dialog open. Values reach options only
        /// after every check passes, so a failed click changes nothing in options.
        /// </summary>
        private void uploadButton_Click(object sender, EventArgs e)
        {
            if (fileNameTextBox.Text == "")
            {
                MessageBox.Show("Error. Some fields are empty", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (!IsValidFilename(fileNameTextBox.Text))
            {
                MessageBox.Show("Invalid filename chars");
                return;
            }


            double tolerance;
            // The text box is read, not the slider, so a typed value the slider never showed is
            // what gets used.
            if (!double.TryParse(this.toleranceTextBox.Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tolerance))
            {
                MessageBox.Show("Error. Tolerance and angle must be numbers", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            
            //put tolerance in mm; in QUALITY_ONLY the combo holds quality names, not units
            if (options_mod != STL_OPTION_MOD.QUALITY_ONLY && ConversionToleranceComboBox.SelectedIndex == 1) //currently inch -> convert
            {
                // For example, 0.05 in becomes 1.27 mm, which is then checked against the
                // millimetre bounds.
                tolerance *= 25.4;
            }

            //do simple input val checking and set borders
            if(options.min_tolerance != 0 && options.max_tolerance != 0) {
                // Bounds are checked only when both are non-zero. With the FULL_OPTIONS bounds, a
                // typed 5 is stored as 2.0066 and 0.001 as 0.01.
                if (tolerance < options.min_tolerance)
                {
                    tolerance = options.min_tolerance;
                }
                else if (tolerance > options.max_tolerance)
                {
                    tolerance = options.max_tolerance;
                }
            }

            double surfacePlaneAngle;
            if (!double.TryParse(planeAngleTextBox.Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out surfacePlaneAngle))
            {
                MessageBox.Show("Error. Tolerance and angle must be numbers", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The angle is clamped only in FULL_OPTIONS, the one mode that sets its bounds here.
            if (options_mod == STL_OPTION_MOD.FULL_OPTIONS)
            {
                if (surfacePlaneAngle < options.min_surfacePlaneAngle)
                {
                    surfacePlaneAngle = options.min_surfacePlaneAngle;
                }

                else if (surfacePlaneAngle > options.max_surfacePlaneAngle)
                {
                    surfacePlaneAngle = options.max_surfacePlaneAngle;
                }
            }

            // Only now, after all checks, are the results written back into options.
            options.surfacePlaneAngle = surfacePlaneAngle;
            options.tolerance = tolerance;
            // This stores the combo index: 0 for millimetre and 1 for inch. In QUALITY_ONLY it is
            // the index into High/Medium/Low.
            options.exportUnits = ConversionToleranceComboBox.SelectedIndex;
            // The name goes back exactly as typed, with no extension added.
            options.fileName = fileNameTextBox.Text;
            // This is the full combo text, "id name", not just the name.
            project_name = projectComboBox.Text;

            // Setting DialogResult to OK before closing lets the caller read the outcome. Upload
            // is also the AcceptButton, so Enter runs this same handler.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// CheckedChanged fires for both the button that becomes checked and the one that becomes
        /// unchecked, so each handler acts only when its own button becomes checked.
        /// </summary>
        private void singleFileRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (singleFileRadioButton.Checked == true)
            {
                // Clearing the id makes getProjectId report a single-file upload even if a project
                // was picked before.
                project_id = "";
                projectComboBox.Hide();
            }
        }

        /// <summary>
        /// The list is fetched again each time Project becomes checked, and the combo is rebuilt,
        /// which also drops any earlier selection. project_id then stays empty until an entry is
        /// picked.
        /// </summary>
        private void projectFileRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (projectFileRadioButton.Checked == true)
            {
                List<ProjectItem> projects;

                try
                {
                    projects = ClientcloudAPI.getProjectList(user_session);
                }
                catch (WebException ex)
                {
                    // A WebException clears the session and cancels the whole dialog. Other
                    // exceptions are not caught here.
                    user_session = "";
                    MessageBox.Show("Can't connect to server. Details: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    DialogResult = DialogResult.Cancel;
                    this.Close();
                    return;
                }

                projectComboBox.Items.Clear();

                foreach (ProjectItem pr in projects)
                {
                    // The "id name" format is parsed back by projectComboBox_SelectedIndexChanged.
                    projectComboBox.Items.Add(pr.id.ToString() + " " + pr.name);
                }

                // Shown only after a successful fetch. If the list is empty, the combo appears
                // with no entries.
                projectComboBox.Show();
            }
        }

        /// <summary>
        /// For the entry "42 Bracket v2" the id becomes "42".
        /// </summary>
        private void projectComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the text before the first space is used, so names may contain spaces.
            project_id = projectComboBox.Text.Split(' ')[0];
        }

        /// <summary>
        /// Only key presses pass through this filter. Text set by code, such as by the slider
        /// handlers, is not checked here.
        /// </summary>
        private void toleranceTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            Char key = e.KeyChar;

            // A second dot is refused because the existing text already holds one.
            if (key == '.' && toleranceTextBox.Text.IndexOf('.') != -1)
            {
                e.Handled = true;
                return;
            }

            // This accepts digits, backspace (8) and a single dot. Any accepted key switches the
            // quality preset to Custom.
            if (!char.IsDigit(key) && key != 8 && key != '.')
            {
                e.Handled = true;
                return;
            }

            // Typing does not move the slider. Box and slider differ until a preset or slider
            // change rewrites the box, and uploadButton_Click reads the box.
            qualityComboBox.SelectedIndex = 3;
        }

        /// <summary>
        /// Applies the same filter as toleranceTextBox_KeyPress to the angle box.
        /// </summary>
        private void planeAngleTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            Char key = e.KeyChar;
            if (key == '.' && planeAngleTextBox.Text.IndexOf('.') != -1)
            {
                e.Handled = true;
                return;
            }

            if (!char.IsDigit(key) && key != 8 && key != '.')
            {
                e.Handled = true;
                return;
            }

            qualityComboBox.SelectedIndex = 3;
        }

        /// <summary>
        /// Draws each entry's "id name" text in black within its bounds. Index is -1 when there is
        /// no item to draw, so nothing is drawn then.
        /// </summary>
        private void projectComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index != -1)
            {
                e.Graphics.DrawString(projectComboBox.Items[e.Index].ToString() , this.Font, Brushes.Black, e.Bounds);
                e.DrawBackground();
            }
        }

        private void toleranceTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // This reverses the slider scaling. For example, 790 becomes 0.079.
            double value = (double)this.toleranceTrackBar.Value / trackBarToleranceRound;
            // Five places matches the precision that initOptions and the unit converters use for
            // this box.
            value = Math.Round(value, 5);
            toleranceTextBox.Text = value.ToString("G").Replace(',', '.');
        }

        private void planeAngleTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // This reverses the slider scaling. For example, 8000 becomes 8 degrees.
            double value = (double)this.planeAngleTrackBar.Value / trackBarPlaneAngleRound;
            value = Math.Round(value, 4);
            planeAngleTextBox.Text = value.ToString("G").Replace(',', '.');
        }

        /// <summary>
        /// Runs both for user picks and for SelectedIndex or Text changes made in initOptions.
        /// </summary>
        private void ConversionToleranceComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // In this mode the units combo holds quality names, so there is nothing to convert.
            if(options_mod == STL_OPTION_MOD.QUALITY_ONLY)
            {
                return;
            }
            // currentSelectedUnits remembers the last units, so a change to the same index does
            // not convert twice. It starts at 0, the millimetre entry.
            if (this.currentSelectedUnits != ConversionToleranceComboBox.SelectedIndex)
            {
                // Units are matched by the text "Inch". Any other entry, including an added
                // exportUnitsText, is converted as millimetres.
                if (ConversionToleranceComboBox.Text == "Inch")
                {
                    // Both the slider bounds and the text box switch to inches. For example, 0.5
                    // mm becomes 0.01969 in.
                    this.convertToleranceUnitsToInch();
                }
                else
                {
                    this.convertToleranceUnitsToMillimiters();
                }

                currentSelectedUnits = ConversionToleranceComboBox.SelectedIndex;
            }
        }

        private void qualityComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // In QUALITY_ONLY the sliders and this combo are hidden, so no preset is applied.
            if(options_mod == STL_OPTION_MOD.QUALITY_ONLY)
            {
                return;
            }
            // Stays true for the three presets. Custom clears it so the current values stay.
            bool updateSclider = true;
            double tolMultiplier = 1;
            double tolerance;
            double surfacePlaneAngle;
            // The presets overwrite both values and Custom moves nothing, so a cleared box is fine.
            double.TryParse(toleranceTextBox.Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tolerance);
            double.TryParse(this.planeAngleTextBox.Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out surfacePlaneAngle);

            // Index 1 is Inch. Any other units index keeps the preset in millimetres.
            if (ConversionToleranceComboBox.SelectedIndex == 1)
            {
                tolMultiplier = 25.4;
            }

            // Tolerance and angle both grow from High (0.5, 4 degrees) to Low (2, 16 degrees).
            switch (qualityComboBox.SelectedIndex)
            {
                case 0: //Low
                    // Presets are given in millimetres and divided by 25.4 in inch mode. Low gives
                    // 0.07874 in (slider 787), Medium gives 0.02953 (295) and High gives 0.01969
                    // (196). In millimetres they are 20000, 7500 and 5000, inside 100..20066.
                    tolerance = Math.Round((2/tolMultiplier), 5);
                    surfacePlaneAngle = 16;
                    break;
                case 1: //Medium
                    tolerance = Math.Round((0.75/tolMultiplier), 5);
                    surfacePlaneAngle = 8;
                    break;
                case 2: //High
                    tolerance = Math.Round((0.5/tolMultiplier), 5);
                    surfacePlaneAngle = 4;
                    break;
                case 3: //Custom
                    updateSclider = false;
                    break;
            }

            if (updateSclider)
            {
                // Moving the sliders raises ValueChanged, which writes the preset values into both
                // text boxes.
                toleranceTrackBar.Value = (int)(tolerance * trackBarToleranceRound);
                planeAngleTrackBar.Value = (int)(surfacePlaneAngle * trackBarPlaneAngleRound);
            }
        }

        /// <summary>
        /// When disposing, releases the components container if one exists, then lets Form dispose
        /// the form and its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, loads their images from the form's resources, sets their positions
        /// and wires the event handlers. The three background picture boxes share location (-4, 0)
        /// and are added last, which puts them behind the inputs in the z-order. Both option combos
        /// use DropDownList. The project combo and the alternative background start hidden, and
        /// Single file starts checked.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileNameOptionForm));
            this.uploadButton = new System.Windows.Forms.Button();
            this.fileNameTextBox = new System.Windows.Forms.TextBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.projectComboBox = new System.Windows.Forms.ComboBox();
            this.singleFileRadioButton = new System.Windows.Forms.RadioButton();
            this.projectFileRadioButton = new System.Windows.Forms.RadioButton();
            this.ConversionToleranceComboBox = new System.Windows.Forms.ComboBox();
            this.toleranceTrackBar = new System.Windows.Forms.TrackBar();
            this.planeAngleTrackBar = new System.Windows.Forms.TrackBar();
            this.backgroundWithoutOptionsPictureBox = new System.Windows.Forms.PictureBox();
            this.fusionBackgroundPictureBox = new System.Windows.Forms.PictureBox();
            this.planeAngleTextBox = new System.Windows.Forms.TextBox();
            this.toleranceTextBox = new System.Windows.Forms.TextBox();
            this.qualityComboBox = new System.Windows.Forms.ComboBox();
            this.backgroundPictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.toleranceTrackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.planeAngleTrackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.backgroundWithoutOptionsPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fusionBackgroundPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.backgroundPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // uploadButton
            // 
            this.uploadButton.BackColor = System.Drawing.Color.White;
            this.uploadButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("uploadButton.BackgroundImage")));
            this.uploadButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.uploadButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.uploadButton.ForeColor = System.Drawing.Color.Transparent;
            this.uploadButton.Location = new System.Drawing.Point(228, 467);
            this.uploadButton.Name = "uploadButton";
            this.uploadButton.Size = new System.Drawing.Size(121, 44);
            this.uploadButton.TabIndex = 0;
            this.uploadButton.UseVisualStyleBackColor = false;
            this.uploadButton.Click += new System.EventHandler(this.uploadButton_Click);
            // 
            // fileNameTextBox
            // 
            this.fileNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.fileNameTextBox.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.fileNameTextBox.Location = new System.Drawing.Point(63, 121);
            this.fileNameTextBox.Name = "fileNameTextBox";
            this.fileNameTextBox.Size = new System.Drawing.Size(307, 21);
            this.fileNameTextBox.TabIndex = 2;
            // 
            // cancelButton
            // 
            this.cancelButton.BackColor = System.Drawing.Color.White;
            this.cancelButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cancelButton.BackgroundImage")));
            this.cancelButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cancelButton.ForeColor = System.Drawing.Color.Transparent;
            this.cancelButton.Location = new System.Drawing.Point(98, 468);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(111, 44);
            this.cancelButton.TabIndex = 6;
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // projectComboBox
            // 
            this.projectComboBox.BackColor = System.Drawing.Color.White;
            this.projectComboBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.projectComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.projectComboBox.FormattingEnabled = true;
            this.projectComboBox.ItemHeight = 22;
            this.projectComboBox.Location = new System.Drawing.Point(63, 192);
            this.projectComboBox.Name = "projectComboBox";
            this.projectComboBox.Size = new System.Drawing.Size(310, 30);
            this.projectComboBox.TabIndex = 7;
            this.projectComboBox.Visible = false;
            this.projectComboBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.projectComboBox_DrawItem);
            this.projectComboBox.SelectedIndexChanged += new System.EventHandler(this.projectComboBox_SelectedIndexChanged);
            // 
            // singleFileRadioButton
            // 
            this.singleFileRadioButton.AutoSize = true;
            this.singleFileRadioButton.Checked = true;
            this.singleFileRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.singleFileRadioButton.ForeColor = System.Drawing.Color.DimGray;
            this.singleFileRadioButton.Location = new System.Drawing.Point(60, 159);
            this.singleFileRadioButton.Name = "singleFileRadioButton";
            this.singleFileRadioButton.Size = new System.Drawing.Size(87, 21);
            this.singleFileRadioButton.TabIndex = 8;
            this.singleFileRadioButton.TabStop = true;
            this.singleFileRadioButton.Text = "Single file";
            this.singleFileRadioButton.UseVisualStyleBackColor = true;
            this.singleFileRadioButton.CheckedChanged += new System.EventHandler(this.singleFileRadioButton_CheckedChanged);
            // 
            // projectFileRadioButton
            // 
            this.projectFileRadioButton.AutoSize = true;
            this.projectFileRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.projectFileRadioButton.ForeColor = System.Drawing.Color.DimGray;
            this.projectFileRadioButton.Location = new System.Drawing.Point(204, 159);
            this.projectFileRadioButton.Name = "projectFileRadioButton";
            this.projectFileRadioButton.Size = new System.Drawing.Size(70, 21);
            this.projectFileRadioButton.TabIndex = 9;
            this.projectFileRadioButton.Text = "Project";
            this.projectFileRadioButton.UseVisualStyleBackColor = true;
            this.projectFileRadioButton.CheckedChanged += new System.EventHandler(this.projectFileRadioButton_CheckedChanged);
            // 
            // ConversionToleranceComboBox
            // 
            this.ConversionToleranceComboBox.BackColor = System.Drawing.Color.White;
            this.ConversionToleranceComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ConversionToleranceComboBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ConversionToleranceComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.ConversionToleranceComboBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.ConversionToleranceComboBox.FormattingEnabled = true;
            this.ConversionToleranceComboBox.ItemHeight = 20;
            this.ConversionToleranceComboBox.Items.AddRange(new object[] {
            "Millimeter",
            "Inch"});
            this.ConversionToleranceComboBox.Location = new System.Drawing.Point(148, 267);
            this.ConversionToleranceComboBox.Name = "ConversionToleranceComboBox";
            this.ConversionToleranceComboBox.Size = new System.Drawing.Size(225, 28);
            this.ConversionToleranceComboBox.TabIndex = 13;
            this.ConversionToleranceComboBox.SelectedIndexChanged += new System.EventHandler(this.ConversionToleranceComboBox_SelectedIndexChanged);
            // 
            // toleranceTrackBar
            // 
            this.toleranceTrackBar.AutoSize = false;
            this.toleranceTrackBar.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.toleranceTrackBar.Location = new System.Drawing.Point(219, 358);
            this.toleranceTrackBar.Name = "toleranceTrackBar";
            this.toleranceTrackBar.Size = new System.Drawing.Size(161, 26);
            this.toleranceTrackBar.TabIndex = 20;
            this.toleranceTrackBar.TickStyle = System.Windows.Forms.TickStyle.None;
            this.toleranceTrackBar.ValueChanged += new System.EventHandler(this.toleranceTrackBar_ValueChanged);
            // 
            // planeAngleTrackBar
            // 
            this.planeAngleTrackBar.AutoSize = false;
            this.planeAngleTrackBar.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.planeAngleTrackBar.Location = new System.Drawing.Point(219, 405);
            this.planeAngleTrackBar.Name = "planeAngleTrackBar";
            this.planeAngleTrackBar.Size = new System.Drawing.Size(161, 26);
            this.planeAngleTrackBar.TabIndex = 21;
            this.planeAngleTrackBar.TickFrequency = 1000000;
            this.planeAngleTrackBar.TickStyle = System.Windows.Forms.TickStyle.None;
            this.planeAngleTrackBar.ValueChanged += new System.EventHandler(this.planeAngleTrackBar_ValueChanged);
            // 
            // backgroundWithoutOptionsPictureBox
            // 
            this.backgroundWithoutOptionsPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("backgroundWithoutOptionsPictureBox.Image")));
            this.backgroundWithoutOptionsPictureBox.InitialImage = null;
            this.backgroundWithoutOptionsPictureBox.Location = new System.Drawing.Point(-4, 0);
            this.backgroundWithoutOptionsPictureBox.Name = "backgroundWithoutOptionsPictureBox";
            this.backgroundWithoutOptionsPictureBox.Size = new System.Drawing.Size(440, 541);
            this.backgroundWithoutOptionsPictureBox.TabIndex = 23;
            this.backgroundWithoutOptionsPictureBox.TabStop = false;
            // 
            // fusionBackgroundPictureBox
            // 
            this.fusionBackgroundPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("fusionBackgroundPictureBox.Image")));
            this.fusionBackgroundPictureBox.InitialImage = null;
            this.fusionBackgroundPictureBox.Location = new System.Drawing.Point(-4, 0);
            this.fusionBackgroundPictureBox.Name = "fusionBackgroundPictureBox";
            this.fusionBackgroundPictureBox.Size = new System.Drawing.Size(440, 540);
            this.fusionBackgroundPictureBox.TabIndex = 19;
            this.fusionBackgroundPictureBox.TabStop = false;
            this.fusionBackgroundPictureBox.Visible = false;
            // 
            // planeAngleTextBox
            // 
            this.planeAngleTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.planeAngleTextBox.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.planeAngleTextBox.Location = new System.Drawing.Point(148, 405);
            this.planeAngleTextBox.Name = "planeAngleTextBox";
            this.planeAngleTextBox.Size = new System.Drawing.Size(65, 19);
            this.planeAngleTextBox.TabIndex = 14;
            this.planeAngleTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.planeAngleTextBox_KeyPress);
            // 
            // toleranceTextBox
            // 
            this.toleranceTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.toleranceTextBox.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.toleranceTextBox.Location = new System.Drawing.Point(148, 360);
            this.toleranceTextBox.Name = "toleranceTextBox";
            this.toleranceTextBox.Size = new System.Drawing.Size(65, 19);
            this.toleranceTextBox.TabIndex = 18;
            this.toleranceTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.toleranceTextBox_KeyPress);
            // 
            // qualityComboBox
            // 
            this.qualityComboBox.BackColor = System.Drawing.Color.White;
            this.qualityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.qualityComboBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.qualityComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.qualityComboBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.qualityComboBox.FormattingEnabled = true;
            this.qualityComboBox.ItemHeight = 20;
            this.qualityComboBox.Items.AddRange(new object[] {
            "Low",
            "Medium",
            "High",
            "Custom"});
            this.qualityComboBox.Location = new System.Drawing.Point(148, 313);
            this.qualityComboBox.Name = "qualityComboBox";
            this.qualityComboBox.Size = new System.Drawing.Size(225, 28);
            this.qualityComboBox.TabIndex = 22;
            this.qualityComboBox.SelectedIndexChanged += new System.EventHandler(this.qualityComboBox_SelectedIndexChanged);
            // 
            // backgroundPictureBox
            // 
            this.backgroundPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("backgroundPictureBox.Image")));
            this.backgroundPictureBox.InitialImage = null;
            this.backgroundPictureBox.Location = new System.Drawing.Point(-4, 0);
            this.backgroundPictureBox.Name = "backgroundPictureBox";
            this.backgroundPictureBox.Size = new System.Drawing.Size(440, 540);
            this.backgroundPictureBox.TabIndex = 4;
            this.backgroundPictureBox.TabStop = false;
            // 
            // FileNameOptionForm
            // 
            this.AcceptButton = this.uploadButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(434, 541);
            this.Controls.Add(this.qualityComboBox);
            this.Controls.Add(this.planeAngleTrackBar);
            this.Controls.Add(this.toleranceTrackBar);
            this.Controls.Add(this.toleranceTextBox);
            this.Controls.Add(this.ConversionToleranceComboBox);
            this.Controls.Add(this.planeAngleTextBox);
            this.Controls.Add(this.projectFileRadioButton);
            this.Controls.Add(this.singleFileRadioButton);
            this.Controls.Add(this.projectComboBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.fileNameTextBox);
            this.Controls.Add(this.uploadButton);
            this.Controls.Add(this.backgroundPictureBox);
            this.Controls.Add(this.fusionBackgroundPictureBox);
            this.Controls.Add(this.backgroundWithoutOptionsPictureBox);
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileNameOptionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "solmeRel";
            ((System.ComponentModel.ISupportInitialize)(this.toleranceTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.planeAngleTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.backgroundWithoutOptionsPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fusionBackgroundPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.backgroundPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
