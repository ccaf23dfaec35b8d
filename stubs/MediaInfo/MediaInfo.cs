// Stand-in for the MediaInfo tool that Support.VideoCutExporter.RunHelperTool starts (outside
// code, not in the source). It hands the work on to mediainfo (Debian's package) and writes
// what GetVideoResolution reads back, beside the file: <name>-MediaInfo.xml holding
// <MediaInfo><MediaInfoChild Width=".." Height=".."/></MediaInfo>, the video's frame size.
// Usage: MediaInfo <file>
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;

static class MediaInfo
{
    static int Main(string[] args)
    {
        string file = string.Join(" ", args);
        if (!File.Exists(file))
        {
            Console.Error.WriteLine("MediaInfo <file>: no such file " + file);
            return 2;
        }
        var info = new ProcessStartInfo("mediainfo", "\"--Inform=Video;%Width%|%Height%\" \"" + file + "\"")
        { UseShellExecute = false, RedirectStandardOutput = true };
        string[] size;
        using (Process process = Process.Start(info))
        {
            size = (process.StandardOutput.ReadToEnd().Trim() + "|").Split('|');
            process.WaitForExit();
        }
        string folder = Path.GetDirectoryName(Path.GetFullPath(file)), name = Path.GetFileNameWithoutExtension(file);
        new XElement("MediaInfo", new XElement("MediaInfoChild", new XAttribute("Width", size[0]), new XAttribute("Height", size[1])))
            .Save(Path.Combine(folder, name + "-MediaInfo.xml"));
        return 0;
    }
}
