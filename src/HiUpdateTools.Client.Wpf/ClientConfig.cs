namespace HiUpdateTools.Client.Wpf
{
    /// <summary>
    /// ClientConfig.xml beside the program: where its update location is.
    /// </summary>
    public class ClientConfig
    {
        public bool AutoUpdate { get; set; }
        public PathType ClientPathType { get; set; }
        public string ClientPath { get; set; }
    }
}
