using System;
using System.IO;
using HiUpdateTools.Client.Wpf;
using Xunit;

public class UpdateCheckerTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

    public void Dispose()
    {
        Directory.Delete(_folder, true);
    }

    // An update location that is a folder, as RensaTor's ClientConfig.xml can name one.
    private UpdateChecker Checker(string runningVersion)
    {
        File.WriteAllText(Path.Combine(_folder, "ClientConfig.xml"),
            "<ClientConfig><AutoUpdate>true</AutoUpdate><ClientPathType>file</ClientPathType>" +
            "<ClientPath>" + _folder + "/</ClientPath></ClientConfig>");
        File.WriteAllText(Path.Combine(_folder, "ServerConfig.xml"),
            "<ServerConfig><Name>RensaTor</Name><Version>1.2.0.0</Version><Files>" +
            "<ServerConfigFile><Name>\\RensaTor.exe</Name><Size>2048</Size><Date>2026-12-01T10:30:00Z</Date></ServerConfigFile>" +
            "</Files></ServerConfig>");
        return new UpdateChecker(Path.Combine(_folder, "ClientConfig.xml"), new Version(runningVersion));
    }

    [Fact]
    public void NewerVersionOnTheServerIsAnUpdate()
    {
        using (var checker = Checker("1.0.0.0"))
        {
            Assert.True(checker.Check());
            Assert.True(checker.ClientConfg.AutoUpdate);
            Assert.Equal(PathType.file, checker.ClientConfg.ClientPathType);
            Assert.Equal("RensaTor", checker.ServerConfg.Name);
            Assert.Equal("1.2.0.0", checker.ServerConfg.Version);
            var file = Assert.Single(checker.ServerConfg.Files);
            Assert.Equal("\\RensaTor.exe", file.Name);
            Assert.Equal(2048, file.Size);
            // The time is compared in UTC, so the result does not depend on the kind of the parsed
            // DateTime.
            Assert.Equal(new DateTime(2026, 12, 1, 10, 30, 0, DateTimeKind.Utc), file.Date.ToUniversalTime());
        }
    }

    [Fact]
    public void SameVersionIsNoUpdate()
    {
        using (var checker = Checker("1.2.0.0"))
        {
            Assert.False(checker.Check());
        }
    }
}
