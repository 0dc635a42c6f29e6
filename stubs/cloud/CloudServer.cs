// Stand-in for the cloud service: an HTTP server on loopback with the accounts and projects of
// accounts.txt, sessions in memory, and uploads stored in a folder, each recorded with its
// project, application and requested action in uploads.txt there.
// Usage: cloud.exe [address, default http://localhost:8765/] [upload folder, default ./uploads]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace CloudStandIn
{
    /// <summary>
    /// Serves a loopback HTTP API over the accounts in accounts.txt beside the executable, where a
    /// "user" line gives a password and starts a project list and each "project" line adds an id
    /// and a name to the user above it. A background thread reads each request body and answers
    /// with UTF-8 text from handle: /login takes "email\npassword" and returns a new session id,
    /// /projects lists the session's projects one per line, and /upload writes the body into the
    /// user's folder and appends a tab-separated record to uploads.txt. Sessions are kept only in
    /// memory.
    /// </summary>
    public class CloudServer
    {
        private readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
        private readonly Dictionary<string, Dictionary<string, string>> projects = new Dictionary<string, Dictionary<string, string>>();
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        private readonly string uploadDir;
        private readonly HttpListener listener = new HttpListener();
        private static readonly string[] actions = { "upload", "print", "IndustrialQ" };

        public CloudServer(string address, string uploadDir)
        {
            this.uploadDir = uploadDir;
            string user = null;
            foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.txt")))
            {
                string[] words = line.Split(new char[] { ' ' }, 3);
                if (words[0] == "user")
                {
                    user = words[1];
                    passwords[user] = words[2];
                    projects[user] = new Dictionary<string, string>();
                }
                else if (words[0] == "project")
                {
                    projects[user][words[1]] = words[2];
                }
            }
            listener.Prefixes.Add(address);
            listener.Start();
            new Thread(serve) { IsBackground = true }.Start();
        }

        public void stop()
        {
            listener.Close();
        }

        private void serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                int status = 200;
                string answer;
                byte[] body;
                using (MemoryStream data = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(data);
                    body = data.ToArray();
                }
                answer = handle(context.Request.Url.AbsolutePath, context.Request.QueryString, body, ref status);
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private string handle(string path, System.Collections.Specialized.NameValueCollection query, byte[] body, ref int status)
        {
            if (path == "/login")
            {
                string[] login = Encoding.UTF8.GetString(body).Split('\n');
                string password;
                if (login.Length != 2 || !passwords.TryGetValue(login[0], out password) || password != login[1])
                {
                    status = 403;
                    return "Wrong e-mail or password";
                }
                string session = Guid.NewGuid().ToString("N");
                sessions[session] = login[0];
                return session;
            }

            string user;
            if (!sessions.TryGetValue(query["session"] ?? "", out user))
            {
                status = 401;
                return "Session expired, please sign in again (Account)";
            }
            if (path == "/projects")
            {
                return string.Concat(projects[user].Select(p => p.Key + " " + p.Value + "\n"));
            }
            if (path != "/upload")
            {
                status = 404;
                return "Not found";
            }

            string project = query["project"] ?? "";
            string name = Path.GetFileName(query["name"] ?? "");
            int action;
            if (project != "" && !projects[user].ContainsKey(project) || name == "" || !int.TryParse(query["action"], out action) || action < 0 || action >= actions.Length)
            {
                status = 400;
                return "Unknown project, name or action";
            }
            string folder = Path.Combine(uploadDir, user);
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, name), body);
            File.AppendAllText(Path.Combine(uploadDir, "uploads.txt"), string.Join("\t", user, project, query["app"], actions[action], name) + "\n");
            return name + " uploaded" + (project == "" ? "" : " to project " + projects[user][project]) + "."
                + (action == 0 ? "" : " " + (action == 1 ? "Print" : "IndustrialQ") + " request recorded.");
        }

        public static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "http://localhost:8765/";
            new CloudServer(address, args.Length > 1 ? args[1] : Path.GetFullPath("uploads"));
            Console.WriteLine("Cloud stand-in listening on " + address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
