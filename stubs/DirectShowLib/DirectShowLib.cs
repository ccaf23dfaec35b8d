// Stand-in for DirectShowLib (the managed DirectShow interfaces) and the DirectShow graph and
// renderer behind them: a host program, not rebuilt. Only the types and members the program
// calls. The filter graph keeps the opened file, its state, rate and position (which runs on
// with the clock while the graph runs, and sends EC_COMPLETE at the end) and draws nothing.
// A file's length, frame rate and frame size come from ffprobe, and the sample grabber's
// buffer holds the frame at the graph's position, decoded by ffmpeg (Debian's ffmpeg), as a
// bottom-up RGB24 image.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace DirectShowLib
{
    public enum EventCode { Complete = 0x01 }

    public enum OABool { False = 0, True = -1 }

    [Flags]
    public enum WindowStyle { ClipChildren = 0x02000000, ClipSiblings = 0x04000000, Child = 0x40000000 }

    public static class MediaType
    {
        public static readonly Guid Video = new Guid("73646976-0000-0010-8000-00aa00389b71");
        public static readonly Guid Audio = new Guid("73647561-0000-0010-8000-00aa00389b71");
    }

    public static class MediaSubType
    {
        public static readonly Guid RGB24 = new Guid("e436eb7d-524f-11ce-9f53-0020af0ba770");
    }

    public static class FormatType
    {
        public static readonly Guid VideoInfo = new Guid("05589f80-c356-11ce-bf01-00aa0055595a");
    }

    public class AMMediaType
    {
        public Guid majorType, subType, formatType;
        public int formatSize;
        public IntPtr formatPtr;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DsRect { public int left, top, right, bottom; }

    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct BitmapInfoHeader
    {
        public int Size, Width, Height;
        public short Planes, BitCount;
        public int Compression, ImageSize, XPelsPerMeter, YPelsPerMeter, ClrUsed, ClrImportant;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class VideoInfoHeader
    {
        public DsRect SrcRect, TargetRect;
        public int BitRate, BitErrorRate;
        public long AvgTimePerFrame;
        public BitmapInfoHeader BmiHeader;
    }

    public static class DsUtils
    {
        public static void FreeAMMediaType(AMMediaType mediaType)
        {
            if (mediaType.formatPtr != IntPtr.Zero)
                Marshal.FreeCoTaskMem(mediaType.formatPtr);
            mediaType.formatPtr = IntPtr.Zero;
            mediaType.formatSize = 0;
        }
    }

    public static class DsError
    {
        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0)
                throw new COMException("DirectShow error 0x" + hr.ToString("X8"), hr);
        }
    }

    public interface IBaseFilter { }

    public interface IFilterGraph { int AddFilter(IBaseFilter filter, string name); }

    public interface IGraphBuilder : IFilterGraph { int AddSourceFilter(string fileName, string filterName, out IBaseFilter filter); }

    public interface IFilterGraph2 : IGraphBuilder { }

    public interface IMediaControl { int Run(); int Pause(); int Stop(); }

    public interface IMediaEvent
    {
        int GetEventHandle(out IntPtr hEvent);
        int GetEvent(out EventCode eventCode, out IntPtr param1, out IntPtr param2, int msTimeout);
        int FreeEventParams(EventCode eventCode, IntPtr param1, IntPtr param2);
    }

    public interface IMediaPosition
    {
        int get_Duration(out double length);
        int put_CurrentPosition(double time);
        int get_CurrentPosition(out double time);
        int put_Rate(double rate);
        int get_Rate(out double rate);
    }

    public interface IMediaSeeking { }

    public interface IVideoFrameStep
    {
        int Step(int frames, [MarshalAs(UnmanagedType.IUnknown)] object stepObject);
        int CanStep(int multiple, [MarshalAs(UnmanagedType.IUnknown)] object stepObject);
    }

    public interface IVideoWindow
    {
        int put_Owner(IntPtr owner);
        int put_WindowStyle(WindowStyle style);
        int put_Visible(OABool visible);
        int SetWindowPosition(int left, int top, int width, int height);
    }

    public interface ISampleGrabber
    {
        int SetMediaType(AMMediaType mediaType);
        int GetConnectedMediaType(AMMediaType mediaType);
        int SetBufferSamples(bool bufferThem);
        int GetCurrentBuffer(ref int bufferSize, IntPtr buffer);
    }

    public interface ICaptureGraphBuilder2
    {
        int SetFiltergraph(IGraphBuilder graph);
        int RenderStream(Guid? pinCategory, Guid? mediaType, object source, IBaseFilter compressor, IBaseFilter renderer);
    }

    static class HResult
    {
        public const int S_OK = 0, E_ABORT = unchecked((int)0x80004004), E_INVALIDARG = unchecked((int)0x80070057),
            E_POINTER = unchecked((int)0x80004003), VFW_E_NOT_CONNECTED = unchecked((int)0x80040209),
            VFW_E_NOT_FOUND = unchecked((int)0x80040216), VFW_E_CANNOT_RENDER = unchecked((int)0x80040218),
            VFW_E_WRONG_STATE = unchecked((int)0x80040227), VFW_E_UNSUPPORTED_STREAM = unchecked((int)0x80040265);
    }

    /// <summary>The file source: what ffprobe reads from the file.</summary>
    class SourceFilter : IBaseFilter
    {
        public string File;
        public double Duration, FrameRate;
        public int Width, Height;

        public static string Run(string program, params string[] args)
        {
            var info = new ProcessStartInfo(program, string.Join(" ", Array.ConvertAll(args, a => "\"" + a.Replace("\"", "\\\"") + "\"")))
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode == 0 ? output : null;
            }
        }

        static double Number(string text)
        {
            string[] parts = (text ?? "").Split('/');
            double value, divisor = 1;
            if (!double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                || (parts.Length > 1 && !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out divisor)) || divisor == 0)
                return 0;
            return value / divisor;
        }

        public static int Open(string fileName, out SourceFilter source)
        {
            source = null;
            string file = fileName.Replace('\\', '/');
            if (!System.IO.File.Exists(file))
                return HResult.VFW_E_NOT_FOUND;
            string output = Run("ffprobe", "-v", "error", "-select_streams", "v:0", "-show_entries",
                "stream=width,height,avg_frame_rate,r_frame_rate:format=duration", "-of", "default=nw=1", file);
            if (output == null)
                return HResult.VFW_E_UNSUPPORTED_STREAM;
            var values = new Dictionary<string, string>();
            foreach (string line in output.Split('\n'))
                if (line.IndexOf('=') > 0)
                    values[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
            string text;
            source = new SourceFilter { File = file };
            source.Width = (int)Number(values.TryGetValue("width", out text) ? text : null);
            source.Height = (int)Number(values.TryGetValue("height", out text) ? text : null);
            source.FrameRate = Number(values.TryGetValue("avg_frame_rate", out text) ? text : null);
            if (source.FrameRate == 0)
                source.FrameRate = Number(values.TryGetValue("r_frame_rate", out text) ? text : null);
            source.Duration = Number(values.TryGetValue("duration", out text) ? text : null);
            if (source.Duration == 0 && source.FrameRate > 0)
            {
                // An elementary stream (.m2v) has no length in its header: count its frames.
                output = Run("ffprobe", "-v", "error", "-select_streams", "v:0", "-count_packets", "-show_entries",
                    "stream=nb_read_packets", "-of", "default=nw=1:nk=1", file);
                source.Duration = Number(output == null ? null : output.Trim()) / source.FrameRate;
            }
            return HResult.S_OK;
        }
    }

    public class SampleGrabber : ISampleGrabber, IBaseFilter
    {
        internal FilterGraph Graph;
        internal SourceFilter Source;
        private bool buffering;
        private byte[] frame;
        private double framePosition = -1;

        private int Stride { get { return (Source.Width * 3 + 3) & ~3; } }

        public int SetMediaType(AMMediaType mediaType)
        {
            return mediaType.majorType == MediaType.Video && mediaType.subType == MediaSubType.RGB24 ? HResult.S_OK : HResult.E_INVALIDARG;
        }

        public int SetBufferSamples(bool bufferThem)
        {
            buffering = bufferThem;
            return HResult.S_OK;
        }

        public int GetConnectedMediaType(AMMediaType mediaType)
        {
            if (Source == null)
                return HResult.VFW_E_NOT_CONNECTED;
            var header = new VideoInfoHeader();
            header.AvgTimePerFrame = Source.FrameRate > 0 ? (long)(10000000 / Source.FrameRate) : 0;
            header.BmiHeader = new BitmapInfoHeader
            {
                Size = 40, Width = Source.Width, Height = Source.Height, Planes = 1, BitCount = 24,
                ImageSize = Stride * Source.Height
            };
            mediaType.majorType = MediaType.Video;
            mediaType.subType = MediaSubType.RGB24;
            mediaType.formatType = FormatType.VideoInfo;
            mediaType.formatSize = Marshal.SizeOf(typeof(VideoInfoHeader));
            mediaType.formatPtr = Marshal.AllocCoTaskMem(mediaType.formatSize);
            Marshal.StructureToPtr(header, mediaType.formatPtr, false);
            return HResult.S_OK;
        }

        /// <summary>
        /// With a null buffer only the size is given. Otherwise the frame at the graph's position
        /// is decoded (once per position) and copied in, rows bottom-up and 4-byte aligned.
        /// </summary>
        public int GetCurrentBuffer(ref int bufferSize, IntPtr buffer)
        {
            if (Source == null || !buffering)
                return HResult.VFW_E_WRONG_STATE;
            int size = Stride * Source.Height;
            if (buffer == IntPtr.Zero)
            {
                bufferSize = size;
                return HResult.S_OK;
            }
            if (bufferSize < size)
                return HResult.E_INVALIDARG;
            double position;
            Graph.get_CurrentPosition(out position);
            position = Math.Max(0, Math.Min(position, Source.Duration - 1 / Source.FrameRate));
            if (frame == null || position != framePosition)
            {
                frame = Decode(position);
                framePosition = position;
            }
            if (frame == null)
                return HResult.VFW_E_WRONG_STATE;
            int row = Source.Width * 3;
            for (int y = 0; y < Source.Height; y++)
                Marshal.Copy(frame, y * row, buffer + y * Stride, row);
            return HResult.S_OK;
        }

        private byte[] Decode(double position)
        {
            var info = new ProcessStartInfo("ffmpeg", "-v error -ss " + position.ToString("0.######", CultureInfo.InvariantCulture)
                + " -i \"" + Source.File.Replace("\"", "\\\"") + "\" -frames:v 1 -vf vflip -pix_fmt bgr24 -f rawvideo -")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            using (var bytes = new MemoryStream())
            {
                process.StandardError.ReadToEndAsync();
                process.StandardOutput.BaseStream.CopyTo(bytes);
                process.WaitForExit();
                return bytes.Length >= Source.Width * 3 * Source.Height ? bytes.ToArray() : null;
            }
        }
    }

    public class CaptureGraphBuilder2 : ICaptureGraphBuilder2
    {
        private FilterGraph graph;

        public int SetFiltergraph(IGraphBuilder graph)
        {
            this.graph = graph as FilterGraph;
            return this.graph == null ? HResult.E_INVALIDARG : HResult.S_OK;
        }

        /// <summary>
        /// Connects the source's video through the grabber (passed as the filter in between or as
        /// the renderer) to a renderer that draws nothing. Audio has nowhere to be drawn and
        /// renders as long as the file has a length.
        /// </summary>
        public int RenderStream(Guid? pinCategory, Guid? mediaType, object source, IBaseFilter compressor, IBaseFilter renderer)
        {
            var file = source as SourceFilter;
            if (file == null)
                return HResult.E_POINTER;
            if (mediaType == MediaType.Audio)
                return file.Duration > 0 ? HResult.S_OK : HResult.VFW_E_CANNOT_RENDER;
            var grabber = (compressor as SampleGrabber) ?? (renderer as SampleGrabber);
            if (file.Width <= 0 || file.Height <= 0 || file.FrameRate <= 0)
                return HResult.VFW_E_CANNOT_RENDER;
            if (grabber != null)
            {
                grabber.Source = file;
                grabber.Graph = graph;
            }
            return HResult.S_OK;
        }
    }

    public class FilterGraph : IFilterGraph2, IMediaControl, IMediaEvent, IMediaPosition, IMediaSeeking, IVideoFrameStep, IVideoWindow
    {
        private enum GraphState { Stopped, Paused, Running }

        private readonly object sync = new object();
        private SourceFilter source;
        private GraphState state;
        private double position, rate = 1;
        private DateTime runFrom;
        private Timer completion;
        private readonly Queue<EventCode> events = new Queue<EventCode>();
        private ManualResetEvent eventSignal;

        public int AddSourceFilter(string fileName, string filterName, out IBaseFilter filter)
        {
            SourceFilter file;
            int hr = SourceFilter.Open(fileName, out file);
            filter = file;
            if (hr == HResult.S_OK)
                source = file;
            return hr;
        }

        public int AddFilter(IBaseFilter filter, string name)
        {
            var grabber = filter as SampleGrabber;
            if (grabber != null)
                grabber.Graph = this;
            return filter == null ? HResult.E_POINTER : HResult.S_OK;
        }

        private double Duration { get { return source == null ? 0 : source.Duration; } }

        private double Now
        {
            get
            {
                if (state != GraphState.Running)
                    return position;
                return Math.Min(Duration, position + (DateTime.UtcNow - runFrom).TotalSeconds * rate);
            }
        }

        /// <summary>Fixes the position at the clock's reading and times the end of the file.</summary>
        private void Restart(GraphState next)
        {
            position = Now;
            runFrom = DateTime.UtcNow;
            state = next;
            if (completion != null)
                completion.Dispose();
            completion = null;
            if (state == GraphState.Running)
                completion = new Timer(OnCompletion, null, (long)Math.Max(0, (Duration - position) / rate * 1000), Timeout.Infinite);
        }

        private void OnCompletion(object unused)
        {
            lock (sync)
            {
                if (state != GraphState.Running || completion == null)
                    return;
                events.Enqueue(EventCode.Complete);
                if (eventSignal != null)
                    eventSignal.Set();
            }
        }

        public int Run() { lock (sync) { if (source == null) return HResult.VFW_E_WRONG_STATE; Restart(GraphState.Running); } return HResult.S_OK; }

        public int Pause() { lock (sync) Restart(GraphState.Paused); return HResult.S_OK; }

        public int Stop() { lock (sync) Restart(GraphState.Stopped); return HResult.S_OK; }

        /// <summary>
        /// The handle is signalled while events wait. The graph keeps its own reference to it, so
        /// the caller may own and close the handle it is given.
        /// </summary>
        public int GetEventHandle(out IntPtr hEvent)
        {
            lock (sync)
            {
                if (eventSignal == null)
                {
                    bool added = false;
                    eventSignal = new ManualResetEvent(events.Count > 0);
                    eventSignal.SafeWaitHandle.DangerousAddRef(ref added);
                }
                hEvent = eventSignal.SafeWaitHandle.DangerousGetHandle();
            }
            return HResult.S_OK;
        }

        public int GetEvent(out EventCode eventCode, out IntPtr param1, out IntPtr param2, int msTimeout)
        {
            param1 = param2 = IntPtr.Zero;
            eventCode = 0;
            DateTime until = DateTime.UtcNow.AddMilliseconds(msTimeout < 0 ? int.MaxValue : msTimeout);
            while (true)
            {
                lock (sync)
                {
                    if (events.Count > 0)
                    {
                        eventCode = events.Dequeue();
                        return HResult.S_OK;
                    }
                    if (eventSignal != null)
                        eventSignal.Reset();
                }
                if (DateTime.UtcNow >= until)
                    return HResult.E_ABORT;
                Thread.Sleep(10);
            }
        }

        public int FreeEventParams(EventCode eventCode, IntPtr param1, IntPtr param2) { return HResult.S_OK; }

        public int get_Duration(out double length) { length = Duration; return source == null ? HResult.VFW_E_WRONG_STATE : HResult.S_OK; }

        public int get_CurrentPosition(out double time) { lock (sync) time = Now; return HResult.S_OK; }

        public int put_CurrentPosition(double time)
        {
            lock (sync)
            {
                Restart(state);
                position = Math.Max(0, Math.Min(time, Duration));
                Restart(state);
            }
            return HResult.S_OK;
        }

        public int get_Rate(out double rate) { rate = this.rate; return HResult.S_OK; }

        public int put_Rate(double rate)
        {
            if (rate <= 0)
                return HResult.E_INVALIDARG;
            lock (sync)
            {
                Restart(state);
                this.rate = rate;
                Restart(state);
            }
            return HResult.S_OK;
        }

        public int CanStep(int multiple, object stepObject) { return source != null && source.FrameRate > 0 ? 0 : 1; }

        /// <summary>Moves on by whole frames and leaves the graph paused.</summary>
        public int Step(int frames, object stepObject)
        {
            if (CanStep(0, null) != 0)
                return HResult.E_INVALIDARG;
            lock (sync)
            {
                Restart(GraphState.Paused);
                position = Math.Min(Duration, position + frames / source.FrameRate);
            }
            return HResult.S_OK;
        }

        public int put_Owner(IntPtr owner) { return HResult.S_OK; }

        public int put_WindowStyle(WindowStyle style) { return HResult.S_OK; }

        public int put_Visible(OABool visible) { return HResult.S_OK; }

        public int SetWindowPosition(int left, int top, int width, int height) { return HResult.S_OK; }
    }
}
