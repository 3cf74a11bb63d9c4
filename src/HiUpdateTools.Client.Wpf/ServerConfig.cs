using System.Collections.Generic;

namespace HiUpdateTools.Client.Wpf
{
    /// <summary>
    /// ServerConfig.xml of the update location: the program's name without ".exe", its newest
    /// version and the files of that version.
    /// </summary>
    public class ServerConfig
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public List<ServerConfigFile> Files { get; set; }
    }
}
