/*
 * Keeps the program's settings and translated text in two XML files in a per-product folder under
 * the user's documents, both built from a tab-separated FlexiSettings.txt that is copied from the
 * startup folder when absent. InitialiseSettings fixes the start-up order: count the language
 * columns, write FlexiConfig.xml with one LanguageTag element per language, create
 * FlexiSettings.xml from the text rows that have an empty column if that file is missing, then
 * LoadSettings copies every value into the shared CaldeRex instance. ReadSetting chooses its file
 * by section name, SaveSetting edits one value in place, and SaveSettings rewrites
 * FlexiSettings.xml from the shared instance. The many one-line methods only forward to these.
 */
using System;


using System.Xml;

using System.IO;



using System.Windows.Forms;

using System.Drawing;

using System.Globalization;

namespace Support
{	internal class SettingsManager {
		/// <summary>
		/// The shared CaldeRex instance that LoadSettings fills and SaveSettings reads back; its
		/// MyDocumentsFolder also locates every file used here.
		/// </summary>
		private Ralbevan.CaldeRex AppSettings;
		/// <summary>
		/// Ends in a backslash so file names are appended directly. It is built once in the
		/// constructor, so a later change to MyDocumentsFolder is not picked up by the methods that
		/// use this field.
		/// </summary>
		private string settingsFolder = string.Empty;
		
		public SettingsManager()
		{
			AppSettings = Ralbevan.CaldeRex.Instance;
            settingsFolder = AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + "\\";
			
		}
		
		/// <summary>
		/// Streams the chosen file with a forward-only reader, finds the first element named
		/// section, then returns the text of the next node named key. A missing file, bad XML or a
		/// key that is never reached all give defaultValue. Example: ("FlexiSettings", "FontSize",
		/// "10") scans FlexiSettings.xml, matches its root element and returns the text of
		/// FontSize, or "10" if the file is absent.
		/// </summary>
		public string ReadSetting(string section, string key, string defaultValue) {
			string result = defaultValue;
			XmlTextReader reader = new XmlTextReader(settingsFolder + "FlexiConfig.xml");
			
			try {
				// Only the section name "FlexiSettings" switches to FlexiSettings.xml. Every other
				// section, such as the LanguageTag0, LanguageTag1… elements, is looked up in
				// FlexiConfig.xml.
				if (section == "FlexiSettings") {
					reader = new XmlTextReader(settingsFolder + "FlexiSettings.xml");
				}


				while (reader.EOF != true) {


					if (reader.MoveToContent() == XmlNodeType.Element) {
						if (reader.Name == section) {
							// This inner scan is not bounded by the section's end tag: it reads on
							// to the end of the file. A key absent from one section can therefore
							// match in a later one, and a key that is found nowhere leaves the
							// reader at EOF.
							while (reader.Read()) {
								if (reader.Name == key) {
									// ReadString returns the element's text. A present but empty
									// element yields "" rather than defaultValue, and callers that
									// convert the value then get an empty string.
									result = reader.ReadString();
									reader.Close();

									return result;

								}
							}
						}
					}
					// Steps past nodes that are not the section. Once the reader is at EOF, Read
					// returns false and the outer loop ends with result still equal to
					// defaultValue.
					reader.Read();
					
				}
				
				
				reader.Close();
			} catch {
				reader.Close();
				return defaultValue;
				
			}

			return result;
		}
		/// <summary>
		/// Each of these five names runs the same lookup with the same arguments. A translation and
		/// a preference differ only in the section passed, which also selects the file.
		/// </summary>
		public string Translate(string section, string key, string defaultValue) { return ReadSetting(section, key, defaultValue); }
		public string GetText(string section, string key, string defaultValue) { return ReadSetting(section, key, defaultValue); }
		public string GetPref(string section, string key, string defaultValue) { return ReadSetting(section, key, defaultValue); }
		public string ReadWord(string section, string key, string defaultValue) { return ReadSetting(section, key, defaultValue); }
		public string GetSetting(string section, string key, string defaultValue) { return ReadSetting(section, key, defaultValue); }
		
		/// <summary>
		/// Appends the message to the program's log (CaldeRex's log file); a log that cannot be
		/// written is skipped, like the other file errors of this class.
		/// </summary>
		public void RecordMessage(string message) {
			try {
				AppSettings.AppendToExceptionFile(message);
			} catch {
			}
		}
		/// <summary>
		/// All four names write the same message the same way through RecordMessage, so their
		/// failures are also swallowed.
		/// </summary>
		public void Trace(string message) { RecordMessage(message); }
		public void Log(string message) { RecordMessage(message); }
		public void WriteLog(string message) { RecordMessage(message); }
		public void LogSection(string message) { RecordMessage(message); }

		/// <summary>
		/// The text in binary: "1" for each character from low to high, "0" for any other, so
		/// "{codemacro}" between "a" and "z" gives "01111111110".
		/// </summary>
		public string BinariseString(string text, string low, string high) {
			System.Text.StringBuilder bits = new System.Text.StringBuilder();
			foreach (char c in text) {
				// Only the first character of low and of high is used, and both bounds are
				// inclusive. For non-empty text, an empty low or high throws
				// IndexOutOfRangeException.
				bits.Append(c >= low[0] && c <= high[0] ? '1' : '0');
			}
			return bits.ToString();
		}
		
		
		/// <summary>
		/// Returns false only when FlexiSettings.xml was absent and had to be built from the text
		/// file. This tells the caller that the loaded values are the shipped defaults.
		/// </summary>
		public bool InitialiseSettings() {
			// On a first run the folder and text file do not exist yet, so this catches the error
			// and returns 0. WriteLanguageConfig recounts after copying the file in.
			int languageCount = CountLanguages();
			bool settingsExisted = true;
			
			// Rewritten on every start, so FlexiConfig.xml always follows the current
			// FlexiSettings.txt. This call also creates the settings folder, which the check below
			// and CreateSettingsFile depend on.
			WriteLanguageConfig(languageCount);
			
			
		
			// An existing FlexiSettings.xml is never rebuilt from the text file. Rows added to
			// FlexiSettings.txt later reach it only if the XML is deleted.
			if (!File.Exists(settingsFolder + "FlexiSettings.xml")) {
				CreateSettingsFile();
				settingsExisted=false;
			}
			
			// Must follow the creation step, because LoadSettings reads each key from
			// FlexiSettings.xml and would otherwise fall back to every default.
			LoadSettings();
			
			


			
			return settingsExisted;
		}
		
		/// <summary>
		/// Builds FlexiSettings.xml from the rows of FlexiSettings.txt that have at least one empty
		/// column after the first. These are the single-value settings, while rows that are full in
		/// every column are the translations written by WriteLanguageConfig. Each value is stored
		/// as an element named by the row's first column.
		/// </summary>
		private void CreateSettingsFile() {
			
			if (!File.Exists(settingsFolder + "FlexiSettings.xml")) {
				
				string line = null;
				
				XmlTextWriter writer = new XmlTextWriter(settingsFolder + "FlexiSettings.xml", null);
				writer.Formatting = Formatting.Indented;
				writer.Indentation = 4;
				
				writer.WriteStartDocument();
				writer.WriteStartElement("FlexiSettings");
				
				// Repeats the copy that WriteLanguageConfig makes, so this method still finds its
				// source when it runs on its own.
				if (!File.Exists(settingsFolder + "FlexiSettings.txt")) {
					File.Copy(Application.StartupPath + "\\FlexiSettings.txt", settingsFolder + "FlexiSettings.txt", true);
				}
				
				StreamReader reader = new StreamReader(AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + "\\FlexiSettings.txt", System.Text.Encoding.UTF8);
				
				
				
				using(StreamReader textReader = reader=File.OpenText(AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + "\\FlexiSettings.txt")) {
					// The first line is the header of language names and only needs to be skipped
					// here.
					if ((line = reader.ReadLine()) != null) {
						String[] headers = (line).Split('\t');
						
					}
					while ((line = reader.ReadLine()) != null) {
						String[] columns = (line).Split('\t');
						bool complete = true;
						// Column 0 is the element name. A row counts as complete only when every
						// later column holds text, and a row with no tab at all counts as complete
						// and is not written.
						for (int column = 1;column < columns.GetLength(0); column++) {
							if (columns[column].Length == 0) {
								complete=false;
								break;
								
							}
						}
						
						if (!complete) {
							double number=double.MinValue;
							
							try {
								// Example: "PipeXOrigin\t10.50\t" splits into three columns, is
								// incomplete, and converts to 10.5, which is written as "10.5".
								// "FontName\tArial\t" fails conversion and keeps double.MinValue,
								// so "Arial" is written as it stands.
								number=Convert.ToDouble(columns[1].ToString(), CultureInfo.InvariantCulture);

							} catch {
								
							}
							
							
							// double.MinValue marks a failed conversion, so such values are stored
							// as their raw text.
							if (number == double.MinValue) {
								writer.WriteElementString(columns[0],  columns[1].ToString());
							} else {
								writer.WriteElementString(columns[0], number.ToString(CultureInfo.InvariantCulture));
							}
						}
					}
				}
				reader.Close();
				
				writer.WriteEndElement();
				writer.Close();
				
				
			}
			
		}

		
		/// <summary>
		/// Writes FlexiConfig.xml with one LanguageTag{n} element per language column. Each holds
		/// an element per complete row, named by column 0, with the text from column n+1. Errors
		/// are logged with the text-file line being read, and the rest of the file is not written.
		/// </summary>
		private void WriteLanguageConfig(int languageCount) {
			
			int columnCount = languageCount;
			string line = null;
			int lineNumber = 1;
			
			
			// The folder must exist before any file in it is copied or written, here and in
			// CreateSettingsFile.
			if (!Directory.Exists(settingsFolder)) {
				Directory.CreateDirectory(settingsFolder);
			}
			
			
			// A freshly copied file makes the count passed in stale, for example the 0 that
			// CountLanguages returns on a first run, so it is counted again.
			if (!File.Exists(settingsFolder + "FlexiSettings.txt")) {
				File.Copy(Application.StartupPath + "\\FlexiSettings.txt", settingsFolder + "FlexiSettings.txt", true);
				columnCount = CountLanguages();
				
			}
			
			
			XmlTextWriter writer = new XmlTextWriter(settingsFolder + "FlexiConfig.xml", null);
			writer.Formatting = Formatting.Indented;
			writer.Indentation = 4;
			
			writer.WriteStartDocument();
			writer.WriteStartElement("FlexiConfig");
			
			StreamReader reader;
			
			try {
				reader = new StreamReader(AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + "\\FlexiSettings.txt", System.Text.Encoding.UTF8);
				// The whole text file is read again for each language, so each LanguageTag element
				// is written and closed before the next one starts.
				for (int column=1; column<=columnCount; column++) {
					int language = column -1;
					string languageTag = "LanguageTag" + language;
					
					writer.WriteStartElement(languageTag);
					using(StreamReader textReader = reader=File.OpenText(AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + "\\FlexiSettings.txt")) {
						if ((line = reader.ReadLine()) != null) {
							String[] headers = (line).Split('\t');
							// The same count CountLanguages makes: the header's field count minus
							// one, which equals the number of language columns after the key
							// column.
							columnCount = headers.GetUpperBound(0);
							
							
						}
						lineNumber=2;
						while ((line = reader.ReadLine()) != null) {
							String[] columns = (line).Split('\t');
							bool complete = true;
							for (int index=1; index<columns.GetLength(0); index++) {
								if (columns[index].Length == 0) {
									complete=false;
									break;
								}
							}
							
							// Only rows with text in every column are written, each to the
							// languages whose column it holds. Incomplete rows are left to
							// CreateSettingsFile.
							if (complete && column < columns.Length) {
								// Example: with header "Key\tEnglish\tFrench" and row
								// "Save\tSave\tEnregistrer", LanguageTag0 gets <Save>Save</Save>
								// and LanguageTag1 gets <Save>Enregistrer</Save>. A first column
								// that is not a valid XML name makes WriteElementString throw,
								// which lands in the catch below.
								writer.WriteElementString(columns[0], columns[column]);
							}
							lineNumber+=1;
						}
					}
					writer.WriteEndElement();
					reader.Close();
				}
				
				
				writer.WriteEndElement();
				writer.Close();
			} catch(Exception exception) {
				// Formatted for logging only, with the row's text included so the bad line can be
				// found in the file.
				string message = string.Format(System.Globalization.CultureInfo.CurrentCulture, "Error while reading language file, LanguageFile.txt, line {0} \"{1}\"", lineNumber, line);
				
				AppSettings.AppendToExceptionFile(message, exception);
			}
			
			
		}
		
		/// <summary>
		/// Counts the languages from the header line of FlexiSettings.txt and publishes the result
		/// both on the shared settings and as a saved value. A missing or empty file gives 0.
		/// </summary>
		private int CountLanguages() {
			string line = null;
			int count = 0;
			
			try {

				StreamReader reader = new StreamReader(AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + "\\FlexiSettings.txt", System.Text.Encoding.UTF8);
				using(StreamReader textReader = reader = File.OpenText(AppSettings.MyDocumentsFolder + "\\" + Application.ProductName + "\\FlexiSettings.txt")) {
					if ((line = reader.ReadLine()) != null) {
						String[] headers = (line).Split('\t');
						// GetUpperBound is the last index, so "Key\tEnglish\tFrench" has three
						// fields and gives 2 languages.
						count = headers.GetUpperBound(0);
						
						
						
					}
				}
				reader.Close();
			} catch {
				
			}
			
			AppSettings.Languages = count;
			// With section "FlexiSettings" this edits the FlexiConfig element of
			// FlexiSettings.xml. When that file does not exist yet, SaveSetting does nothing.
			SaveSetting("FlexiSettings", "FlexiConfig", count.ToString());
			
			return count;
		}
		
		/// <summary>
		/// Stores the value where ReadSetting finds it: in the first element named key inside the
		/// first element named section, each added when missing, in the file that ReadSetting
		/// reads for that section. A missing file is not created (InitialiseSettings creates
		/// FlexiSettings.xml only when absent), and errors are ignored as in SaveSettings.
		/// </summary>
		public void SaveSetting(string section, string key, string value)
		{
			string file = settingsFolder + (section == "FlexiSettings" ? "FlexiSettings.xml" : "FlexiConfig.xml");
			try {
				XmlDocument document = new XmlDocument();
				document.Load(file);
				// XmlNodeList's indexer returns null when there is no match, which lets ?? add the
				// element. For "FlexiSettings" the document's root element itself is the section,
				// and the key is then searched at any depth below it.
				XmlNode sectionNode = document.GetElementsByTagName(section)[0] ?? document.DocumentElement.AppendChild(document.CreateElement(section));
				XmlNode keyNode = ((XmlElement)sectionNode).GetElementsByTagName(key)[0] ?? sectionNode.AppendChild(document.CreateElement(key));
				keyNode.InnerText = value;
				document.Save(file);
			} catch {
			}
		}
		public void WriteValue(string section, string key, string value) { SaveSetting(section, key, value); }
		public void WriteString(string section, string key, string value) { SaveSetting(section, key, value); }
		public void Save() { SaveSettings(); }
		/// <summary>The folder just chosen (set on the shared settings) is kept as the last used one.</summary>
		public void AddToMRU() { SaveSettings(); }
		
		

		/// <summary>
		/// Replaces FlexiSettings.xml completely with the values now held on the shared settings.
		/// Any element not written here, such as the count saved by CountLanguages or extra rows
		/// created from the text file, is lost. Errors are ignored.
		/// </summary>
		public void SaveSettings() {
			try {
				XmlTextWriter writer = new XmlTextWriter(settingsFolder + "FlexiSettings.xml", null);
				
				writer.Formatting = Formatting.Indented;
				writer.Indentation = 4;
				
				writer.WriteStartDocument();
				writer.WriteStartElement("FlexiSettings");
				
				
				
				
				// Written with the invariant culture so that LoadSettings, which parses
				// PipeXOrigin and PipeYOrigin with the invariant culture, reads the same numbers
				// back whatever the user's locale.
				writer.WriteElementString("PipePicture", AppSettings.PipePicture.ToString(CultureInfo.InvariantCulture));
				
				writer.WriteElementString("PipePageSize", AppSettings.PipePageSize.ToString(CultureInfo.InvariantCulture));
				writer.WriteElementString("PipeXOrigin", AppSettings.PipeXOrigin.ToString(CultureInfo.InvariantCulture));
				writer.WriteElementString("PipeYOrigin", AppSettings.PipeYOrigin.ToString(CultureInfo.InvariantCulture));
				
				writer.WriteElementString("ConcatFormAddFolder", AppSettings.ConcatFormAddFolder);
				writer.WriteElementString("ConcatFormSaveFolder", AppSettings.ConcatFormSaveFolder);


				// Booleans are written as "True"/"False", which LoadSettings accepts by comparing
				// the upper-case text with "TRUE".
				writer.WriteElementString("FlexiLanguage", AppSettings.CurrentLanguage.ToString());
				writer.WriteElementString("VideoFolder", AppSettings.VideoFolder);
				writer.WriteElementString("ClassicVideoFolder", AppSettings.ClassicVideoFolder);
				
				writer.WriteElementString("MainFormSaveFolder", AppSettings.MainFormSaveFolder);
				writer.WriteElementString("ReportFolder", AppSettings.ReportFolder);
				writer.WriteElementString("ClassicReportFolder", AppSettings.ClassicReportFolder);
				
				writer.WriteElementString("PictureFolder", AppSettings.PictureFolder);
				writer.WriteElementString("ClassicReportFolder", AppSettings.ReportFolder);
				writer.WriteElementString("ClassicPictureFolder", AppSettings.ClassicPictureFolder);
				
				writer.WriteElementString("PlayControlBoxLeft", AppSettings.PlayControlBoxLeft.ToString());
				writer.WriteElementString("PlayControlBoxTop", AppSettings.PlayControlBoxTop.ToString());
				writer.WriteElementString("ToolStripPlayChecked", AppSettings.ToolStripPlayChecked.ToString());
				
				writer.WriteElementString("VolumeBoxLeft", AppSettings.VolumeBoxLeft.ToString());
				writer.WriteElementString("VolumeBoxTop", AppSettings.VolumeBoxTop.ToString());
				writer.WriteElementString("ToolStripVolumeChecked", AppSettings.ToolStripVolumeChecked.ToString());
				
				writer.WriteElementString("EditFormSaveFolder", AppSettings.EditFormSaveFolder);
				writer.WriteElementString("TextCustomColours", AppSettings.TextCustomColours);
				writer.WriteElementString("GraphicsCustomColours", AppSettings.GraphicsCustomColours);
				
				writer.WriteElementString("FontName", AppSettings.FontName);
				writer.WriteElementString("FontSize", AppSettings.FontSize.ToString());
				writer.WriteElementString("FontBold", AppSettings.FontBold.ToString());
				writer.WriteElementString("FontItalic", AppSettings.FontItalic.ToString());
				writer.WriteElementString("TextColour", AppSettings.TextColour.ToString());
				writer.WriteElementString("GraphicsColour", AppSettings.GraphicsColour.ToString());
				
				writer.WriteElementString("ImportFolder", AppSettings.ImportFolder);
				
				
				writer.WriteElementString("ObsParamIncludePicture", AppSettings.ObsParamIncludePicture.ToString());
				writer.WriteElementString("ObsParamEditPicture", AppSettings.ObsParamEditPicture.ToString());
				writer.WriteElementString("AddCodeDescriptionToObservation", AppSettings.AddCodeDescriptionToObservation.ToString());
				writer.WriteElementString("AddCodeNotesToObservation", AppSettings.AddCodeNotesToObservation.ToString());
				
				writer.WriteElementString("MP4SplitterGUID", AppSettings.MP4SplitterGUID);
				writer.WriteElementString("MP4SplitterName", AppSettings.MP4SplitterName);
				writer.WriteElementString("VideoDecoderGUID", AppSettings.VideoDecoderGUID);
				writer.WriteElementString("VideoDecoderName", AppSettings.VideoDecoderName);
				writer.WriteElementString("AudioDecoderGUID", AppSettings.AudioDecoderGUID);
				writer.WriteElementString("AudioDecoderName", AppSettings.AudioDecoderName);
				writer.WriteElementString("UseFFdShow", AppSettings.UseFFdShow.ToString());

				writer.WriteElementString("ShowMSWord", AppSettings.ShowMSWord.ToString());
				
				writer.WriteElementString("BaseFolder", AppSettings.BaseFolder);
				writer.WriteElementString("GradeCustomColours", AppSettings.GradeCustomColours);
				writer.WriteElementString("GradeColours", AppSettings.GradeColours);
				
				writer.WriteElementString("UseGradeColours", AppSettings.UseGradeColours.ToString());
				writer.WriteElementString("DefectCodeTemplate", AppSettings.DefectCodeTemplate.ToString());

				writer.WriteElementString("UseObservationTable", AppSettings.UseObservationTable.ToString());
				
				
				
				writer.WriteElementString("FilterSetting", AppSettings.FilterSetting.ToString());
				writer.WriteElementString("DateFormatUK", AppSettings.DateFormatUK.ToString());
				
				writer.WriteElementString("TextPageFontLarge", AppSettings.TextPageFontLarge.ToString());
				writer.WriteElementString("TextPageFontModeNormal", AppSettings.TextPageFontModeNormal.ToString());
				
				
				
				writer.WriteElementString("ChartCustomColours", AppSettings.ChartCustomColours);
				writer.WriteElementString("ChartObservationSetting", AppSettings.ChartObservationSetting.ToString());
				writer.WriteElementString("ChartUnitsSetting", AppSettings.ChartUnitsSetting.ToString());
				writer.WriteElementString("ChartMarkerSize", AppSettings.ChartMarkerSize.ToString());
				writer.WriteElementString("ChartLineColour", AppSettings.ChartLineColour.ToString());
				writer.WriteElementString("ChartGridColour", AppSettings.ChartGridColour.ToString());
				writer.WriteElementString("ChartTitleColour", AppSettings.ChartTitleColour.ToString());
				writer.WriteElementString("ChartZeroLineColour", AppSettings.ChartZeroLineColour.ToString());
				writer.WriteElementString("ChartAxisTextColour", AppSettings.ChartAxisTextColour.ToString());
				writer.WriteElementString("ChartAxisValuesColour", AppSettings.ChartAxisValuesColour.ToString());
				writer.WriteElementString("ChartBackgroundColour", AppSettings.ChartBackgroundColour.ToString());
				writer.WriteElementString("ChartCursorColour", AppSettings.ChartCursorColour.ToString());
				writer.WriteElementString("ChartYAxisScale", AppSettings.ChartYAxisScale.ToString());
				writer.WriteElementString("ChartTitleText", AppSettings.ChartTitleText);
				
				
				
				writer.WriteElementString("WordInstalled", AppSettings.WordInstalled.ToString());
				
				writer.WriteEndElement();
				
				writer.Close();
				
			} catch {
				
			}
		}
		
		
		
		
		
		
		/// <summary>
		/// Returns value unchanged when it already contains the current culture's decimal separator
		/// or has no ".". Otherwise it finds the first character that is not a digit and replaces
		/// every occurrence of that character with the current separator.
		/// </summary>
		public string NormaliseDecimalSeparator(string value) {
			if (value.IndexOf(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator) == -1) {
				
				// Ensure decimalseperator is local to the culture
				if (value.IndexOf(System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator) >= 0) {
					
					int index = 0;
					int digit = 0;
					string character = string.Empty;
					
					index=0;
					
					for (; index<value.Length; index++) {
						character = value.Substring(index, 1);
						
						bool isDigit = int.TryParse(character, out digit);
						
						if (!isDigit) {
							// Example: under a culture whose separator is ",", "12.5" has no ",".
							// The first non-digit is "." at index 2, so Replace turns "12.5" into
							// "12,5".
							value=value.Replace(value.Substring(index, 1), System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
							break;
						}
					}
				}
				
			}

			
			return value;
		}
		
		/// <summary>
		/// Copies each FlexiSettings.xml value onto the shared settings, giving the default written
		/// beside it when the key or file is missing. Each ReadSetting call reopens and rescans the
		/// file. Conversion errors from a stored value are not caught here and reach the caller,
		/// including InitialiseSettings.
		/// </summary>
		public void LoadSettings() {
			
			string value = ReadSetting("FlexiSettings", "PipePicture", "False");
			// Only "true" in any letter case sets the flag; any other text, including "", gives
			// false.
			if (value.ToUpper() == "TRUE") {
				AppSettings.PipePicture = true;
			} else {
				AppSettings.PipePicture = false;
			}
			
			value = ReadSetting("FlexiSettings", "UseGradeColours", "False");
			if (value.ToUpper() == "TRUE") {
				AppSettings.UseGradeColours = true;
			} else {
				AppSettings.UseGradeColours = false;
			}
			
			
			
			value = ReadSetting("FlexiSettings", "PipePageSize", "350");
			// Convert.ToInt16 throws FormatException for non-numeric text such as "" and
			// OverflowException outside −32768 to 32767.
			AppSettings.PipePageSize = Convert.ToInt16(value);
			
			
			value = ReadSetting("FlexiSettings", "PipeXOrigin", "10.0");
			// Parsed with the invariant culture to match SaveSettings, so "10.0" means ten in
			// every locale.
			AppSettings.PipeXOrigin = float.Parse(value, CultureInfo.InvariantCulture);
			
			
			value = ReadSetting("FlexiSettings", "PipeYOrigin", "10.0");
			AppSettings.PipeYOrigin = float.Parse(value, CultureInfo.InvariantCulture);
			
			
			
			
			
			AppSettings.ConcatFormAddFolder = ReadSetting("FlexiSettings", "ConcatFormAddFolder", "\\");
			AppSettings.ConcatFormSaveFolder = ReadSetting("FlexiSettings", "ConcatFormSaveFolder", "\\");
			
			
			
			
			
			value = ReadSetting("FlexiSettings", "FlexiLanguage", "0");
			AppSettings.CurrentLanguage = Convert.ToInt16(value);
			
			
			
			AppSettings.VideoFolder = ReadSetting("FlexiSettings", "VideoFolder", "\\");
			
			AppSettings.MainFormSaveFolder = ReadSetting("FlexiSettings", "MainFormSaveFolder", "\\");
			AppSettings.ReportFolder = ReadSetting("FlexiSettings", "ReportFolder", "\\");
			AppSettings.ImportFolder = ReadSetting("FlexiSettings", "ImportFolder", "\\");
			
			
			AppSettings.PictureFolder = ReadSetting("FlexiSettings", "PictureFolder", "\\");
			
			
			
			value = ReadSetting("FlexiSettings", "PlayControlBoxLeft", "50");
			AppSettings.PlayControlBoxLeft = Convert.ToInt16(value);
			
			value = ReadSetting("FlexiSettings", "PlayControlBoxTop", "50");
			AppSettings.PlayControlBoxTop = Convert.ToInt16(value);
			
			value = ReadSetting("FlexiSettings", "ToolStripPlayChecked", "true");
			if (value.ToUpper() == "TRUE") {
				AppSettings.ToolStripPlayChecked = true;
			} else {
				AppSettings.ToolStripPlayChecked = false;
			}
			
			
			value = ReadSetting("FlexiSettings", "VolumeBoxLeft", "50");
			AppSettings.VolumeBoxLeft = Convert.ToInt16(value);
			
			value = ReadSetting("FlexiSettings", "VolumeBoxTop", "50");
			AppSettings.VolumeBoxTop = Convert.ToInt16(value);
			
			
			value = ReadSetting("FlexiSettings", "ToolStripVolumeChecked", "true");
			if (value.ToUpper() == "TRUE") {
				AppSettings.ToolStripVolumeChecked = true;
			} else {
				AppSettings.ToolStripVolumeChecked = false;
			}
			
			AppSettings.EditFormSaveFolder = ReadSetting("FlexiSettings", "EditFormSaveFolder", "\\");
			string defaultColours = "255";
			AppSettings.TextCustomColours = ReadSetting("FlexiSettings", "TextCustomColours", defaultColours);
			
			defaultColours = "255";
			AppSettings.GraphicsCustomColours = ReadSetting("FlexiSettings", "GraphicsCustomColours", defaultColours);
			
			defaultColours = "255";
			AppSettings.GradeCustomColours = ReadSetting("FlexiSettings", "GradeCustomColours", defaultColours);
			
			defaultColours = "16764057";
			AppSettings.GradeColours = ReadSetting("FlexiSettings", "GradeColours", defaultColours);
			
			// Unlike the other folders, BaseFolder defaults to a Database folder under the user's
			// documents instead of "\\".
			AppSettings.BaseFolder = ReadSetting("FlexiSettings", "BaseFolder", System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\" + Application.ProductName + "\\Database");
			
			
			AppSettings.FontName = ReadSetting("FlexiSettings", "FontName", "Comic Ms Sans");
			
			value = ReadSetting("FlexiSettings", "FontSize", "10");
			AppSettings.FontSize = Convert.ToInt16(value);
			
			
			value = ReadSetting("FlexiSettings", "FontBold", "False");
			if (value.ToUpper() == "TRUE") {
				AppSettings.FontBold = true;
			} else {
				AppSettings.FontBold = false;
			}
			
			value = ReadSetting("FlexiSettings", "FontItalic", "False");
			if (value.ToUpper() == "TRUE") {
				AppSettings.FontItalic = true;
			} else {
				AppSettings.FontItalic = false;
			}
			
			// Colours are kept as ARGB integers; for example, Color.Black.ToArgb() is −16777216.
			// Convert.ToInt32 must read back whatever SaveSettings wrote with int.ToString().
			value = ReadSetting("FlexiSettings", "TextColour", Color.Black.ToArgb().ToString());
			AppSettings.TextColour = Convert.ToInt32(value);
			
			value = ReadSetting("FlexiSettings", "GraphicsColour", Color.Black.ToArgb().ToString());
			AppSettings.GraphicsColour = Convert.ToInt32(value);
			
			
			
			
			value = ReadSetting("FlexiSettings", "ObsParamIncludePicture", "False");
			if (value.ToUpper() == "TRUE") {
				AppSettings.ObsParamIncludePicture = true;
			} else {
				AppSettings.ObsParamIncludePicture = false;
			}
			
			value = ReadSetting("FlexiSettings", "ObsParamEditPicture", "False");
			if (value.ToUpper() == "TRUE") {
				AppSettings.ObsParamEditPicture = true;
			} else {
				AppSettings.ObsParamEditPicture = false;
			}
			
			value = ReadSetting("FlexiSettings", "AddCodeDescriptionToObservation", "False");
			if (value.ToUpper() == "TRUE") {
				AppSettings.AddCodeDescriptionToObservation = true;
			} else {
				AppSettings.AddCodeDescriptionToObservation = false;
			}
			
			value = ReadSetting("FlexiSettings", "AddCodeNotesToObservation", "False");
			if (value.ToUpper() == "TRUE") {
				AppSettings.AddCodeNotesToObservation = true;
			} else {
				AppSettings.AddCodeNotesToObservation = false;
			}
			
			
			
			// These six values are the only ones with a null default, and they are stored without
			// conversion, so a missing key leaves the property null.
			value = ReadSetting("FlexiSettings", "MP4SplitterGUID", null);
			AppSettings.MP4SplitterGUID = value;
			
			value = ReadSetting("FlexiSettings", "MP4SplitterName", null);
			AppSettings.MP4SplitterName = value;
			
			value = ReadSetting("FlexiSettings", "VideoDecoderGUID", null);
			AppSettings.VideoDecoderGUID = value;
			
			value = ReadSetting("FlexiSettings", "VideoDecoderName", null);
			AppSettings.VideoDecoderName = value;
			
			value = ReadSetting("FlexiSettings", "AudioDecoderGUID", null);
			AppSettings.AudioDecoderGUID = value;
			
			value = ReadSetting("FlexiSettings", "AudioDecoderName", null);
			AppSettings.AudioDecoderName = value;
			
			
			
			AppSettings.DefectCodeTemplate = ReadSetting("FlexiSettings", "DefectCodeTemplate", "");
			
			
			value = ReadSetting("FlexiSettings", "DateFormatUK", "False");
			if (value.ToUpper() == "TRUE") {
				AppSettings.DateFormatUK = true;
			} else {
				AppSettings.DateFormatUK = false;
			}
			
			
			value = ReadSetting("FlexiSettings", "UseObservationTable", "False");
			if (value.ToUpper() == "TRUE") {
				AppSettings.UseObservationTable = true;
			} else {
				AppSettings.UseObservationTable = false;
			}
			
			
			value = ReadSetting("FlexiSettings", "FilterSetting", "False");
			if (value.ToUpper() == "TRUE") {
				AppSettings.FilterSetting = true;
			} else {
				AppSettings.FilterSetting = false;
			}
			
			
			value = ReadSetting("FlexiSettings", "TextPageFontLarge", "True");
			if (value.ToUpper() == "TRUE") {
				AppSettings.TextPageFontLarge = true;
			} else {
				AppSettings.TextPageFontLarge = false;
			}
			
			
			value = ReadSetting("FlexiSettings", "TextPageFontModeNormal", "True");
			if (value.ToUpper() == "TRUE") {
				AppSettings.TextPageFontModeNormal = true;
			} else {
				AppSettings.TextPageFontModeNormal = false;
			}
			
			value = ReadSetting("FlexiSettings", "UseFFdShow", "false");
			if (value.ToUpper() == "TRUE") {
				AppSettings.UseFFdShow = true;
			} else {
				AppSettings.UseFFdShow = false;
			}
			
			
			value = ReadSetting("FlexiSettings", "ShowMSWord", "false");
			if (value.ToUpper() == "TRUE") {
				AppSettings.ShowMSWord = true;
			} else {
				AppSettings.ShowMSWord = false;
			}
			
			
			
			defaultColours = "255";
			AppSettings.ChartCustomColours = ReadSetting("FlexiSettings", "ChartCustomColours", defaultColours);
			
			int defaultSetting=1;
			value = ReadSetting("FlexiSettings", "ChartObservationSetting", defaultSetting.ToString());
			AppSettings.ChartObservationSetting = Convert.ToInt32(value);
			
			
			defaultSetting=0;
			value = ReadSetting("FlexiSettings", "ChartUnitsSetting", defaultSetting.ToString());
			AppSettings.ChartUnitsSetting = Convert.ToInt32(value);
			
			
			
			
			value = ReadSetting("FlexiSettings", "ChartMarkerSize", "2");
			AppSettings.ChartMarkerSize = Convert.ToInt32(value);
			
			
			
			value = ReadSetting("FlexiSettings", "ChartLineColour", Color.Blue.ToArgb().ToString());
			
			AppSettings.ChartLineColour = Convert.ToInt32(value);
			
			
			value = ReadSetting("FlexiSettings", "ChartGridColour", Color.Gray.ToArgb().ToString());
			AppSettings.ChartGridColour = Convert.ToInt32(value);
			
			
			
			value = ReadSetting("FlexiSettings", "ChartTitleColour", Color.Black.ToArgb().ToString());
			AppSettings.ChartTitleColour = Convert.ToInt32(value);
			
			
			value = ReadSetting("FlexiSettings", "ChartZeroLineColour", Color.Red.ToArgb().ToString());
			AppSettings.ChartZeroLineColour = Convert.ToInt32(value);
			
			
			value = ReadSetting("FlexiSettings", "ChartAxisTextColour", Color.Black.ToArgb().ToString());
			AppSettings.ChartAxisTextColour = Convert.ToInt32(value);
			
			
			value = ReadSetting("FlexiSettings", "ChartAxisValuesColour", Color.Black.ToArgb().ToString());
			AppSettings.ChartAxisValuesColour = Convert.ToInt32(value);
			
			
			
			value = ReadSetting("FlexiSettings", "ChartBackgroundColour", Color.White.ToArgb().ToString());
			AppSettings.ChartBackgroundColour = Convert.ToInt32(value);
			
			
			value = ReadSetting("FlexiSettings", "ChartCursorColour", Color.Red.ToArgb().ToString());
			AppSettings.ChartCursorColour = Convert.ToInt32(value);
			
			
			value = ReadSetting("FlexiSettings", "ChartYAxisScale", "15");
			AppSettings.ChartYAxisScale = Convert.ToInt32(value);
			
			AppSettings.ChartTitleText = ReadSetting("FlexiSettings", "ChartTitleText", "");
			
			
			
			// Not stored in the file: reset to empty on every load.
			AppSettings.UniqueIDStatusMessage = string.Empty;
			
			
			
			// Taken from the feature check, not from the settings file, and SaveSettings does not
			// write it.
			AppSettings.PitchProfileEnabled = Ralbevan.FeatureManager.Instance.Enabled("PitchAndHeightProfile");
			
			
			value = ReadSetting("FlexiSettings", "WordInstalled", "false");
			if (value.ToUpper() == "TRUE") {
				AppSettings.WordInstalled = true;
			} else {
				AppSettings.WordInstalled = false;
			}
			
		}
	}
}
