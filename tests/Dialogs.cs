using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Max;
using CloudStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// What every test starts from: the cloud stand-in on a free loopback port with a fresh upload
    /// folder, a fresh user settings folder and the sample scene opened in the 3ds Max stand-in.
    /// </summary>
    public abstract class Setup
    {
        private static CloudServer cloud;
        protected readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        protected readonly string uploads;
        protected readonly Scene scene;

        protected Setup()
        {
            uploads = Path.Combine(root, "uploads");
            if (cloud != null)
            {
                cloud.stop();
            }
            string cloudUrl = "http://localhost:" + freePort() + "/";
            cloud = new CloudServer(cloudUrl, uploads);
            Environment.SetEnvironmentVariable("SOLMEREL_CLOUD_URL", cloudUrl);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "config"));
            scene = new Scene(root, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.txt"));
            GlobalInterface.Instance = scene;
            _telvaBex.Plugin.initSession();
        }

        /// <summary>
        /// Points the plug-in at a loopback port where nothing listens.
        /// </summary>
        protected static void stopService()
        {
            Environment.SetEnvironmentVariable("SOLMEREL_CLOUD_URL", "http://localhost:" + freePort() + "/");
        }

        private static int freePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        protected string sessionFile
        {
            get { return Path.Combine(root, "config", "solmeRel", "session"); }
        }
    }

    /// <summary>
    /// Runs what opens modal dialogs and answers them as a user would: each message box is
    /// recorded and closed, and each other dialog gets the next answer in turn, again after a
    /// message box over it is closed.
    /// </summary>
    public static class Dialogs
    {
        public static List<string> run(Action action, params Action<Form>[] answers)
        {
            List<string> messages = new List<string>();
            Queue<Action<Form>> pending = new Queue<Action<Form>>(answers);
            Form answered = null;
            Exception failure = null;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (top == null || top == answered)
                {
                    return;
                }
                answered = top;
                FieldInfo text = top.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    messages.Add((string)text.GetValue(top));
                    answered = null;
                    top.Close();
                }
                else
                {
                    // Answered after the tick returns, so that a message box the answer opens
                    // is seen by the next tick.
                    top.BeginInvoke((Action)(() =>
                    {
                        try
                        {
                            Assert.True(pending.Count > 0, "Unexpected dialog " + top.GetType().Name);
                            pending.Dequeue()(top);
                        }
                        catch (Exception ex)
                        {
                            failure = failure ?? ex;
                            top.Close();
                        }
                    }));
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            if (failure != null)
            {
                throw failure;
            }
            Assert.Empty(pending);
            return messages;
        }

        public static T control<T>(this Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        public static void type(this Form form, string name, string text)
        {
            form.control<TextBox>(name).Text = text;
        }

        public static void click(this Form form, string name)
        {
            form.control<Button>(name).PerformClick();
        }
    }
}
