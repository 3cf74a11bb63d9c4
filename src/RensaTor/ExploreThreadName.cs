/*
 * Executable file names that GetBrowser passes to Process.Start; the close button strips ".exe"
 * from the stored name and matches running processes against the rest.
 */
namespace RensaTor
{
    public static class ExploreThreadName
    {
        /// <summary>
        /// Matching on close ignores case, so "Chrome.exe" finds a process named "chrome".
        /// </summary>
        public static readonly string IE = "iexplore.exe";
        public static readonly string Sogou = "sogouexplorer.exe";
        public static readonly string Theworld = "The world.exe";
        public static readonly string Firefox = "Firefox.exe";
        public static readonly string Opera = "opera.exe";
        public static readonly string SE360 = "360SE.exe";
        public static readonly string Chrome = "Chrome.exe";
        public static readonly string Safari = "Safari.exe";
        public static readonly string Maxthon = "Maxthon.exe";
        public static readonly string Netscape = "Netscape.exe";
    }
}
