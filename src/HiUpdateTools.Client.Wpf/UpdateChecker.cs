using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace HiUpdateTools.Client.Wpf
{
    public enum PathType
    {
        http,
        https,
        ftp,
        ftps,
        file
    }

    public enum ApplicationType
    {
        WinApplication,
        Service,
        WebApplication,
        AndroidApplication
    }

    /// <summary>
    /// Reads the client config, asks the update location for its ServerConfig.xml and starts the
    /// updater or the program.
    /// </summary>
    public class UpdateChecker : IDisposable
    {
        private readonly string _clientConfigPath;
        private readonly Version _runningVersion;

        public UpdateChecker(string clientConfigPath, Version runningVersion)
        {
            _clientConfigPath = clientConfigPath;
            _runningVersion = runningVersion;
            Downloader = new WebClient();
        }

        public ClientConfig ClientConfg { get; private set; }
        public ServerConfig ServerConfg { get; private set; }
        public WebClient Downloader { get; private set; }

        /// <summary>
        /// True when the update location holds a newer version than the running one.
        /// </summary>
        public bool Check()
        {
            using (var reader = File.OpenRead(_clientConfigPath))
            {
                ClientConfg = (ClientConfig)new XmlSerializer(typeof(ClientConfig)).Deserialize(reader);
            }

            var uri = new Uri(string.Format("{0}://{1}/ServerConfig.xml",
                                            ClientConfg.ClientPathType,
                                            ClientConfg.ClientPath.TrimEnd('/')));

            using (var reader = new StringReader(Downloader.DownloadString(uri)))
            {
                ServerConfg = (ServerConfig)new XmlSerializer(typeof(ServerConfig)).Deserialize(reader);
            }

            return new Version(ServerConfg.Version) > _runningVersion;
        }

        /// <summary>
        /// Starts the updater with the client config path and the running version.
        /// </summary>
        public void RunUpdate()
        {
            var updater = typeof(UpdateChecker).Assembly.Location;
            Process.Start(new ProcessStartInfo(updater, string.Format("\"{0}\" {1}", Path.GetFullPath(_clientConfigPath), _runningVersion))
            {
                WorkingDirectory = Path.GetDirectoryName(updater)
            });
        }

        public bool IsProcessOpen(string name)
        {
            return Process.GetProcessesByName(name).Length > 0;
        }

        /// <summary>
        /// Starts the program from the updater's folder with /noupdate, so that it does not offer
        /// the update again at once.
        /// </summary>
        public void RunApplication()
        {
            var folder = Path.GetDirectoryName(typeof(UpdateChecker).Assembly.Location);
            Process.Start(new ProcessStartInfo(Path.Combine(folder, ServerConfg.Name + ".exe"), "/noupdate")
            {
                WorkingDirectory = folder
            });
        }

        public void Dispose()
        {
            Downloader.Dispose();
        }
    }
}
