/*
 * Holds the program's settings as one shared object, reached through the lazily created Instance,
 * with most values kept in static volatile fields so every reader sees the same copy. The
 * constructor seeds the language index and the video and picture folders from the startup path.
 * Beyond plain get/set pairs, it parses the grade colour list into five ARGB values and builds
 * numbered names for pictures and saved files by scanning a folder for the highest suffix. It also
 * tests strings against number and character patterns, loads icons with a bundled fallback, and
 * appends time-stamped entries to a log file in MyDocumentsFolder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Ralbevan
{
	/// <summary>
	/// Sealed with a private constructor, so Instance is the only way to get an object; most
	/// properties read and write static fields, so they would act the same through any object
	/// anyway.
	/// </summary>
	public sealed class CaldeRex
	{
		/// <summary>
		/// Every setting below is static and volatile: each read sees the latest write from any
		/// thread, but nothing groups several writes together, so a reader can see one field
		/// changed and a related one not yet.
		/// </summary>
		private static volatile bool pitchProfileEnabled;
		private static volatile CaldeRex instance;
		private static volatile bool reportRunning;
		/// <summary>
		/// Starts at -1 from the constructor and is used as a folder name by TemplatePath.
		/// </summary>
		private static volatile int currentLanguage;
		private static volatile int languages;
		private static volatile string videoFolder;
		private static volatile string classicVideoFolder;
		private static volatile string activeVideo;
		private static volatile string classicActiveVideo;
		private static volatile string classicPictureFolder;
		private static volatile string pictureFolder;
		private static volatile string reportFolder;
		private static volatile string classicReportFolder;
		private static volatile string startupPath;
		private static volatile string concatFormAddFolder;
		private static volatile string concatFormSaveFolder;
		private static volatile string mainFormSaveFolder;
		private static volatile string baseFolder;
		private static volatile int playControlBoxLeft;
		private static volatile int playControlBoxTop;
		private static volatile bool toolStripPlayChecked;
		private static volatile int volumeBoxLeft;
		private static volatile int volumeBoxTop;
		private static volatile bool toolStripVolumeChecked;
		private static volatile string editFormSaveFolder;
		private static volatile string fontName;
		private static volatile int fontSize;
		private static volatile bool fontBold;
		private static volatile bool fontItalic;
		private static volatile int textColour;
		private static volatile int graphicsColour;
		private static volatile string graphicsCustomColours;
		private static volatile string textCustomColours;
		private static volatile bool useObservationTable;
		private static volatile bool pipePicture;
		private static volatile int pipePageSize;
		private static volatile float pipeXOrigin;
		private static volatile float pipeYOrigin;
		private static volatile string defectCode;
		private static volatile string defectCodeDescription;
		private static volatile string photoName;
		private static volatile string videoTimePosition;
		private static volatile string textpageFileFolder;
		private static volatile string importFolder;
		private static volatile bool obsParamIncludePicture;
		private static volatile bool obsParamEditPicture;
		private static volatile bool addCodeDescriptionToObservation;
		private static volatile bool addCodeNotesToObservation;
		private static volatile bool useGradeColours;
		private static volatile string mp4SplitterGuid;
		private static volatile string mp4SplitterName;
		private static volatile string videoDecoderGuid;
		private static volatile string videoDecoderName;
		private static volatile string audioDecoderGuid;
		private static volatile string audioDecoderName;
		private static volatile string myDocumentsFolder;
		private static volatile string sewerTemplateFolder;
		private static volatile string defectCodeTemplate;
		private static volatile string defectCodeBuilderTemplate;
		private static volatile bool wordInstalled;
		private static volatile float wordVersion;
		private static volatile string gradeCustomColours;
		private static volatile string gradeColours;
		private static volatile string reportName;
		/// <summary>
		/// The getter hands out this list object itself, so changes made through it are seen by
		/// every caller.
		/// </summary>
		private static volatile List<string> reportList;
		private static volatile string mediaPrependName;
		private static volatile bool filterSetting;
		private static volatile bool dateFormatUK;
		private static volatile string chartCustomColours;
		private static volatile int chartObservationSetting;
		private static volatile int chartUnitsSetting;
		private static volatile int chartMarkerSize;
		private static volatile int chartLineColour;
		private static volatile int chartGridColour;
		private static volatile int chartTitleColour;
		private static volatile int chartZeroLineColour;
		private static volatile int chartAxisTextColour;
		private static volatile int chartAxisValuesColour;
		private static volatile int chartBackgroundColour;
		private static volatile int chartCursorColour;
		private static volatile int chartYAxisScale;
		private static volatile string chartTitleText;
		private static volatile string uniqueIDStatusMessage;
		/// <summary>
		/// These four are instance fields, unlike the rest; they still act as global values because
		/// the private constructor and Instance allow only one object.
		/// </summary>
		private bool textPageFontLarge;
		private bool textPageFontModeNormal;
		private volatile bool useFFdShow;
		private volatile bool showMSWord;
		/// <summary>
		/// Lock object used only by the Instance getter while creating the single object.
		/// </summary>
		private static object syncRoot = new object();
		/// <summary>
		/// Five ARGB values filled by the GradeColours setter and read by GetGradeColourValue for
		/// grades 1 to 5; volatile covers the array reference, not its elements.
		/// </summary>
		private static volatile int[] gradeColourValues = new int[5];

		public string UniqueIDStatusMessage
		{
			get
			{
				return CaldeRex.uniqueIDStatusMessage;
			}
			set
			{
				CaldeRex.uniqueIDStatusMessage = value;
			}
		}
		public bool PitchProfileEnabled
		{
			get
			{
				return pitchProfileEnabled;
			}
			set
			{
				pitchProfileEnabled = value;
			}
		}
		public string ChartTitleText
		{
			get
			{
				return chartTitleText;
			}
			set
			{
				chartTitleText = value;
			}
		}
		public int ChartYAxisScale
		{
			get
			{
				return chartYAxisScale;
			}
			set
			{
				chartYAxisScale = value;
			}
		}
		public int ChartObservationSetting
		{
			get
			{
				return chartObservationSetting;
			}
			set
			{
				chartObservationSetting = value;
			}
		}
		public int ChartUnitsSetting
		{
			get
			{
				return chartUnitsSetting;
			}
			set
			{
				chartUnitsSetting = value;
			}
		}
		public int ChartMarkerSize
		{
			get
			{
				return chartMarkerSize;
			}
			set
			{
				chartMarkerSize = value;
			}
		}
		public int ChartLineColour
		{
			get
			{
				return chartLineColour;
			}
			set
			{
				chartLineColour = value;
			}
		}
		public int ChartGridColour
		{
			get
			{
				return chartGridColour;
			}
			set
			{
				chartGridColour = value;
			}
		}
		public int ChartTitleColour
		{
			get
			{
				return chartTitleColour;
			}
			set
			{
				chartTitleColour = value;
			}
		}
		public int ChartZeroLineColour
		{
			get
			{
				return chartZeroLineColour;
			}
			set
			{
				chartZeroLineColour = value;
			}
		}
		public int ChartAxisTextColour
		{
			get
			{
				return chartAxisTextColour;
			}
			set
			{
				chartAxisTextColour = value;
			}
		}
		public int ChartAxisValuesColour
		{
			get
			{
				return chartAxisValuesColour;
			}
			set
			{
				chartAxisValuesColour = value;
			}
		}
		public int ChartBackgroundColour
		{
			get
			{
				return chartBackgroundColour;
			}
			set
			{
				chartBackgroundColour = value;
			}
		}
		public int ChartCursorColour
		{
			get
			{
				return chartCursorColour;
			}
			set
			{
				chartCursorColour = value;
			}
		}
		public string ChartCustomColours
		{
			get
			{
				return chartCustomColours;
			}
			set
			{
				chartCustomColours = value;
			}
		}
		public static CaldeRex Instance
		{
			get
			{
				// The outer null test skips the lock once the object exists; the second test
				// inside the lock stops two threads that both saw null from each building an
				// object, and the volatile field publishes the finished object to other threads.
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
						{
							instance = new CaldeRex();
						}
					}
				}
				return CaldeRex.instance;
			}
		}

		/// <summary>
		/// Runs once, from Instance. CurrentLanguage starts at -1 and Languages at 1; the video,
		/// classic video, active video, classic active video, picture and classic picture folders
		/// all start at the startup folder, while the report and other folders stay null until set.
		/// </summary>
		private CaldeRex()
		{
			CaldeRex.currentLanguage = -1;
			CaldeRex.languages = 1;
			CaldeRex.startupPath = Application.StartupPath;
			CaldeRex.videoFolder = this.StartupPath;
			CaldeRex.activeVideo = this.StartupPath;
			CaldeRex.classicPictureFolder = this.StartupPath;
			CaldeRex.classicVideoFolder = this.StartupPath;
			CaldeRex.classicActiveVideo = this.StartupPath;
			CaldeRex.pictureFolder = this.StartupPath;
		}
		public bool DateFormatUK
		{
			get
			{
				return CaldeRex.dateFormatUK;
			}
			set
			{
				CaldeRex.dateFormatUK = value;
			}
		}
		public bool FilterSetting
		{
			get
			{
				return CaldeRex.filterSetting;
			}
			set
			{
				CaldeRex.filterSetting = value;
			}
		}
		public string MediaPrependName
		{
			get
			{
				return mediaPrependName;
			}
			set
			{
				mediaPrependName = value;
			}
		}
		public string ReportName
		{
			get
			{
				return reportName;
			}
			set
			{
				reportName = value;
			}
		}
		public List<string> ReportList
		{
			get
			{
				return reportList;
			}
			set
			{
				reportList = value;
			}
		}
		/// <summary>
		/// Grade 1 maps to slot 0 and grade 5 to slot 4; zero or a negative grade gives opaque
		/// white as Color.White.ToArgb(). A grade above 5 indexes past the five-slot array and
		/// throws, and a slot never filled by GradeColours holds 0.
		/// </summary>
		public int GetGradeColourValue(int Grade)
		{
			if (Grade > 0)
			{
				return CaldeRex.gradeColourValues[Grade - 1];
			}
			return Color.White.ToArgb();
		}
		public float WordVersion
		{
			get
			{
				return wordVersion;
			}
			set
			{
				wordVersion = value;
			}
		}
		public string GradeCustomColours
		{
			get
			{
				return gradeCustomColours;
			}
			set
			{
				gradeCustomColours = value;
			}
		}
		public string GradeColours
		{
			get
			{
				return CaldeRex.gradeColours;
			}
			set
			{
				// The value must be a comma-separated list of at most five integers. Each parsed
				// number goes into its slot in order, and slots beyond the list keep their old
				// values. A non-number throws FormatException partway, after earlier slots were
				// written, and a sixth value throws IndexOutOfRangeException.
				string colourList = value;
				char[] separators = new char[]{
					','
				};
				string[] array = colourList.Split(separators);
				for (int i = 0; i < array.Length; i++)
				{
					CaldeRex.gradeColourValues[i] = Convert.ToInt32(array[i]);
				}
				// The text is stored only after every value parsed, so the getter returns exactly
				// what was accepted.
				CaldeRex.gradeColours = value;
			}
		}
		public bool UseGradeColours
		{
			get
			{
				return CaldeRex.useGradeColours;
			}
			set
			{
				CaldeRex.useGradeColours = value;
			}
		}
		public string DefectCodeTemplate
		{
			get
			{
				return defectCodeTemplate;
			}
			set
			{
				defectCodeTemplate = value;
			}
		}
		public string DefectCodeBuilderTemplate
		{
			get
			{
				return defectCodeBuilderTemplate;
			}
			set
			{
				defectCodeBuilderTemplate = value;
			}
		}
		public bool WordInstalled
		{
			get
			{
				return wordInstalled;
			}
			set
			{
				wordInstalled = value;
			}
		}
		public bool ReportRunning
		{
			get
			{
				return CaldeRex.reportRunning;
			}
			set
			{
				CaldeRex.reportRunning = value;
			}
		}
		/// <summary>
		/// Setting this changes TemplatePath at once, since that path is rebuilt on every read.
		/// </summary>
		public int CurrentLanguage
		{
			get
			{
				return CaldeRex.currentLanguage;
			}
			set
			{
				CaldeRex.currentLanguage = value;
			}
		}
		public int Languages
		{
			get
			{
				return CaldeRex.languages;
			}
			set
			{
				CaldeRex.languages = value;
			}
		}
		public string VideoFolder
		{
			get
			{
				return CaldeRex.videoFolder;
			}
			set
			{
				CaldeRex.videoFolder = value;
			}
		}
		public string ClassicVideoFolder
		{
			get
			{
				return CaldeRex.classicVideoFolder;
			}
			set
			{
				CaldeRex.classicVideoFolder = value;
			}
		}
		public string ActiveVideo
		{
			get
			{
				return CaldeRex.activeVideo;
			}
			set
			{
				CaldeRex.activeVideo = value;
			}
		}
		public string ClassicActiveVideo
		{
			get
			{
				return CaldeRex.classicActiveVideo;
			}
			set
			{
				CaldeRex.classicActiveVideo = value;
			}
		}
		public string ClassicPictureFolder
		{
			get
			{
				return CaldeRex.classicPictureFolder;
			}
			set
			{
				CaldeRex.classicPictureFolder = value;
			}
		}
		public string PictureFolder
		{
			get
			{
				return CaldeRex.pictureFolder;
			}
			set
			{
				CaldeRex.pictureFolder = value;
			}
		}
		public string SewerTemplateFolder
		{
			get
			{
				return sewerTemplateFolder;
			}
			set
			{
				sewerTemplateFolder = value;
			}
		}
		public string MyDocumentsFolder
		{
			get
			{
				return myDocumentsFolder;
			}
			set
			{
				myDocumentsFolder = value;
			}
		}
		public string ReportFolder
		{
			get
			{
				return reportFolder;
			}
			set
			{
				reportFolder = value;
			}
		}
		public string ClassicReportFolder
		{
			get
			{
				return classicReportFolder;
			}
			set
			{
				classicReportFolder = value;
			}
		}
		public string ImportFolder
		{
			get
			{
				return importFolder;
			}
			set
			{
				importFolder = value;
			}
		}
		public string BaseFolder
		{
			get
			{
				return baseFolder;
			}
			set
			{
				baseFolder = value;
			}
		}
		/// <summary>
		/// Read-only; fixed to Application.StartupPath when the single object is built.
		/// </summary>
		public string StartupPath
		{
			get
			{
				return CaldeRex.startupPath;
			}
		}
		public string TemplatePath
		{
			get
			{
				// Built on each read from the startup folder, a template subfolder and the
				// language index; language 2 gives "<startup>\template\2", and before any language
				// is set the result is "<startup>\template\-1".
				return CaldeRex.startupPath + "\\template\\" + this.CurrentLanguage.ToString();
			}
		}
		public string ConcatFormAddFolder
		{
			get
			{
				return concatFormAddFolder;
			}
			set
			{
				concatFormAddFolder = value;
			}
		}
		public string ConcatFormSaveFolder
		{
			get
			{
				return concatFormSaveFolder;
			}
			set
			{
				concatFormSaveFolder = value;
			}
		}
		public string MainFormSaveFolder
		{
			get
			{
				return mainFormSaveFolder;
			}
			set
			{
				mainFormSaveFolder = value;
			}
		}
		public string TextpageFileFolder
		{
			get
			{
				return textpageFileFolder;
			}
			set
			{
				textpageFileFolder = value;
			}
		}
		public int PlayControlBoxLeft
		{
			get
			{
				return CaldeRex.playControlBoxLeft;
			}
			set
			{
				CaldeRex.playControlBoxLeft = value;
			}
		}
		public int PlayControlBoxTop
		{
			get
			{
				return CaldeRex.playControlBoxTop;
			}
			set
			{
				CaldeRex.playControlBoxTop = value;
			}
		}
		public bool ToolStripPlayChecked
		{
			get
			{
				return CaldeRex.toolStripPlayChecked;
			}
			set
			{
				CaldeRex.toolStripPlayChecked = value;
			}
		}
		public int VolumeBoxLeft
		{
			get
			{
				return CaldeRex.volumeBoxLeft;
			}
			set
			{
				CaldeRex.volumeBoxLeft = value;
			}
		}
		public int VolumeBoxTop
		{
			get
			{
				return CaldeRex.volumeBoxTop;
			}
			set
			{
				CaldeRex.volumeBoxTop = value;
			}
		}
		public bool ToolStripVolumeChecked
		{
			get
			{
				return CaldeRex.toolStripVolumeChecked;
			}
			set
			{
				CaldeRex.toolStripVolumeChecked = value;
			}
		}
		public bool TextPageFontLarge
		{
			get
			{
				return this.textPageFontLarge;
			}
			set
			{
				this.textPageFontLarge = value;
			}
		}
		public bool TextPageFontModeNormal
		{
			get
			{
				return this.textPageFontModeNormal;
			}
			set
			{
				this.textPageFontModeNormal = value;
			}
		}
		public string EditFormSaveFolder
		{
			get
			{
				return editFormSaveFolder;
			}
			set
			{
				editFormSaveFolder = value;
			}
		}
		public string FontName
		{
			get
			{
				return fontName;
			}
			set
			{
				fontName = value;
			}
		}
		public int FontSize
		{
			get
			{
				return fontSize;
			}
			set
			{
				fontSize = value;
			}
		}
		public bool FontBold
		{
			get
			{
				return CaldeRex.fontBold;
			}
			set
			{
				CaldeRex.fontBold = value;
			}
		}
		public bool FontItalic
		{
			get
			{
				return CaldeRex.fontItalic;
			}
			set
			{
				CaldeRex.fontItalic = value;
			}
		}
		public bool UseFFdShow
		{
			get
			{
				return this.useFFdShow;
			}
			set
			{
				this.useFFdShow = value;
			}
		}
		public bool ShowMSWord
		{
			get
			{
				return this.showMSWord;
			}
			set
			{
				this.showMSWord = value;
			}
		}
		public int TextColour
		{
			get
			{
				return CaldeRex.textColour;
			}
			set
			{
				CaldeRex.textColour = value;
			}
		}
		public int GraphicsColour
		{
			get
			{
				return CaldeRex.graphicsColour;
			}
			set
			{
				CaldeRex.graphicsColour = value;
			}
		}
		public string GraphicsCustomColours
		{
			get
			{
				return graphicsCustomColours;
			}
			set
			{
				graphicsCustomColours = value;
			}
		}
		public string TextCustomColours
		{
			get
			{
				return textCustomColours;
			}
			set
			{
				textCustomColours = value;
			}
		}
		public bool UseObservationTable
		{
			get
			{
				return CaldeRex.useObservationTable;
			}
			set
			{
				CaldeRex.useObservationTable = value;
			}
		}
		public bool PipePicture
		{
			get
			{
				return CaldeRex.pipePicture;
			}
			set
			{
				CaldeRex.pipePicture = value;
			}
		}
		public int PipePageSize
		{
			get
			{
				return CaldeRex.pipePageSize;
			}
			set
			{
				CaldeRex.pipePageSize = value;
			}
		}
		public float PipeXOrigin
		{
			get
			{
				return CaldeRex.pipeXOrigin;
			}
			set
			{
				CaldeRex.pipeXOrigin = value;
			}
		}
		public float PipeYOrigin
		{
			get
			{
				return CaldeRex.pipeYOrigin;
			}
			set
			{
				CaldeRex.pipeYOrigin = value;
			}
		}
		public string DefectCode
		{
			get
			{
				return CaldeRex.defectCode;
			}
			set
			{
				CaldeRex.defectCode = value;
			}
		}
		public string DefectCodeDescription
		{
			get
			{
				return defectCodeDescription;
			}
			set
			{
				defectCodeDescription = value;
			}
		}
		public bool ObsParamIncludePicture
		{
			get
			{
				return CaldeRex.obsParamIncludePicture;
			}
			set
			{
				CaldeRex.obsParamIncludePicture = value;
			}
		}
		public bool ObsParamEditPicture
		{
			get
			{
				return CaldeRex.obsParamEditPicture;
			}
			set
			{
				CaldeRex.obsParamEditPicture = value;
			}
		}
		public bool AddCodeDescriptionToObservation
		{
			get
			{
				return CaldeRex.addCodeDescriptionToObservation;
			}
			set
			{
				CaldeRex.addCodeDescriptionToObservation = value;
			}
		}
		public bool AddCodeNotesToObservation
		{
			get
			{
				return CaldeRex.addCodeNotesToObservation;
			}
			set
			{
				CaldeRex.addCodeNotesToObservation = value;
			}
		}
		public string PhotoName
		{
			get
			{
				return photoName;
			}
			set
			{
				photoName = value;
			}
		}
		public string VideoTimePosition
		{
			get
			{
				return videoTimePosition;
			}
			set
			{
				videoTimePosition = value;
			}
		}
		/// <summary>
		/// The splitter, video decoder and audio decoder settings are each kept as a text pair of a
		/// GUID and a name; nothing here parses or checks the GUID strings.
		/// </summary>
		public string MP4SplitterGUID
		{
			get
			{
				return mp4SplitterGuid;
			}
			set
			{
				mp4SplitterGuid = value;
			}
		}
		public string MP4SplitterName
		{
			get
			{
				return mp4SplitterName;
			}
			set
			{
				mp4SplitterName = value;
			}
		}
		public string VideoDecoderGUID
		{
			get
			{
				return videoDecoderGuid;
			}
			set
			{
				videoDecoderGuid = value;
			}
		}
		public string VideoDecoderName
		{
			get
			{
				return videoDecoderName;
			}
			set
			{
				videoDecoderName = value;
			}
		}
		public string AudioDecoderGUID
		{
			get
			{
				return audioDecoderGuid;
			}
			set
			{
				audioDecoderGuid = value;
			}
		}
		public string AudioDecoderName
		{
			get
			{
				return audioDecoderName;
			}
			set
			{
				audioDecoderName = value;
			}
		}
		/// <summary>
		/// Appends to "&lt;MyDocumentsFolder&gt;\&lt;ProductName&gt;.txt", which File.AppendText
		/// creates if absent. This form marks its header with "****" and writes the caller's
		/// message before the exception's message, source and stack trace. The other two forms use
		/// "----", which tells the entry kinds apart when reading the log.
		/// </summary>
		public void AppendToExceptionFile(string Message, Exception Ex)
		{
			DateTime now = default(DateTime);
			now = DateTime.Now;
			StreamWriter streamWriter = File.AppendText(this.MyDocumentsFolder + "\\" + Application.ProductName + ".txt");
			streamWriter.WriteLine("**** " + now.ToLongDateString() + " " + now.ToShortTimeString());
			streamWriter.WriteLine(Message);
			streamWriter.WriteLine(Ex.Message);
			streamWriter.WriteLine(Ex.Source);
			streamWriter.WriteLine(Ex.StackTrace);
			streamWriter.Close();
		}
		/// <summary>
		/// After the stack trace it lists every assembly loaded in the current domain, one per
		/// line, with its full name, runtime version and location, recording what was loaded when
		/// the error happened.
		/// </summary>
		public void AppendToExceptionFile(Exception Ex)
		{
			DateTime now = default(DateTime);
			now = DateTime.Now;
			StreamWriter streamWriter = File.AppendText(this.MyDocumentsFolder + "\\" + Application.ProductName + ".txt");
			streamWriter.WriteLine("---- " + now.ToLongDateString() + " " + now.ToShortTimeString());
			streamWriter.WriteLine(Ex.Message);
			streamWriter.WriteLine(Ex.Source);
			streamWriter.WriteLine(Ex.StackTrace);
			AppDomain currentDomain = AppDomain.CurrentDomain;
			System.Reflection.Assembly[] assemblies = currentDomain.GetAssemblies();
			System.Reflection.Assembly[] array = assemblies;
			for (int i = 0; i < array.Length; i++)
			{
				System.Reflection.Assembly assembly = array[i];
				string text = string.Format("{0},{1} at {2}", new object[]
				{
					assembly.FullName,
					assembly.ImageRuntimeVersion,
					assembly.Location
				});
				streamWriter.WriteLine(text);
			}
			streamWriter.Close();
		}
		/// <summary>
		/// Message only, under a "----" header, with no exception details.
		/// </summary>
		public void AppendToExceptionFile(string Message)
		{
			DateTime now = default(DateTime);
			now = DateTime.Now;
			StreamWriter streamWriter = File.AppendText(this.MyDocumentsFolder + "\\" + Application.ProductName + ".txt");
			streamWriter.WriteLine("---- " + now.ToLongDateString() + " " + now.ToShortTimeString());
			streamWriter.WriteLine(Message);
			streamWriter.Close();
		}
		/// <summary>
		/// Returns a path for the next numbered JPEG beside fileName, as stem-NNN.jpg. The stem is
		/// the name without extension, or, if that already ends in a dash and a three-character
		/// number, the part before the dash. It scans the folder for stem-???.jpg, takes the
		/// highest numeric three-character suffix and adds one; with no numbered match the suffix
		/// is 000. For example "C:\pics\pipe-004.jpg" with pipe-004.jpg and pipe-007.jpg present
		/// gives "C:\pics\pipe-008.jpg".
		/// </summary>
		public string GetNextJPGNumberString(string fileName)
		{
			string directoryName = Path.GetDirectoryName(fileName);
			string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
			// The name must have at least three characters, or Substring throws
			// ArgumentOutOfRangeException; these last three characters are the candidate number.
			string text = fileNameWithoutExtension.Substring(fileNameWithoutExtension.Length - 3);
			string text2 = string.Empty;
			// A name ending in "-" plus three more characters is treated as already numbered. Its
			// stem is the part before the dash, so the new number replaces the old one instead of
			// being added after it.
			if (fileNameWithoutExtension.EndsWith("-" + text))
			{
				// A dash followed by three characters that IsNumeric rejects, such as "-abc",
				// drops through to the unnumbered path below and keeps the whole name as stem.
				if (this.IsNumeric(text))
				{
					DirectoryInfo directoryInfo = new DirectoryInfo(directoryName);
					text2 = fileNameWithoutExtension.Substring(0, fileNameWithoutExtension.Length - 4);
					List<string> list = new List<string>();
					// The folder is read at call time, so two calls made before either file is
					// saved return the same name.
					FileInfo[] files = directoryInfo.GetFiles(text2 + "-???.jpg");
					FileInfo[] array = files;
					for (int i = 0; i < array.Length; i++)
					{
						FileInfo fileInfo = array[i];
						string text3 = Path.GetFileNameWithoutExtension(fileInfo.Name);
						if (text3.Length >= 3)
						{
							// The last three characters, the number, of each match are compared.
							// They all have the same length, so the string sort below puts the
							// highest number last.
							text3 = text3.Substring(text3.Length - 3);
							if (this.IsNumeric(text3))
							{
								list.Add(text3);
							}
						}
					}
					list.Sort();
					int num = 0;
					if (list.Count == 0)
					{
						num = 0;
					}
					else
					{
						// If the highest suffix passes IsNumeric but is not an integer, such as
						// "1.5", the conversion fails, num stays 0, and the increment below gives
						// a result ending in 001.
						try
						{
							num = Convert.ToInt32(list[list.Count - 1]);
						}
						catch
						{
						}
						// The next number is one past the highest found. For example, a highest
						// suffix of "007" gives 8, which is written as "008".
						num++;
					}
					// A folder that already ends in a backslash, such as the drive root "C:\",
					// gets no second separator; any other folder gets one added.
					if (directoryName.LastIndexOf("\\") == directoryName.Length - 1)
					{
						return string.Concat(new string[]
						{
							directoryName,
							text2,
							"-",
							num.ToString("000"),
							".jpg"
						});
					}
					return string.Concat(new string[]
					{
						directoryName + "\\",
						text2,
						"-",
						num.ToString("000"),
						".jpg"
					});
				}
			}
			// Unnumbered name: the whole name is the stem, so "pipe.jpg" with no pipe-???.jpg
			// files gives "pipe-000.jpg", and with pipe-000.jpg and pipe-001.jpg present gives
			// "pipe-002.jpg". This path always inserts a backslash after the folder.
			DirectoryInfo directoryInfo2 = new DirectoryInfo(directoryName);
			text2 = fileNameWithoutExtension;
			List<string> list2 = new List<string>();
			FileInfo[] files2 = directoryInfo2.GetFiles(text2 + "-???.jpg");
			// If files match but none has a numeric suffix, the list stays empty and the result
			// still ends in -000.
			if (files2.Length > 0)
			{
				FileInfo[] array2 = files2;
				for (int j = 0; j < array2.Length; j++)
				{
					FileInfo fileInfo2 = array2[j];
					string text4 = Path.GetFileNameWithoutExtension(fileInfo2.Name);
					if (text4.Length >= 3)
					{
						text4 = text4.Substring(text4.Length - 3);
						if (this.IsNumeric(text4))
						{
							list2.Add(text4);
						}
					}
				}
				list2.Sort();
				int num2 = 0;
				if (list2.Count == 0)
				{
					num2 = 0;
				}
				else
				{
					try
					{
						num2 = Convert.ToInt32(list2[list2.Count - 1]);
					}
					catch
					{
					}
					// Above 999 the "000" format prints every digit, so the suffix grows to four
					// characters.
					num2++;
				}
				return string.Concat(new string[]
				{
					directoryName,
					"\\",
					text2,
					"-",
					num2.ToString("000"),
					".jpg"
				});
			}
			return directoryName + "\\" + text2 + "-000.jpg";
		}
		/// <summary>
		/// Returns the next five-digit number for a saved file in selectedpath. The .flexi and
		/// .flexiRem files share one sequence: the highest five-digit name across both kinds plus
		/// one. An empty folder, or one whose matching names are not numeric, gives "00000".
		/// </summary>
		public string GetNextFileNumberString(string selectedpath)
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(selectedpath);
			// Both extensions are scanned so that a number used by either kind is not handed out
			// again for the other.
			FileInfo[] files = directoryInfo.GetFiles("?????.flexi");
			FileInfo[] files2 = directoryInfo.GetFiles("?????.flexiRem");
			if (files.Length == 0 && files2.Length == 0)
			{
				return "00000";
			}
			List<string> list = new List<string>();
			FileInfo[] array = files;
			for (int i = 0; i < array.Length; i++)
			{
				FileInfo fileInfo = array[i];
				string text = Path.GetFileNameWithoutExtension(fileInfo.Name);
				if (text.Length >= 5)
				{
					// The five digits of each name are used. Equal-length strings sort the same
					// as numbers, so the last entry is the highest.
					text = text.Substring(text.Length - 5);
					if (this.IsNumeric(text))
					{
						list.Add(text);
					}
				}
			}
			FileInfo[] array2 = files2;
			for (int j = 0; j < array2.Length; j++)
			{
				FileInfo fileInfo2 = array2[j];
				string text2 = Path.GetFileNameWithoutExtension(fileInfo2.Name);
				if (text2.Length >= 5)
				{
					text2 = text2.Substring(text2.Length - 5);
					if (this.IsNumeric(text2))
					{
						list.Add(text2);
					}
				}
			}
			list.Sort();
			int num = 0;
			if (list.Count == 0)
			{
				num = 0;
			}
			else
			{
				try
				{
					num = Convert.ToInt32(list[list.Count - 1]);
				}
				catch
				{
				}
				// For example, a highest number of "00041" gives 42, which is returned as "00042".
				// If the suffix fails to convert, the result is "00001".
				num++;
			}
			// Above 99999 the format prints six digits.
			return num.ToString("00000");
		}
		/// <summary>
		/// True if any pattern matches. These are plain or negative integers ("12", "-12") and
		/// decimals with digits on either side optional ("1.5", ".5", "5.", "-.5", "-5."). Exponent
		/// forms with an unsigned mantissa ("1e5", "2.5E-3") also match. Forms like "5." or "1e5"
		/// pass here yet fail Convert.ToInt32, which is why the number scans above wrap that call
		/// in try. Leading or trailing spaces make it false, and null throws ArgumentNullException
		/// from IsMatch.
		/// </summary>
		public bool IsNumeric(string strNumber)
		{
			Regex regex = new Regex("^-[0-9]+$");
			Regex regex2 = new Regex("^[0-9]+$");
			Regex regex3 = new Regex("^([0-9]*|0)\\.([0-9]*)$");
			string text = "^-[0-9]+\\.([0-9]*)$|";
			string text2 = "^-([0-9]*|0)\\.([0-9]*)$";
			// The three strings are joined into one pattern of alternatives separated by "|"; the
			// final "$" sits after the last alternative's own end anchor.
			Regex regex4 = new Regex(string.Concat(new string[]
			{
				"^([0-9]*|0)(\\.[0-9]*)?([eE][+-]?[0-9]+)?$|",
				text,
				text2,
				"$"
			}));
			return regex.IsMatch(strNumber) || regex2.IsMatch(strNumber) || regex3.IsMatch(strNumber) || regex4.IsMatch(strNumber);
		}
		/// <summary>
		/// Same patterns as IsNumeric, applied after Trim, so " 42 " is accepted; a null argument
		/// throws NullReferenceException at Trim.
		/// </summary>
		public bool IsNumericWithTrim(string strNumber)
		{
			string text = strNumber.Trim();
			Regex regex = new Regex("^-[0-9]+$");
			Regex regex2 = new Regex("^[0-9]+$");
			Regex regex3 = new Regex("^([0-9]*|0)\\.([0-9]*)$");
			string text2 = "^-[0-9]+\\.([0-9]*)$|";
			string text3 = "^-([0-9]*|0)\\.([0-9]*)$";
			Regex regex4 = new Regex(string.Concat(new string[]
			{
				"^([0-9]*|0)(\\.[0-9]*)?([eE][+-]?[0-9]+)?$|",
				text2,
				text3,
				"$"
			}));
			return regex.IsMatch(text) || regex2.IsMatch(text) || regex3.IsMatch(text) || regex4.IsMatch(text);
		}
		/// <summary>
		/// True when the text has no character outside ASCII letters and digits; accented letters,
		/// spaces or punctuation make it false, and a string with no characters passes because
		/// nothing is found.
		/// </summary>
		public bool IsAlphaNumeric(string strToCheck)
		{
			Regex regex = new Regex("[^a-zA-Z0-9]");
			return !regex.IsMatch(strToCheck);
		}
		/// <summary>
		/// Same test with underscore and hyphen also allowed; the hyphen is escaped so the class
		/// does not read it as a range.
		/// </summary>
		public bool IsAlphaNumericUnderscore(string strToCheck)
		{
			Regex regex = new Regex("[^a-zA-Z0-9_\\-]");
			return !regex.IsMatch(strToCheck);
		}
		/// <summary>
		/// Loads the image from the file (read through the file system, so that paths written with
		/// backslashes resolve where the system maps them). If that fails, it falls back to the bundled
		/// "images\Flexi.ico" under the startup folder. If that also fails, the error is logged and
		/// null is returned, so callers must handle null.
		/// </summary>
		public Image GetIcon(string Filename)
		{
			Image result;
			try
			{
				// The image is made from an in-memory copy, so the file is not held open; the
				// MemoryStream is left undisposed because GDI+ reads from the stream for the
				// image's lifetime.
				result = Image.FromStream(new MemoryStream(File.ReadAllBytes(Filename)));
			}
			catch
			{
				try
				{
					// Image.FromFile keeps the fallback icon file locked until the returned image
					// is disposed.
					result = Image.FromFile(CaldeRex.startupPath + "\\images\\Flexi.ico");
				}
				catch (Exception ex)
				{
					// Only the fallback's failure is logged, with the requested name; the first
					// failure is swallowed.
					this.AppendToExceptionFile("Icon Exception " + Filename, ex);
					result = null;
				}
			}
			return result;
		}

		/// <summary>
		/// Font family name shared as a constant so callers spell it one way.
		/// </summary>
		public const string COURIER_NEW = "Courier New";

		/// <summary>
		/// A text of the program's resource table by its id ("MsgId0007", ...). That table is not
		/// in the source, so every id reads as the empty string, as the packed strings do.
		/// </summary>
		public static string ResourceString(string id)
		{
			// Any id, including null, yields the empty string, never null.
			return string.Empty;
		}
	}
}
