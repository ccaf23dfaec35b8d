// Stand-in for EncProj.exe, the MPEG cutter that Support.VideoCutExporter starts (outside code,
// not in the source). It hands the work on to ffmpeg (Debian's package). Two forms of call:
//   EncProj <out.m2v> [-profile N] -position <s> -duration <s> <in>
//       writes the stretch of <in> from -position to -duration (both in seconds from the start:
//       ExportCuts passes a segment's start and end, ExportClipList a clip's halves) as an
//       MPEG-2 video stream; -profile is taken and ffmpeg's own MPEG-2 settings are used;
//   EncProj /mpv <in.m2v> <out.m2v>
//       adds the MPEG video stream <in> to the end of <out>, which it makes when missing.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

static class EncProj
{
    static int Main(string[] args)
    {
        if (args.Length == 3 && args[0].ToLowerInvariant() == "/mpv")
        {
            using (Stream input = File.OpenRead(args[1]))
            using (Stream output = new FileStream(args[2], FileMode.Append))
                input.CopyTo(output);
            return 0;
        }
        string target = null, source = null;
        double position = 0, end = -1;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "-position" || args[i] == "-duration" || args[i] == "-profile")
            {
                if (i + 1 >= args.Length)
                    break;
                double value = double.Parse(args[++i], CultureInfo.InvariantCulture);
                if (args[i - 1] == "-position")
                    position = value;
                else if (args[i - 1] == "-duration")
                    end = value;
            }
            else if (target == null)
                target = args[i];
            else
                source = args[i];
        }
        if (target == null || source == null || end <= position)
        {
            Console.Error.WriteLine("EncProj <out> [-profile N] -position <s> -duration <s> <in> | EncProj /mpv <in> <out>");
            return 2;
        }
        string arguments = string.Format(CultureInfo.InvariantCulture,
            "-v error -y -ss {0} -i \"{1}\" -t {2} -an -c:v mpeg2video -q:v 2 -f mpeg2video \"{3}\"",
            position, source, end - position, target);
        using (Process ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", arguments) { UseShellExecute = false }))
        {
            ffmpeg.WaitForExit();
            return ffmpeg.ExitCode;
        }
    }
}
