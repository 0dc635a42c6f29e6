/*
 * Copies the solmeRel.xaml ribbon file from this assembly's folder into Ribbon\Extensions under
 * the directory returned by GetDir(19), then starts the _telvaBex session; AssemblyShutdown does
 * nothing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace _solmeRelAutodesk3DSMAXPlugin
{
    public static class AssemblyFunctions
    {     
            public static void AssemblyMain()
            {
                string maxRootDir = Autodesk.Max.GlobalInterface.Instance.COREInterface13.GetDir(19);
                string from = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "solmeRel.xaml");
                string to = Path.Combine(maxRootDir, "Ribbon\\Extensions\\solmeRel.xaml");
                // The copy is only tried when the target is missing, so an existing ribbon file is
                // never overwritten. A failed copy, such as one with no write access, only shows a
                // warning with both paths, and the session still starts.
                if (!File.Exists(to))
                {
                    try
                    {
                        File.Copy(from, to);
                    }
                    catch (Exception)
                    {
                        System.Windows.Forms.MessageBox.Show("Can't copy solmeRel.xaml to \n" + to + ", (access denied).\nPlease copy\n" + from + "\n to \n" + to + "\n manually", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                _telvaBex.Plugin.initSession();
            }

        public static void AssemblyShutdown()
        {
        }
    }
}
