using System;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace _telvaBex
{
    /// <summary>
    /// What a host application's plug-in calls: the session, the sign-in, the export options
    /// dialog and the upload.
    /// </summary>
    public static class Plugin
    {
        public const string WindowTitle = "solmeRel";
        private static string session = "";
        private static string projectId = "";

        private static string sessionFileName
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "solmeRel", "session");
            }
        }

        /// <summary>
        /// Restores the session saved by the last sign-in, if any.
        /// </summary>
        public static void initSession()
        {
            session = File.Exists(sessionFileName) ? File.ReadAllText(sessionFileName).Trim() : "";
        }

        /// <summary>
        /// Shows the sign-in dialog; a new session is kept and saved for the next start.
        /// </summary>
        public static void accountForm()
        {
            using (LoginForm form = new LoginForm())
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    session = form.getSession();
                    Directory.CreateDirectory(Path.GetDirectoryName(sessionFileName));
                    File.WriteAllText(sessionFileName, session);
                }
            }
        }

        /// <summary>
        /// Signs in first when there is no session, then shows FileNameOptionForm. appId names
        /// the calling application; 6, 3ds Max, exports with its own settings, so it gets
        /// NO_OPTIONS. Answers true when the user pressed OK.
        /// </summary>
        public static bool initStlExportOptions(ref ExportOptions options, int appId)
        {
            if (session == "")
            {
                accountForm();
                if (session == "")
                {
                    return false;
                }
            }

            using (FileNameOptionForm form = new FileNameOptionForm(session, options, appId == 6 ? STL_OPTION_MOD.NO_OPTIONS : STL_OPTION_MOD.FULL_OPTIONS))
            {
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                options = form.options;
                projectId = form.getProjectId();
                return true;
            }
        }

        /// <summary>
        /// A writable folder for the exported file, ending with a separator.
        /// </summary>
        public static string getTargetUploadDirectory()
        {
            string dir = Path.Combine(Path.GetTempPath(), "solmeRel") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Uploads the file into the project picked in the last export dialog, or as a single
        /// file, asks for postAction (0 upload only, 1 print, 2 IndustrialQ) and shows the answer.
        /// </summary>
        public static void uploadForm(string stlFileName, string appName, int postAction)
        {
            try
            {
                MessageBox.Show(ClientcloudAPI.uploadFile(session, projectId, appName, postAction, stlFileName), WindowTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (WebException ex)
            {
                MessageBox.Show(ClientcloudAPI.getErrorMessage(ex), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
