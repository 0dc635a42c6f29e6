namespace _telvaBex
{
    /// <summary>
    /// One of the user's projects on the cloud service.
    /// </summary>
    public class ProjectItem
    {
        public int id;
        public string name;
    }
}
