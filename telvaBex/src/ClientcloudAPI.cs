using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace _telvaBex
{
    /// <summary>
    /// Calls to the cloud service over HTTP with plain text bodies. Every call throws WebException
    /// when the service can't be reached or refuses the request.
    /// </summary>
    public static class ClientcloudAPI
    {
        /// <summary>
        /// The service's address, from the SOLMEREL_CLOUD_URL environment variable.
        /// </summary>
        private static string serverUrl
        {
            get
            {
                string url = Environment.GetEnvironmentVariable("SOLMEREL_CLOUD_URL");
                return (string.IsNullOrEmpty(url) ? "http://localhost:8765" : url).TrimEnd('/') + "/";
            }
        }

        private static string request(string path, byte[] body)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                if (body == null)
                {
                    return client.DownloadString(serverUrl + path);
                }
                return Encoding.UTF8.GetString(client.UploadData(serverUrl + path, body));
            }
        }

        /// <summary>
        /// Signs in and answers the new session.
        /// </summary>
        public static string login(string email, string password)
        {
            return request("login", Encoding.UTF8.GetBytes(email + "\n" + password)).Trim();
        }

        public static List<ProjectItem> getProjectList(string session)
        {
            List<ProjectItem> projects = new List<ProjectItem>();
            // The service answers one project a line: its id, a space and its name.
            foreach (string line in request("projects?session=" + Uri.EscapeDataString(session), null).Split('\n'))
            {
                string[] parts = line.Trim().Split(new char[] { ' ' }, 2);
                if (parts.Length == 2)
                {
                    projects.Add(new ProjectItem { id = int.Parse(parts[0]), name = parts[1] });
                }
            }
            return projects;
        }

        /// <summary>
        /// Uploads the file as a single file (empty projectId) or into the project, asks for
        /// postAction (0 upload only, 1 print, 2 IndustrialQ) and answers the service's text.
        /// </summary>
        public static string uploadFile(string session, string projectId, string appName, int postAction, string fileName)
        {
            return request("upload?session=" + Uri.EscapeDataString(session) + "&project=" + Uri.EscapeDataString(projectId)
                + "&app=" + Uri.EscapeDataString(appName) + "&action=" + postAction
                + "&name=" + Uri.EscapeDataString(Path.GetFileName(fileName)), File.ReadAllBytes(fileName));
        }

        /// <summary>
        /// The service's own text for a refused request, or why it can't be reached.
        /// </summary>
        public static string getErrorMessage(WebException ex)
        {
            if (ex.Response == null)
            {
                return "Can't connect to server. Details: " + ex.Message;
            }
            using (StreamReader reader = new StreamReader(ex.Response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
