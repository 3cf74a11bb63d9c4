using System;

namespace HiUpdateTools.Client.Wpf
{
    /// <summary>
    /// One file of a version: Name below the program's folder, like "\RensaTor.exe", its Size in
    /// bytes and its last write time (UTC) as Date.
    /// </summary>
    public class ServerConfigFile
    {
        public string Name { get; set; }
        public long Size { get; set; }
        public DateTime Date { get; set; }
    }
}
