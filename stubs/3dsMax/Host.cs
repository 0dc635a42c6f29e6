// Stand-in for 3ds Max, the host program: opens a scene, loads a plug-in assembly, calls its
// AssemblyMain, shows one button per ribbon command under its category, and calls
// AssemblyShutdown when its window is closed.
// Usage: 3dsMax.exe <3ds Max root folder> <scene file> <plug-in dll>
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using UiViewModels.Actions;

namespace Autodesk.Max
{
    public static class Host
    {
        /// <summary>
        /// Calls the static method of that name of each class of the plug-in that has one.
        /// </summary>
        private static void callEntryPoint(Assembly plugin, string name)
        {
            foreach (Type type in plugin.GetTypes())
            {
                MethodInfo method = type.GetMethod(name, BindingFlags.Public | BindingFlags.Static);
                if (method != null)
                {
                    method.Invoke(null, null);
                }
            }
        }

        [STAThread]
        public static void Main(string[] args)
        {
            GlobalInterface.Instance = new Scene(args[0], args[1]);
            // Like 3ds Max, the plug-in's own folder is searched for the assemblies it needs.
            string pluginDir = Path.GetDirectoryName(Path.GetFullPath(args[2]));
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                string file = Path.Combine(pluginDir, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            Assembly plugin = Assembly.LoadFrom(args[2]);
            callEntryPoint(plugin, "AssemblyMain");

            Form window = new Form { Text = "3ds Max - " + GlobalInterface.Instance.COREInterface13.CurFileName, Width = 480, Height = 140 };
            FlowLayoutPanel ribbon = new FlowLayoutPanel { Dock = DockStyle.Fill };
            var commands = plugin.GetTypes()
                .Where(t => !t.IsAbstract && typeof(CuiActionCommandAdapter).IsAssignableFrom(t))
                .Select(t => (CuiActionCommandAdapter)Activator.CreateInstance(t));
            foreach (var category in commands.GroupBy(c => c.Category))
            {
                GroupBox group = new GroupBox { Text = category.Key, AutoSize = true };
                FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true };
                foreach (CuiActionCommandAdapter command in category)
                {
                    Button button = new Button { Text = command.ActionText, AutoSize = true };
                    button.Click += (sender, e) => command.Execute(null);
                    buttons.Controls.Add(button);
                }
                group.Controls.Add(buttons);
                ribbon.Controls.Add(group);
            }
            window.Controls.Add(ribbon);
            window.FormClosed += (sender, e) => callEntryPoint(plugin, "AssemblyShutdown");
            Application.Run(window);
        }
    }
}
