/*
 * Plays a media file through a DirectShow filter graph shown inside a WinForms control, and can
 * copy the current frame into a 24-bit bitmap. Open builds the graph: a source filter, optional
 * codec filters from settings for .AVI files, an RGB24 sample grabber in front of the default
 * video renderer, and audio rendering. It then reads the frame size and rate from the grabber and
 * points m_evtQuit at the graph's event handle. Finally it starts a worker thread that drains
 * graph events and stops playback on completion. Play, Pause and Stop move m_GraphState between
 * Stopped, Paused and Running, while a 100 ms timer raises Tick. CleanupAndClose, reached from
 * Dispose, Close, the finalizer and failed opens, sets Closed, wakes the worker so it exits, and
 * releases the COM objects; the state field and the lock on the instance are shared by all these
 * paths.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using Ralbevan;
using DirectShowLib;

namespace Support
{
    class VideoPlayer : IDisposable
    {
        /// <summary>
        /// GetEvent with a zero timeout returns this HRESULT when the queue is empty; the worker
        /// treats it as the normal end of a drain and any other failing code as an error.
        /// </summary>
        private const int E_ABORT = unchecked((int)0x80004004);

        private const string CodecSettingsSection = "Codecs";

        /// <summary>
        /// Shared instance from CaldeRex.Instance; most failures in this class are passed to its
        /// AppendToExceptionFile before being thrown or shown.
        /// </summary>
        private Ralbevan.CaldeRex m_CaldeRex;
        /// <summary>
        /// Raised from mRenderTimer about every 100 ms on a thread-pool thread, with the timer's
        /// ElapsedEventArgs, while the timer is enabled.
        /// </summary>
        public event Ralbevan.Event_Timer Tick;

        private System.Timers.Timer mRenderTimer;

        /// <summary>
        /// Source of the codec CLSIDs and filter names read from the "Codecs" section in
        /// BuildGraph.
        /// </summary>
        private SettingsManager m_objSettingsManager;

        private string m_strFilePath;

        public enum PlaybackState
        {
            Stopped, Paused, Running, Closed
        }

        /// <summary>
        /// The graph built by BuildGraph; the control, event, seek and step interface fields below
        /// are casts of this one object, so they all stop working once it is released.
        /// </summary>
        private IFilterGraph2 m_objFilterGraph;

        private IMediaControl m_iPlayerControl;

        private IMediaEvent m_iPlayerEvent;

        /// <summary>
        /// IMediaPosition works in seconds as doubles; currentPosition, endTime and PlaybackSpeed
        /// go through it.
        /// </summary>
        private IMediaPosition m_iMediaSeek;

        private IMediaSeeking m_iMediaStep;

        private IVideoFrameStep m_iVideoFrameStep;

        /// <summary>
        /// Set to RGB24 with buffering on, so GetCurrentImage can copy the last frame that passed
        /// through it.
        /// </summary>
        private ISampleGrabber m_iSampleGrabber;

        private int m_iBitmapWidth;

        private int m_iBitmapHeight;

        /// <summary>
        /// ImageSize divided by height; it can exceed width * 3 because DIB lines are padded to 4
        /// bytes, e.g. width 638 gives 1914 bytes of pixels in a 1916-byte line.
        /// </summary>
        private int m_iBytesPerLine;

        private int m_iBufferSize;

        private double m_dFrameRate;

        /// <summary>
        /// Its own handle is swapped right after creation for the graph's event handle, so WaitOne
        /// waits for graph notifications; Set wakes the worker on close or on a source change.
        /// </summary>
        private ManualResetEvent m_evtQuit;

        /// <summary>
        /// Volatile because Run polls it on the caller's thread while the worker changes it through
        /// Stop; its default is Stopped, the enum's first value, so a fresh graph can be played at
        /// once.
        /// </summary>
        private volatile PlaybackState m_GraphState;

        /// <summary>
        /// Created in Init but started only in Open; ChangeSource keeps using the thread already
        /// running.
        /// </summary>
        private Thread m_EventThread;

        public delegate void ConnectionEventHandler(object sender);

        /// <summary>
        /// Raised on the worker thread while it holds the lock on this player, right after Stop; a
        /// handler that touches controls has to marshal to the UI thread.
        /// </summary>
        public event ConnectionEventHandler PlaybackEnded;

        /// <summary>
        /// Leaves the player without a graph; Open has to be called before any playback or frame
        /// call.
        /// </summary>
        public VideoPlayer()
        {
            Init();
        }

        public VideoPlayer(Control objCtrlView, string strFilePath)
        {
            Init();
            // Open logs and disposes on failure instead of throwing, so the instance can come back
            // closed.
            Open(objCtrlView, strFilePath);
            m_iPlayerEvent = m_objFilterGraph as IMediaEvent;
            m_iPlayerControl = m_objFilterGraph as IMediaControl;
            m_iMediaStep = m_objFilterGraph as IMediaSeeking;
            m_iMediaSeek = m_objFilterGraph as IMediaPosition;
            m_iVideoFrameStep = m_objFilterGraph as IVideoFrameStep;

        }

        /// <summary>
        /// Shared setup for both constructors: the timer starts disabled and the thread unstarted,
        /// so nothing runs until Open succeeds.
        /// </summary>
        private void Init()
        {
            m_objSettingsManager = new SettingsManager();
            m_CaldeRex = CaldeRex.Instance;
            mRenderTimer = new System.Timers.Timer(100);
            mRenderTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnPollTimerElapsed);
            mRenderTimer.Enabled = false;

            m_EventThread = new Thread(new ThreadStart(WorkerThread));
            m_EventThread.Name = "Video Play Thread";
        }

        /// <summary>
        /// Any exception is logged and the player disposed rather than rethrown. The thread can be
        /// started only once, so a second Open on the same instance throws ThreadStateException and
        /// ends in Dispose; ChangeSource is the path for loading another file.
        /// </summary>
        public void Open(Control objCtrlView, String sourceFilename)
        {
            mRenderTimer.Enabled = false;
            try
            {
                //Save for later
                m_strFilePath = sourceFilename;
                // BuildGraph catches its own errors, so in a new player a failed build shows up as
                // m_iPlayerEvent still null, and GetEventHandle below throws into the catch.
                BuildGraph(objCtrlView, sourceFilename);



                //Set up the event notification
                IntPtr nEvHandle;
                int hr;
                hr = m_iPlayerEvent.GetEventHandle(out nEvHandle);
                if (hr != 0)
                {
                    m_CaldeRex.AppendToExceptionFile("IMediaEvents::GetEventHandle");
                    DsError.ThrowExceptionForHR(hr);
                }
                m_evtQuit = new ManualResetEvent(false);
                // With the handle replaced, the worker's WaitOne waits on the graph's event, which
                // DirectShow keeps signaled while notifications are queued.
                m_evtQuit.SafeWaitHandle = new SafeWaitHandle(nEvHandle, true);

                //We are now ready to go
                m_EventThread.Start();
                // Tick starts only after the worker thread is running.
                mRenderTimer.Enabled = true;
            }
            catch (Exception excE)
            {
                m_CaldeRex.AppendToExceptionFile(excE);
                Dispose();
            }
        }

        public void OnTick(System.Timers.ElapsedEventArgs e)
        {
            if (Tick != null)
            {
                Tick(this, e);
            }
        }

        public void OnPollTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            OnTick(e);
        }

        /// <summary>
        /// Waits for the graph event, then under the lock drains every queued event with
        /// zero-timeout GetEvent until it returns E_ABORT. EventCode.Complete stops the graph and
        /// raises PlaybackEnded, and each event's parameters are freed before the next GetEvent.
        /// The loop ends only when the thread wakes and finds the state Closed, which
        /// CleanupAndClose sets before signaling.
        /// </summary>
        private void WorkerThread()
        {
            int hr;
            IntPtr nEvCode, p1;
            EventCode evCode;
            while (true)
            {
                // -1 waits with no timeout; the wake comes from a queued graph event or from Set
                // in CleanupAndClose or ChangeSource.
                m_evtQuit.WaitOne(-1, true);
                // Holding the lock keeps CleanupAndClose and ChangeSource from releasing or
                // swapping the graph while events are drained.
                lock (this)
                {
                    if (m_GraphState != PlaybackState.Closed)
                    {
                        hr = m_iPlayerEvent.GetEvent(out evCode, out nEvCode, out p1, 0);
                        while (hr >= 0)
                        {
                            if (evCode == EventCode.Complete)
                            {
                                // Sets m_GraphState to Stopped, which also ends the wait in Run.
                                Stop();
                                //If we have an event, use it
                                if (PlaybackEnded != null)
                                {
                                    PlaybackEnded(this);
                                }
                            }
                            hr = m_iPlayerEvent.FreeEventParams(evCode, nEvCode, p1);
                            if (hr != 0)
                            {
                                m_CaldeRex.AppendToExceptionFile("IMediaEvent::FreeEventParams");
                                DsError.ThrowExceptionForHR(hr);
                            }
                            hr = m_iPlayerEvent.GetEvent(out evCode, out nEvCode, out p1, 0);
                        }

                        // Throw on any unknown error
                        if (hr != E_ABORT)
                        {
                            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(hr.ToString());
                            m_CaldeRex.AppendToExceptionFile("IMediaEvent::GetEvent - " + hr.ToString());
                            DsError.ThrowExceptionForHR(hr);
                        }
                    }
                    else
                    {
                        //this will stop worker thread
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The path given to Open; ChangeSource leaves it unchanged.
        /// </summary>
        public string SourcePath2
        {
            get { return m_strFilePath; }
        }

        public PlaybackState State
        {
            get { return m_GraphState; }
        }

        /// <summary>
        /// Acts only from Stopped or Paused, so calling it while Running or Closed does nothing.
        /// The state changes only after Run succeeds, so a failing HRESULT throws and leaves the
        /// state as it was.
        /// </summary>
        public void Play()
        {
            if (m_GraphState == PlaybackState.Stopped || m_GraphState == PlaybackState.Paused)
            {
                int hr = m_iPlayerControl.Run();
                DsError.ThrowExceptionForHR(hr);
                m_GraphState = PlaybackState.Running;
            }
        }

        public void Pause()
        {
            if (m_GraphState == PlaybackState.Running)
            {
                int hr = m_iPlayerControl.Pause();
                DsError.ThrowExceptionForHR(hr);
                m_GraphState = PlaybackState.Paused;
            }
        }

        /// <summary>
        /// Acts from Running or Paused only; the worker also calls it on end of stream while
        /// holding its lock.
        /// </summary>
        public void Stop()
        {
            if (m_GraphState == PlaybackState.Running || m_GraphState == PlaybackState.Paused)
            {
                int hr = m_iPlayerControl.Stop();
                DsError.ThrowExceptionForHR(hr);
                m_GraphState = PlaybackState.Stopped;
            }
        }

        /// <summary>
        /// Set in SaveSizeInfo; 25 when the stream's frame time is zero.
        /// </summary>
        public double frameRate
        {
            get { return m_dFrameRate; }
        }

        public int Width
        {
            get { return m_iBitmapWidth; }
        }

        public int Height
        {
            get { return m_iBitmapHeight; }
        }

        /// <summary>
        /// Double division: 640 x 480 gives 1.333..., a zero height gives infinity, and zero over
        /// zero gives NaN.
        /// </summary>
        public double CalcAspectRatio() { return (double)m_iBitmapWidth / m_iBitmapHeight; }

        /// <summary>
        /// Position in seconds. The getter returns 0 when the call throws, e.g. after Close has
        /// nulled m_iMediaSeek; the HRESULT is not checked when reading or writing.
        /// </summary>
        public double currentPosition
        {
            get
            {
                double position = 0;
                try
                {
                    int hr = m_iMediaSeek.get_CurrentPosition(out position);
                }
                catch { }
                return position;
            }
            set
            {
                int hr = m_iMediaSeek.put_CurrentPosition(value);
            }
        }

        /// <summary>
        /// Aliases that read and write through currentPosition.
        /// </summary>
        public double seekTime { get { return currentPosition; } set { currentPosition = value; } }

        public double CurrentPosition { get { return currentPosition; } set { currentPosition = value; } }

        /// <summary>
        /// Returns the full duration from endTime.
        /// </summary>
        public double fadeOutDuration { get { return endTime; } }

        /// <summary>
        /// Returns a CoTaskMem buffer that the caller owns; see GetCurrentImage.
        /// </summary>
        public IntPtr grabContinue() { return GetCurrentImage(); }

        /// <summary>
        /// Wraps CreateBitmap, which does not free the buffer it reads.
        /// </summary>
        public Bitmap grabBitmap(IntPtr pBmp) { return CreateBitmap(pBmp); }

        public Bitmap BitmapFromImage(IntPtr pBmp) { return CreateBitmap(pBmp); }

        /// <summary>
        /// The file's figures as ConcatForm hands them to VideoCutExporter.ExportClipList, which
        /// reads the number after a clip's path as its length in seconds: PixelSize holds the
        /// length, ulArea the picture's area in pixels. GetFSParams reads them from the open file.
        /// </summary>
        public double PixelSize;

        public double ulArea;

        /// <summary>
        /// Example: a 90.5 s file at 640 x 480 gives PixelSize 90.5 and ulArea 307200. The file
        /// must be open; endTime gives 0 if its query throws.
        /// </summary>
        public void GetFSParams()
        {
            PixelSize = endTime;
            ulArea = (double)m_iBitmapWidth * m_iBitmapHeight;
        }

        /// <summary>
        /// Starts the opened file, so its picture shows; the editor pauses it on its next tick.
        /// </summary>
        public void Open() { Play(); }

        /// <summary>
        /// Plays and returns once playback has ended or the player is stopped or closed.
        /// </summary>
        public void Run()
        {
            Play();
            // Polls every 50 ms; the worker's Stop on EventCode.Complete, a Stop from another
            // thread, or CleanupAndClose setting Closed ends the loop.
            while (m_GraphState == PlaybackState.Running || m_GraphState == PlaybackState.Paused)
            {
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Leaves the graph Stopped at position 0.
        /// </summary>
        public void ResetDisplay()
        {
            Stop();
            Rewind();
        }

        /// <summary>
        /// Seeks through a fresh cast of the graph and does not change m_GraphState; after Close
        /// the graph is null and this throws.
        /// </summary>
        public void Rewind()
        {
            IMediaPosition mediaPos;
            mediaPos = m_objFilterGraph as IMediaPosition;
            mediaPos.put_CurrentPosition(0);
        }

        /// <summary>
        /// Duration in seconds; 0 when the call throws.
        /// </summary>
        public double endTime
        {
            get
            {
                double doubleDuration = 0;
                try
                {
                    int hr = m_iMediaSeek.get_Duration(out doubleDuration);
                }
                catch { }
                return doubleDuration;
            }
        }

        /// <summary>
        /// Rate as a multiple of normal speed, 1.0 being normal; HRESULTs are ignored, so a failed
        /// put_Rate is not reported.
        /// </summary>
        public double PlaybackSpeed
        {
            get
            {
                double doubleRate;
                int hr = m_iMediaSeek.get_Rate(out doubleRate);
                return doubleRate;
            }
            set
            {
                int hr = m_iMediaSeek.put_Rate(value);
            }
        }

        /// <summary>
        /// Uses two calls: the first, with a null buffer, returns the byte count in size, and the
        /// second fills a buffer of that size. The returned pointer is unmanaged memory owned by
        /// the caller, to be released with Marshal.FreeCoTaskMem once CreateBitmap has copied it.
        /// GetCurrentBuffer fails if the grabber has not buffered a sample yet.
        /// </summary>
        public IntPtr GetCurrentImage()
        {
            int hr;

            // Find out how much space we need
            IntPtr pBuffer = IntPtr.Zero;
            int size = 0;

            hr = m_iSampleGrabber.GetCurrentBuffer(ref size, pBuffer);
            if (hr != 0)
            {
                m_CaldeRex.AppendToExceptionFile("ISampleGrabber.GetCurrentBuffer");
                DsError.ThrowExceptionForHR(hr);
            }

            // Satisfy the interop requirements to use the space
            pBuffer = Marshal.AllocCoTaskMem(size);

            hr = m_iSampleGrabber.GetCurrentBuffer(ref size, pBuffer);
            if (hr != 0)
            {
                m_CaldeRex.AppendToExceptionFile("ISampleGrabber.GetCurrentBuffer");
                DsError.ThrowExceptionForHR(hr);
            }

            return pBuffer;
        }

        /// <summary>
        /// Reads width * 3 bytes from each buffer line, skipping the padding at the end of the
        /// line, and writes them at the bitmap's own Stride, which need not equal m_iBytesPerLine.
        /// The buffer must match the size read in SaveSizeInfo.
        /// </summary>
        public Bitmap CreateBitmap(IntPtr pBmp)
        {
            // The RGB24 sample is a bottom-up DIB, so picture row y is buffer line (height - 1 - y).
            // The lines are copied into a bitmap of its own (libgdiplus misreads a 24-bit bitmap
            // laid over a caller's buffer), so the buffer may be freed once this returns.
            System.Drawing.Bitmap b = new System.Drawing.Bitmap(m_iBitmapWidth, m_iBitmapHeight, PixelFormat.Format24bppRgb);
            BitmapData data = b.LockBits(new Rectangle(0, 0, m_iBitmapWidth, m_iBitmapHeight), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            byte[] line = new byte[m_iBitmapWidth * 3];
            for (int y = 0; y < m_iBitmapHeight; y++)
            {
                Marshal.Copy(new IntPtr(pBmp.ToInt64() + (m_iBitmapHeight - 1 - y) * m_iBytesPerLine), line, 0, line.Length);
                Marshal.Copy(line, 0, new IntPtr(data.Scan0.ToInt64() + y * data.Stride), line.Length);
            }
            b.UnlockBits(data);
            return b;
        }

        /// <summary>
        /// Errors inside are shown and logged but not rethrown, so callers detect failure through
        /// m_iPlayerEvent. The grabber is added before rendering, so the source's video is routed
        /// through it; the size is read after rendering, then the window is attached and the
        /// interfaces cached.
        /// </summary>
        private void BuildGraph(Control objCtrlView, String sourceFilename)
        {
            int hr;
            IBaseFilter ffdshowVideoCodec = null;
            IBaseFilter ffdshowAudioCodec = null;
            String guidVideoCodecCLSID = string.Empty;
            String videoCodecCLSIDName = string.Empty;
            String guidAudioCodecCLSID = string.Empty;
            String audioCodecCLSIDName = string.Empty;

            m_objFilterGraph = new FilterGraph() as IFilterGraph2;

            ICaptureGraphBuilder2 icgb2 = new CaptureGraphBuilder2() as ICaptureGraphBuilder2;

            // "clip.avi" gives ".AVI". A name with no dot makes Substring(-1) throw before the try
            // below, so that exception reaches the caller.
            string strExtension = sourceFilename.Substring(sourceFilename.LastIndexOf("."));
            strExtension = strExtension.ToUpper();

            try
            {
                hr = icgb2.SetFiltergraph((IGraphBuilder)m_objFilterGraph);
                if (hr != 0)
                {
                    m_CaldeRex.AppendToExceptionFile("icgb2.SetFiltergraph");
                    DsError.ThrowExceptionForHR(hr);
                }

                IBaseFilter sourceSourceFilter = null;
                hr = m_objFilterGraph.AddSourceFilter(sourceFilename, sourceFilename, out sourceSourceFilter);
                if (hr != 0)
                {
                    m_CaldeRex.AppendToExceptionFile("objFilterGraph.AddSourceFilter:" + sourceFilename);
                    DsError.ThrowExceptionForHR(hr);
                }

                if (strExtension == ".AVI")
                {
                    OperatingSystem osSys;
                    osSys = System.Environment.OSVersion;
                    String version;
                    version = osSys.Version.ToString();

                    String[] strArrVersion;
                    strArrVersion = version.Split('.');

                    version = strArrVersion[0] + '.' + strArrVersion[1];

                    // e.g. version 6.1.7601.0 gives "6.1" and then 6.1; the invariant culture
                    // keeps '.' as the decimal separator on any locale.
                    var dVersion = Convert.ToDouble(version, CultureInfo.InvariantCulture);
                    if (m_CaldeRex.UseFFdShow == true)
                    {

                        guidVideoCodecCLSID = m_objSettingsManager.ReadSetting(CodecSettingsSection, "FFDShowCodec", null); ;

                        videoCodecCLSIDName = m_objSettingsManager.ReadSetting(CodecSettingsSection, "FFDShowCodecName", null); ;


                        // The codec filter is added only when both settings exist; a malformed
                        // CLSID string makes the Guid constructor throw into the catch below.
                        if (guidVideoCodecCLSID != null && videoCodecCLSIDName != null)
                        {
                            // Create the Filter
                            Guid clsid2 = new Guid(guidVideoCodecCLSID);
                            //Find type from guid and create the instance, which you can use to create a structure!
                            Type type2 = Type.GetTypeFromCLSID(clsid2);
                            // CreateInstance on the type from the CLSID creates the COM filter;
                            // once it is added to the graph, the builder can use it when
                            // connecting the source.
                            ffdshowVideoCodec = (IBaseFilter)Activator.CreateInstance(type2);
                            hr = m_objFilterGraph.AddFilter(ffdshowVideoCodec, videoCodecCLSIDName);
                            if (hr != 0)
                            {
                                m_CaldeRex.AppendToExceptionFile("objFilterGraph.AddFilter : " + videoCodecCLSIDName + " - " + guidVideoCodecCLSID);
                                DsError.ThrowExceptionForHR(hr);
                            }
                        }

                        guidAudioCodecCLSID = m_objSettingsManager.ReadSetting(CodecSettingsSection, "FFDShowAcmCodec", null); ;

                        audioCodecCLSIDName = m_objSettingsManager.ReadSetting(CodecSettingsSection, "FFDShowAcmCodecName", null); ;

                        if (guidAudioCodecCLSID != null && audioCodecCLSIDName != null)
                        {
                            // Create the Filter
                            Guid clsid3 = new Guid(guidAudioCodecCLSID);
                            //Find type from guid and create the instance, which you can use to create a structure!
                            Type type3 = Type.GetTypeFromCLSID(clsid3);
                            ffdshowAudioCodec = (IBaseFilter)Activator.CreateInstance(type3);
                            hr = m_objFilterGraph.AddFilter(ffdshowAudioCodec, audioCodecCLSIDName);
                            if (hr != 0)
                            {
                                m_CaldeRex.AppendToExceptionFile("objFilterGraph.AddFilter : " + audioCodecCLSIDName + " - " + guidAudioCodecCLSID);
                                DsError.ThrowExceptionForHR(hr);
                            }
                        }
                    }
                }

                // Create the sample grabber
                m_iSampleGrabber = new SampleGrabber() as ISampleGrabber;
                IBaseFilter baseGrabFlt = m_iSampleGrabber as IBaseFilter;

                // The media type is set before the grabber joins the graph and before
                // RenderStream, so its input connection is negotiated as RGB24.
                ConfigureSampleGrabber(m_iSampleGrabber);
                hr = m_objFilterGraph.AddFilter(baseGrabFlt, "Ds.NET Grabber");
                if (hr != 0)
                {
                    m_CaldeRex.AppendToExceptionFile("objFilterGraph.AddFilter : Grabber");
                    DsError.ThrowExceptionForHR(hr);
                }

                // Render the Video-Stream
                hr = icgb2.RenderStream(null, null, sourceSourceFilter, baseGrabFlt, null);
                if (strExtension == ".AVI")
                {
                    // AVI audio goes first through the configured audio codec, then without it if
                    // that fails, and hr is cleared if both fail, so a file without usable audio
                    // still opens. When ffdshowAudioCodec is null both calls are the same.
                    hr = icgb2.RenderStream(null, MediaType.Audio, sourceSourceFilter, ffdshowAudioCodec, null);
                    if (hr != 0)
                    {
                        hr = icgb2.RenderStream(null, MediaType.Audio, sourceSourceFilter, null, null);
                    }
                    if (hr != 0)
                    {
                        hr = 0;
                    }
                }
                else
                {
                    // The audio HRESULT is not checked for other file types.
                    hr = icgb2.RenderStream(null, MediaType.Audio, sourceSourceFilter, null, null);
                }

                // Configure the sample grabber
                SaveSizeInfo(m_iSampleGrabber);

                // video renderer functionality
                IVideoWindow m_iVideoWindow = m_objFilterGraph as IVideoWindow;

                // A failure here throws into the catch before the casts below, leaving those
                // interface fields as they were.
                ConfigureVideoWindow(m_iVideoWindow, objCtrlView);


                // get or set supported interfaces
                m_iPlayerEvent = m_objFilterGraph as IMediaEvent;
                m_iPlayerControl = m_objFilterGraph as IMediaControl;
                m_iMediaStep = m_objFilterGraph as IMediaSeeking;
                m_iMediaSeek = m_objFilterGraph as IMediaPosition;
                m_iVideoFrameStep = m_objFilterGraph as IVideoFrameStep;

                // Sets m_iVideoFrameStep to the graph or to null depending on CanStep.
                SetFrameStep();

            }
            catch (Exception excE)
            {
                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(excE.Message);
                m_CaldeRex.AppendToExceptionFile(excE);
            }
            finally
            {
                // release object for icgb2
                if (icgb2 != null)
                {
                    int iRef;
                    do
                    {
                        // Only the builder is released here; the graph stays referenced by
                        // m_objFilterGraph for playback.
                        iRef = Marshal.IsComObject(icgb2) ? Marshal.ReleaseComObject(icgb2) : -1;
                    } while (iRef >= 0);
                    icgb2 = null;
                }
            }

            // Runs a collection and waits for finalizers so released wrappers are finalized now
            // instead of at a later collection.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Only the graph is rebuilt, and the worker is woken to wait on the new graph's event
        /// handle. The worker thread and timer set up in Open stay as they are. A file that fails
        /// to build leaves m_iPlayerEvent null, and the player is closed as after a failed Open.
        /// </summary>
        public void ChangeSource(Control objCtrlView, String sourceFilename)
        {
            try
            {
                Stop();
                m_iPlayerControl = null;
                m_iPlayerEvent = null;
                BuildGraph(objCtrlView, sourceFilename);

                IntPtr nEvHandle;
                int hr = m_iPlayerEvent.GetEventHandle(out nEvHandle);
                DsError.ThrowExceptionForHR(hr);
                // Under the lock the worker cannot be draining events; Set wakes it from its wait
                // on the old handle, and once it gets the lock it queries the new graph and then
                // waits on the new handle.
                lock (this)
                {
                    m_evtQuit.Set();
                    m_evtQuit.SafeWaitHandle = new SafeWaitHandle(nEvHandle, true);
                }
            }
            catch (Exception excE)
            {
                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(excE.Message);
                m_CaldeRex.AppendToExceptionFile(excE);
                Dispose();
            }
        }

        /// <summary>
        /// Makes the video renderer's window a clipped child of the control, shows it, and sizes it
        /// to the control's client area as it is now; later resizes of the control are not applied
        /// here.
        /// </summary>
        private void ConfigureVideoWindow(IVideoWindow videoWindow, Control objCtrlView)
        {
            int hr;
            hr = videoWindow.put_Owner(objCtrlView.Handle);
            if (hr != 0)
            {
                m_CaldeRex.AppendToExceptionFile("IVideoWindow.put_Owner");
                DsError.ThrowExceptionForHR(hr);
            }

            hr = videoWindow.put_WindowStyle(WindowStyle.Child | WindowStyle.ClipSiblings | WindowStyle.ClipChildren);
            if (hr != 0)
            {
                m_CaldeRex.AppendToExceptionFile("IVideoWindow.put_WindowStyle");
                DsError.ThrowExceptionForHR(hr);
            }

            hr = videoWindow.put_Visible(OABool.True);
            if (hr != 0)
            {
                m_CaldeRex.AppendToExceptionFile("IVideoWindow.put_Visible");
                DsError.ThrowExceptionForHR(hr);
            }

            Rectangle rc = objCtrlView.ClientRectangle;
            // Right and Bottom equal the width and height because a client rectangle starts at
            // 0,0.
            hr = videoWindow.SetWindowPosition(0, 0, rc.Right, rc.Bottom);
            if (hr != 0)
            {
                m_CaldeRex.AppendToExceptionFile("IVideoWindow.SetWindowPosition");
                DsError.ThrowExceptionForHR(hr);
            }
        }

        /// <summary>
        /// Requests RGB24 video with a VideoInfo format, so each pixel is 3 bytes as CreateBitmap
        /// reads it, and turns on buffering so GetCurrentBuffer has a sample to return.
        /// </summary>
        private void ConfigureSampleGrabber(ISampleGrabber sampGrabber)
        {
            AMMediaType media = new AMMediaType();
            media.majorType = MediaType.Video;
            media.subType = MediaSubType.RGB24;
            media.formatType = FormatType.VideoInfo;

            int Hr = sampGrabber.SetMediaType(media);
            if (Hr != 0)
            {
                m_CaldeRex.AppendToExceptionFile("ISampleGrabber.SetMediaType");
                DsError.ThrowExceptionForHR(Hr);
            }

            DsUtils.FreeAMMediaType(media);
            media = null;

            Hr = sampGrabber.SetBufferSamples(true);
            if (Hr != 0)
            {
                m_CaldeRex.AppendToExceptionFile("ISampleGrabber.SetBufferSamples");
                DsError.ThrowExceptionForHR(Hr);
            }
        }

        /// <summary>
        /// Reads the negotiated VIDEOINFOHEADER into the size and frame-rate fields; any format
        /// other than VideoInfo with a format block throws NotSupportedException, and the media
        /// type is freed in every case.
        /// </summary>
        private void SaveSizeInfo(ISampleGrabber sampGrabber)
        {
            int Hr;

            // Get the media type from the SampleGrabber
            AMMediaType media = new AMMediaType();
            Hr = sampGrabber.GetConnectedMediaType(media);
            if (Hr != 0)
            {
                m_CaldeRex.AppendToExceptionFile("ISampleGrabber.GetConnectedMediaType");
                DsError.ThrowExceptionForHR(Hr);
            }

            try
            {
                if ((media.formatType != FormatType.VideoInfo) || (media.formatPtr == IntPtr.Zero))
                {
                    throw new NotSupportedException("Unknown Grabber Media Format");
                }

                // Grab the size info
                VideoInfoHeader videoInfoHeader = new VideoInfoHeader();

                Marshal.PtrToStructure(media.formatPtr, videoInfoHeader);
                m_iBitmapWidth = videoInfoHeader.BmiHeader.Width;
                m_iBitmapHeight = videoInfoHeader.BmiHeader.Height;
                // e.g. 640 x 480 RGB24 has ImageSize 921600, giving 1920 bytes per line.
                m_iBytesPerLine = videoInfoHeader.BmiHeader.ImageSize / m_iBitmapHeight;
                m_iBufferSize = videoInfoHeader.BmiHeader.ImageSize;

                try
                {
                    // AvgTimePerFrame is in 100 ns units and the division is on longs, so 400000
                    // gives 25 and 333667 gives 29 with the fraction dropped; zero throws
                    // DivideByZeroException and 25 is used.
                    m_dFrameRate = 10000000L / videoInfoHeader.AvgTimePerFrame;
                }
                catch
                {
                    m_dFrameRate = 25;
                }
            }
            finally
            {
                DsUtils.FreeAMMediaType(media);
                media = null;
            }
        }

        /// <summary>
        /// Swallows any exception from cleanup; Close and the finalizer call the same cleanup
        /// without that guard.
        /// </summary>
        public void Dispose()
        {
            try
            {
                CleanupAndClose();
            }
            catch { }
        }

        ~VideoPlayer()
        {
            CleanupAndClose();
        }

        public void Close()
        {
            CleanupAndClose();
        }

        /// <summary>
        /// Running it twice is allowed: the state test skips a second signal and every release is
        /// behind a null check. After the lock is left, the worker is aborted if still alive and a
        /// collection is run.
        /// </summary>
        private void CleanupAndClose()
        {
            lock (this)
            {
                mRenderTimer.Enabled = false;
                if (m_GraphState != PlaybackState.Closed)
                {
                    // Set before signaling so the worker, whether woken by the signal or waiting
                    // on the lock, sees Closed and breaks out of its loop.
                    m_GraphState = PlaybackState.Closed;
                    // Request that the thread stop
                    if (m_evtQuit != null)
                    {
                        try
                        {
                            bool t = m_evtQuit.Set();
                        }
                        catch { }
                    }
                }
                // release interfaces
                if (m_iPlayerControl != null)
                {
                    m_iPlayerControl = null;
                }
                if (m_iMediaSeek != null)
                {
                    m_iMediaSeek = null;
                }
                if (m_iMediaStep != null)
                {
                    m_iMediaStep = null;
                }
                if (m_iVideoFrameStep != null)
                {
                    m_iVideoFrameStep = null;
                }
                if (m_iSampleGrabber != null)
                {
                    int iRef;
                    do
                    {
                        iRef = Marshal.IsComObject(m_iSampleGrabber) ? Marshal.ReleaseComObject(m_iSampleGrabber) : -1;
                    } while (iRef >= 0);

                    m_iSampleGrabber = null;
                }
                if (m_objFilterGraph != null)
                {
                    try
                    {
                        int iRef = Marshal.IsComObject(m_objFilterGraph) ? Marshal.ReleaseComObject(m_objFilterGraph) : 0;
                        m_objFilterGraph = null;
                    }
                    catch (System.Exception excE)
                    {
                        System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(excE.Message);
                    }
                }
            }

            // If the thread has been started, then wait for it to end.
            if (m_EventThread.IsAlive) m_EventThread.Abort();

            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// CanStep(0, null) returns 0 when frame stepping is supported and 1 when it is not; any
        /// other result is also treated as not supported. The outcome decides whether StepFrame
        /// does anything.
        /// </summary>
        private bool SetFrameStep()
        {

            int iHR = 0;
            IVideoFrameStep iVideoFrameStep = null;
            iVideoFrameStep = (IVideoFrameStep)m_objFilterGraph;
            iHR = iVideoFrameStep.CanStep(0, null);
            if (iHR == 0) // yes I can step!
            {
                m_iVideoFrameStep = (IVideoFrameStep)iVideoFrameStep;
                return true;
            }
            else if (iHR == 1) // no I can't step
            {
                m_iVideoFrameStep = null;
                return false;
            }
            else // error no I can't!
            {
                m_iVideoFrameStep = null;
                return false;
            }
        }

        /// <summary>
        /// Advances one frame when stepping is supported and returns the HRESULT; when it is not,
        /// nothing is stepped and 0 is returned.
        /// </summary>
        public int StepFrame()
        {
            int iHR = 0;
            if (m_iVideoFrameStep != null)
            {
                iHR = m_iVideoFrameStep.Step(1, null);
            }
            return iHR;
        }
    }
}
