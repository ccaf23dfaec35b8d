/*
 * Cuts and joins MPEG-2 video (.m2v) pieces by running an external command-line tool from the
 * application's startup folder inside a Temp folder under the user's documents folder, and gets a
 * video's width and height from a second helper tool. ExportClipList and ExportCuts each store the
 * short form of that Temp folder in the shared tempFolder field, clear files left from earlier
 * runs, then for every segment run one extraction command and one "/mpv" command that names
 * out.m2v as its output. Every command blocks until its process exits, so each file check sees
 * finished output. GetVideoResolution runs the helper, reads Width and Height attributes from the
 * XML it writes next to the source, and falls back to 640x480.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Management;
using System.Runtime.InteropServices;
using System.IO;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using Microsoft.Win32;
using Ralbevan;

namespace Support
{
	internal class VideoCutExporter
	{
		/// <summary>
		/// Passed to WaitForSingleObject as the timeout; -1 is the Win32 INFINITE value, so each
		/// wait lasts until the child process ends.
		/// </summary>
		private const int INFINITE = -1;
		private Ralbevan.CaldeRex caldeRex;
		private string messageCaption;
		/// <summary>
		/// Short (8.3) path of the Temp folder with no trailing backslash, so names are joined with
		/// a leading "\\"; each export method sets it before it builds any command.
		/// </summary>
		private string tempFolder;
        /// <summary>
        /// Set only by ExportCuts: the source path with its last extension removed.
        /// </summary>
        private string sourceName;

        [DllImport("kernel32.dll", EntryPoint = "WaitForSingleObject", SetLastError = true)]
        private static extern int WaitForSingleObject(IntPtr handle, int milliseconds);

        [DllImport("kernel32.dll", EntryPoint = "CreateProcess")]
        private static extern bool CreateProcess(string applicationName, string commandLine, IntPtr processAttributes, IntPtr threadAttributes, bool inheritHandles, uint creationFlags, IntPtr environment, string currentDirectory, ref ProcessStartupOptions startupInfo, out ProcessHandles processInformation);

        [DllImport("kernel32", EntryPoint = "CloseHandle", SetLastError = true, ExactSpelling = true, CharSet = CharSet.Auto)]
		internal static extern int CloseHandle(IntPtr handle);

		/// <summary>
		/// Writes the 8.3 form of an existing path into the builder. Commands are joined with
		/// spaces and not quoted, and short paths contain no spaces, so folders with spaces don't
		/// split into extra arguments.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetShortPathName", CharSet=CharSet.Auto)]
		public static extern int GetShortPathName([MarshalAs(UnmanagedType.LPTStr)]string longPath,
			[MarshalAs(UnmanagedType.LPTStr)]StringBuilder shortPath, int bufferSize);

		private static System.Globalization.CultureInfo invariantCulture = System.Globalization.CultureInfo.InvariantCulture;
		/// <summary>
		/// Invariant number format, so resolution values such as "720.0" parse the same way under
		/// any regional decimal separator.
		/// </summary>
		private static System.Globalization.NumberFormatInfo invariantNumberFormat = (System.Globalization.NumberFormatInfo)invariantCulture.GetFormat(typeof(System.Globalization.NumberFormatInfo));

		/// <summary>
		/// Reads the caption for warning boxes through SettingsManager, under a section named
		/// "IDS_Msgs" followed by the current language.
		/// </summary>
		public VideoCutExporter()
		{
			caldeRex = Ralbevan.CaldeRex.Instance;	

            SettingsManager settingsManager;
            settingsManager = new SettingsManager();
			string langstring = "IDS_Msgs" + caldeRex.CurrentLanguage.ToString();
			messageCaption = settingsManager.ReadSetting(langstring, "IDS_Msg_Error", "IDS_Warning");
		}

        public string SourceName
        {
            get { return sourceName; }
        }

		/// <summary>
		/// Each clip's ToString must give "path,length", with the length in seconds in invariant
		/// format; a clip with no comma throws at s[1]. Every clip makes two segments, so inc runs
		/// 1,2 for the first clip and 3,4 for the second. Returns true only when out.m2v exists at
		/// the end.
		/// </summary>
		public bool ExportClipList(ArrayList clips, string targetFile)
		{
			StringBuilder sb = new StringBuilder(255);
			// The folder must exist before GetShortPathName is called, because the short-name
			// lookup only works for existing paths.
			if (!Directory.Exists(caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + "\\Temp\\"))
			{
				DirectoryInfo di = Directory.CreateDirectory(caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + "\\Temp\\");
			}
			GetShortPathName(caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + "\\Temp", sb, sb.Capacity);
			tempFolder = sb.ToString();

			//  del temp dir
			DeleteTempFiles(true);

			if (File.Exists(targetFile))
			{ //del old ".m2v"
				// Clearing the attributes first lets File.Delete remove a read-only file instead
				// of throwing.
				File.SetAttributes(targetFile, System.IO.FileAttributes.Normal);
				File.Delete(targetFile);
			}

			string sValueSeconds;
			int inc=1;
			string quote = "\"";
			for (int cnt = 0; cnt < clips.Count; cnt++)
			{
				sValueSeconds = clips[cnt].ToString();
				string [] s=sValueSeconds.Split(',');
				string value=s[0];
				string seqfilename=tempFolder+"\\seq"+inc+".m2v";
				string infileseq=@"\seq"+inc+".m2v";

				StringBuilder shortPath = new StringBuilder(255);
				// get short path
				int res = GetShortPathName(caldeRex.StartupPath, shortPath, shortPath.Capacity);
				string commandstr=shortPath+@"\EncProj.exe "+seqfilename+" -profile 0 -position ";
				commandstr=commandstr+"0 -duration ";

				// b
				double dLen=Convert.ToDouble(s[1], System.Globalization.CultureInfo.InvariantCulture);
				// Worked case "a.mpg,10": the first segment is position 0, duration 5; the second
				// is position 5 with a -duration value of "10".
				double dLen2=dLen / 2;
				// Invariant formatting keeps a dot as the decimal mark in the command, e.g. 2.5
				// stays "2.5".
				string dLen2s=Convert.ToString(dLen2, System.Globalization.CultureInfo.InvariantCulture);
				commandstr=commandstr+dLen2s+" ";
				commandstr=commandstr+quote+value+quote;

				// RunCommand blocks until the tool exits, so the existence check below sees the
				// completed seq file.
				RunCommand(commandstr);
				// check created seq<n>.m2v file
				if (File.Exists(tempFolder+infileseq))
				{//ok 
					commandstr=shortPath+@"\EncProj.exe /mpv "+tempFolder+infileseq+" "+tempFolder+@"\out.m2v";
					RunCommand(commandstr);
				}
				else
				{
					// A missing segment is only reported; the loop goes on, and inc still
					// advances, so later file numbers don't shift.
					MessageBox.Show("Error creating file "+ tempFolder + infileseq+" Used QuicHelp.", messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				inc++;

				seqfilename=tempFolder+"\\seq"+inc+".m2v";
				infileseq=@"\seq"+inc+".m2v";

				commandstr=shortPath+@"\EncProj.exe "+seqfilename+" -profile 0 -position ";

				// e
				commandstr=commandstr+dLen2s+" -duration ";
                CultureInfo sys_current = CultureInfo.CurrentCulture;
                NumberFormatInfo sys_nfi = (System.Globalization.NumberFormatInfo)sys_current.GetFormat(typeof(System.Globalization.NumberFormatInfo));
				// ToString here uses the current culture, so the separator is replaced: under a
				// comma culture "12,5" becomes "12.5".
				string sLen=dLen.ToString();
                if (sys_nfi.NumberDecimalSeparator != ".")
                    sLen = sLen.Replace(sys_nfi.NumberDecimalSeparator, ".");
				commandstr=commandstr+sLen+" ";
				commandstr=commandstr+quote+value+quote;

				RunCommand(commandstr);
				// check created seq<n>.m2v file
				if (File.Exists(tempFolder+infileseq))
				{//ok 
					commandstr=shortPath+@"\EncProj.exe /mpv "+tempFolder+infileseq+" "+tempFolder+@"\out.m2v";
					RunCommand(commandstr);
				}
				else
				{
					MessageBox.Show("Error creating file "+ tempFolder + infileseq+" Used QuicHelp.", messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				inc++;
			}

			// check if file out.m2v exist
			if (File.Exists(tempFolder +"\\out.m2v"))
			{ 
				// copy out.m2v 
				File.Copy(tempFolder +"\\out.m2v", targetFile, true);
				// del temp dir
				DeleteTempFiles(true);
				return true;
			}
		
			return false;
		}

        /// <summary>
        /// Copies the source into the temp folder as seq.m2v and extracts each cut into out0.m2v,
        /// out1.m2v and so on, using -position Start and -duration End, each rounded to two
        /// decimals. Unlike ExportClipList it leaves the joined result as out.m2v in the temp
        /// folder and only reports whether that file exists.
        /// </summary>
        public bool ExportCuts(System.Collections.Generic.List<Ralbevan.VideoEditor.CutType> cuts, string sourceFile)
		{
			StringBuilder sb = new StringBuilder(255);
			if (!Directory.Exists(caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + "\\Temp\\"))
			{
				Directory.CreateDirectory(caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + "\\Temp\\");
			}
			GetShortPathName(caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + "\\Temp", sb, sb.Capacity);
			tempFolder = sb.ToString();

			//  del temp dir
			DeleteTempFiles(true);

            try
            {
                // If the copy fails, the error is shown and logged and the method carries on. No
                // seq.m2v is then present, because DeleteTempFiles has just removed it.
                File.Copy(sourceFile, tempFolder + "\\seq.m2v", true);
            }
            catch (Exception e)
            {
                string sMessage = e.ToString() + "\n" + e.Source.ToString();
                DialogResult r = MessageBox.Show(sMessage);
                caldeRex.AppendToExceptionFile(e);
            }
            // A source path with no '.' gives -1 here, and Substring then throws
            // ArgumentOutOfRangeException.
            int lastdot = sourceFile.LastIndexOf('.');
            sourceName = sourceFile.Substring(0, lastdot);

			string commandstr="";
			string outfileseq="";
			double startSec;
			int incxx=0;
			string seq=tempFolder+"\\seq.m2v";
			StringBuilder shortPath = new StringBuilder(255);
			int res = GetShortPathName(caldeRex.StartupPath, shortPath, shortPath.Capacity);

            foreach (Ralbevan.VideoEditor.CutType ct in cuts)
            {
				// extract
				commandstr=shortPath+@"\EncProj.exe "+tempFolder;
                // Post-increment, so the first cut writes out0.m2v.
                outfileseq = @"\out" + (incxx++) + ".m2v";
				commandstr=commandstr+outfileseq+" -position ";
				// b
				startSec = ct.Start;
				// A start of exactly zero is sent as 0.033, which the two-decimal rounding below
				// turns into "0.03".
				if (startSec == 0)
					startSec = 0.033;
                CultureInfo sys_current = CultureInfo.CurrentCulture;
                NumberFormatInfo sys_nfi = (System.Globalization.NumberFormatInfo)sys_current.GetFormat(typeof(System.Globalization.NumberFormatInfo));
                // Format and parse both use the current culture, so the round trip holds. Example:
                // 12.345 becomes "12.35", then 12.35f, then "12.35", with a comma separator
                // replaced by a dot.
                float fStartSec = Convert.ToSingle(string.Format("{0:0.00}", startSec));
				string sStartSec=fStartSec.ToString();
                if (sys_nfi.NumberDecimalSeparator != ".")
                    sStartSec = sStartSec.Replace(sys_nfi.NumberDecimalSeparator, ".");

                commandstr = commandstr + sStartSec + " -duration ";
				// e
                fStartSec = Convert.ToSingle(string.Format("{0:0.00}", ct.End));
				string sSec=fStartSec.ToString();
                if (sys_nfi.NumberDecimalSeparator != ".")
                    sSec = sSec.Replace(sys_nfi.NumberDecimalSeparator, ".");

                commandstr = commandstr + sSec + " ";
				// The full copied source is the last argument and is the input of every
				// extraction.
				commandstr=commandstr+seq;

				RunCommand(commandstr);

				// check created out<n>.m2v file
				if (File.Exists(tempFolder+ outfileseq))
				{//ok 
					commandstr=shortPath+@"\EncProj.exe /mpv "+tempFolder+outfileseq+" "+tempFolder+@"\out.m2v";
					RunCommand(commandstr);
				}
				else
				{
					MessageBox.Show("Error creating file "+ tempFolder + outfileseq+" Used QuicHelp.", messageCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}

			//combine output seq
            DeleteTempFiles(false);
			// check if file temp\out.m2v exist
			if (File.Exists(tempFolder +"\\out.m2v"))
			{ 
				return true;
			}
			return false;
		}

        public bool IsAvailable()
		{
			// Always reports the exporter as usable; nothing is checked.
			return true;
		}

		/// <summary>
		/// With a null application name, Windows takes the first space-delimited token of
		/// commandLine as the program, which is why the paths are short paths. The window opens
		/// without taking focus, and the call waits with no time limit.
		/// </summary>
		public void RunCommand(string commandLine)
		{	// create process and wait

			ProcessStartupOptions startupInfo = new ProcessStartupOptions();
			ProcessHandles processInfo = new ProcessHandles();

			// Set up the STARTUPINFO structure.
			startupInfo.ShowWindow = 0x04; //SW_SHOWNOACTIVATE
			// STARTF_USESHOWWINDOW makes Windows use the ShowWindow value set above; without it
			// that value is ignored.
			startupInfo.Flags = 0x01; //STARTF_USESHOWWINDOW
			// Start the child process.
			bool b = CreateProcess(
					null, // No module name (use command line)
					commandLine, // Command line
					IntPtr.Zero, // Process handle not inheritable
					IntPtr.Zero, // Thread handle not inheritable
					false, // Set handle inheritance to FALSE
					0, // No creation flags
					IntPtr.Zero, // Use NULL for environment block.
					null, // Setup directory
					ref startupInfo, // Pointer to STARTUPINFO structure.
					out processInfo);  // Pointer to PROCESS_INFORMATION structure.
			int ret = WaitForSingleObject(processInfo.ProcessHandle,INFINITE);
		}

		/// <summary>
		/// Same as RunCommand but with the window hidden; it also blocks until exit, which
		/// GetVideoResolution needs before it looks for the XML.
		/// </summary>
		public void RunCommandHidden(string commandLine)
		{	// create process 

			ProcessStartupOptions startupInfo = new ProcessStartupOptions();
			ProcessHandles processInfo = new ProcessHandles();

			// Set up the STARTUPINFO structure.
			startupInfo.ShowWindow = 0; //SW_HIDE
			startupInfo.Flags = 0x01; //STARTF_USESHOWWINDOW
			// Start the child process.
			bool b = CreateProcess(
				null, // No module name (use command line)
				commandLine, // Command line
				IntPtr.Zero, // Process handle not inheritable
				IntPtr.Zero, // Thread handle not inheritable
				false, // Set handle inheritance to FALSE
				0, // No creation flags
				IntPtr.Zero, // Use NULL for environment block.
				null, // Setup directory
				ref startupInfo, // Pointer to STARTUPINFO structure.
				out processInfo);  // Pointer to PROCESS_INFORMATION structure.
			int ret = WaitForSingleObject(processInfo.ProcessHandle,INFINITE);
		}
		
		/// <summary>
		/// Builds the long Temp path instead of using tempFolder, so it works before any export has
		/// set that field. Numbered .avi files are deleted from 0 upward and stop at the first gap:
		/// with 0.avi, 1.avi and 3.avi present, only 0 and 1 go. Names such as seq1.m2v or out0.m2v
		/// match none of the names here.
		/// </summary>
		private void DeleteTempFiles(bool deleteOutput)
		{
			string pathm2vSource=caldeRex.MyDocumentsFolder + "\\" + Application.ProductName + @"\Temp"; 
			int cntDel=0;
			string targetFile;
			bool bFileDeleted=false;
            // del 1.avi etc
            do
            {
                targetFile = pathm2vSource + @"\" + cntDel.ToString() + ".avi";
                if (File.Exists(targetFile))
                {
                    File.SetAttributes(targetFile, System.IO.FileAttributes.Normal);
                    File.Delete(targetFile);
                    bFileDeleted = true;
                    cntDel++;
                }
                else
                    bFileDeleted = false;
            } while (bFileDeleted);

			if (deleteOutput)
			{ // del out.m2v
				targetFile = pathm2vSource + @"\out.m2v";
				if (File.Exists(targetFile))
				{
					File.SetAttributes(targetFile, System.IO.FileAttributes.Normal);
					File.Delete(targetFile);
				}
			}
			// del sequence.m2v
			targetFile = pathm2vSource + @"\seq.m2v";
			if (File.Exists(targetFile))
			{
				File.SetAttributes(targetFile, System.IO.FileAttributes.Normal);
				File.Delete(targetFile);
			}
		}

		/// <summary>
		/// The command is the short startup path, "\MediaInfo.exe" and the source path exactly as
		/// passed in; GetVideoResolution passes a short path so it stays one argument.
		/// </summary>
		public void RunHelperTool(string sourceFile)
		{	// create MediaInfo.xml
				string pathm2vSource;

				StringBuilder sb = new StringBuilder(255);
				int result = GetShortPathName(caldeRex.StartupPath, sb, sb.Capacity);
				// The tool's name, then the source path. This string is the whole command line.
				pathm2vSource = sb+@"\MediaInfo.exe "+sourceFile;
				RunCommandHidden(pathm2vSource);

		}

        /// <summary>
        /// Runs the helper through a second instance, whose constructor reads the settings again.
        /// It then looks for "&lt;short file name without extension&gt;-MediaInfo.xml" in the
        /// source's directory and deletes that XML after reading it. Values are parsed as doubles
        /// and cut to int, so "720.0" gives 720. A missing XML, an empty attribute that makes Parse
        /// throw, or any other exception all return 640x480.
        /// </summary>
        public System.Drawing.Point GetVideoResolution(string sourceFile)
		{	// create MediaInfo.xml and get width and height
			string pathm2vSource;
			StringBuilder sb = new StringBuilder(255);

			try
			{
				VideoCutExporter oTCmd;
				oTCmd=new VideoCutExporter();

                //   get short path for pathm2vSource
                GetShortPathName(sourceFile, sb, sb.Capacity);
				string sourceFileFP=sb.ToString();

				//  create xml mediainfo
				oTCmd.RunHelperTool(sourceFileFP);

				StringBuilder sb2 = new StringBuilder(255);
				string shortPath = Path.GetDirectoryName(sourceFile);
				int result2 = GetShortPathName(shortPath, sb2, sb2.Capacity);
				shortPath = sb2.ToString();
				// check if file MediaInfo.xml exist
				shortPath = shortPath+"\\"+Path.GetFileNameWithoutExtension(sourceFileFP)+@"-MediaInfo.xml";
				if (File.Exists(shortPath))
				{ 
                    // get Width and Height from  MediaInfo.xml
                    string szWidth = ReadXmlAttribute(shortPath, "MediaInfo", "MediaInfoChild", @"Width");
                    string szHeight = ReadXmlAttribute(shortPath, "MediaInfo", "MediaInfoChild", @"Height");
					int res2;
					int res3;

                    // fix for regional settings
                    res2 = (int)double.Parse(szWidth, invariantNumberFormat);
                    res3 = (int)double.Parse(szHeight, invariantNumberFormat);

					File.Delete(shortPath);

                    return new Point(res2, res3);
				}
                else
                {
                    return new Point(640, 480);
                }
			}
            catch
			{
				return new Point(640, 480);
			}
		}

        /// <summary>
        /// Finds the first element named nodeName, then reads forward to the first node named
        /// childName at any depth after it and returns its attributeName attribute. Returns
        /// String.Empty when nothing matches. If that node has attributes but not the requested
        /// one, GetAttribute gives null and the ToString call throws; the catch shows and logs it
        /// and returns the empty string.
        /// </summary>
        private string ReadXmlAttribute(string xmlFile, String nodeName, String childName, String attributeName)
		{	// get att with xml tags : node, point, found, etc
			
            string retVal = String.Empty;
            XmlTextReader readerTCmd = new XmlTextReader(xmlFile);
            // With no resolver, the reader fetches no external DTDs or entities referenced by the
            // file.
            readerTCmd.XmlResolver = null;

            try
            {
                while ((!readerTCmd.EOF) && (readerTCmd.Name != ("\\" + nodeName)))
                {
                    if (readerTCmd.MoveToContent() == XmlNodeType.Element)
                    {
                        if (readerTCmd.Name == nodeName) 
                        {
                            while (readerTCmd.Read())
                            {
                                if (readerTCmd.Name == childName)
                                {
                                    if (readerTCmd.HasAttributes == true)
                                    {
                                        retVal = readerTCmd.GetAttribute(attributeName).ToString();
                                    }
                                    else
                                    {
                                        retVal = readerTCmd.ToString();
                                    }
                                    readerTCmd.Close();
                                    return retVal;
                                }
                            }
                        }
                    }
                    readerTCmd.Read();
                }
                readerTCmd.Close();
            }
            catch (Exception exc)
            {
                string sMessage = exc.ToString() + "\n" + exc.Source.ToString();
                DialogResult r = MessageBox.Show(sMessage);
                caldeRex.AppendToExceptionFile(exc);
                readerTCmd.Close();

            }
            return retVal;
        }

		/// <summary>
		/// Structure contain information about started process
		/// </summary>
		public struct ProcessHandles
		{
			public IntPtr ProcessHandle;
			public IntPtr ThreadHandle;
			public int ProcessId;
			public int ThreadId;
		}

		/// <summary>
		/// Structure Used for overriding the default Application Window 
		/// when started by CreateProcess
		/// </summary>
		public struct ProcessStartupOptions
		{
			public int Size;
			public string Reserved;
			public string Desktop;
			public string Title;
			public int PosX;
			public int PosY;
			public int Width;
			public int Height;
			public int CharWidth;
			public int CharHeight;
			public int FillAttribute;
			/// <summary>
			/// Only Flags and ShowWindow are set in this class; Windows reads ShowWindow only when
			/// Flags includes 0x01.
			/// </summary>
			public int Flags; //dwFlags;
			public short ShowWindow; //wShowWindow;
			public short ReservedCount;
			public byte ReservedFlag;
			public int StdInput;
			public int StdOutput;
			public int StdError;
		}

	}
}
