using System.Security.Cryptography;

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
}
