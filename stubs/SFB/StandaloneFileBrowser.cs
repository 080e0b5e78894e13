// Stand-in for the Standalone File Browser package (SFB.StandaloneFileBrowser): a console dialog that prints
// its title and reads one path from standard input; an empty line or the end of input cancels.
using System;

namespace SFB
{
    public static class StandaloneFileBrowser
    {
        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect)
        {
            Console.WriteLine($"{title} ({extension}):");
            string path = Console.ReadLine();
            return string.IsNullOrWhiteSpace(path) ? new string[0] : new[] { path.Trim() };
        }
    }
}
