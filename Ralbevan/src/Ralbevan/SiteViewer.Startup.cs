/*
 * Starts the SiteViewer form and handles its chart controls. InitializeApplication checks the
 * screen size, sets up the CaldeRex singleton and the settings store, and builds the folders under
 * My Documents through EnsureAppFolders. When the stored setting calls for first-time setup, it
 * also shows the language dialog and writes the instruction XML through CreateInstructionXml. It
 * then loads sewer codes from the current label template. The event handlers switch a chart
 * series, annotation mode and cursor selection on and off. SetCursorXInterval and
 * SetCursorYInterval pick a round axis step and set the cursor snap to a tenth of it.
 */
#region Using Directives

using MelvoLin;
using static Ralbevan.Sewer;
using Support;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Threading;
using System.Security.Permissions;

using System.Windows.Forms.DataVisualization.Charting;
using System.Management;
#endregion

namespace Ralbevan
{
	public partial class SiteViewer : System.Windows.Forms.Form
	{
		/// <summary>
		/// Shows or hides the named series together with the label text box and the hint label, so
		/// all three follow the OptionOneCheck state.
		/// </summary>
		private void ToggleSeriesEnabled(object sender, System.EventArgs e)
		{
			// The chart's Series indexer throws when no series has the given name. The empty catch
			// means the toggle does nothing in that case.
			try
			{
				if (this.OptionOneCheck.Checked)
				{
					this.chart.Series[Support.EmbeddedStrings.ReadPackedString(51995)].Enabled = true;
					this.labelTextBox.Visible = true;
					this.HintLabel.Visible = true;
				}
				else
				{
					this.chart.Series[Support.EmbeddedStrings.ReadPackedString(51995)].Enabled = false;
					this.labelTextBox.Visible = false;
					this.HintLabel.Visible = false;
				}
			}
			catch { }
		}

		/// <summary>
		/// While annotation mode is checked, mouse selection on both axes of the named chart area
		/// is turned off. OptionOneCheck is shown and the label box is hidden.
		/// </summary>
		private void ToggleCursorSelection(object sender, System.EventArgs e)
		{
			if (this.AnnotateModeBox.Checked)
			{
				this.OptionOneCheck.Visible = true;
				this.chart.ChartAreas[Support.EmbeddedStrings.ReadPackedString(42823)].CursorX.IsUserSelectionEnabled = false;
				this.chart.ChartAreas[Support.EmbeddedStrings.ReadPackedString(42823)].CursorY.IsUserSelectionEnabled = false;
				this.labelTextBox.Visible = false;
			}
			else
			{
				// Leaving annotation mode hides OptionOneCheck and turns selection back on.
				// labelTextBox is not changed here.
				this.OptionOneCheck.Visible = false;
				this.chart.ChartAreas[Support.EmbeddedStrings.ReadPackedString(42823)].CursorX.IsUserSelectionEnabled = true;
				this.chart.ChartAreas[Support.EmbeddedStrings.ReadPackedString(42823)].CursorY.IsUserSelectionEnabled = true;
			}
		}

		/// <summary>
		/// Adds a fixed, non-editable callout, clipped to the named chart area.
		/// </summary>
		private void AddCalloutAnnotation(string text)
		{
			try
			{
				CalloutAnnotation callout = new CalloutAnnotation();
				callout.AllowTextEditing = false;
				callout.AllowMoving = false;
				callout.ClipToChartArea = this.chart.ChartAreas[Support.EmbeddedStrings.ReadPackedString(42823)].Name;
				callout.Text = text;
				// The callout is anchored to the first point of the second series. If that series
				// or point does not exist, the indexer throws and the empty catch drops the
				// annotation.
				callout.AnchorDataPoint = this.chart.Series[1].Points[0];
				this.chart.Annotations.Add(callout);
			}
			catch { }
		}

		/// <summary>
		/// Returns true when the name contains a character it rejects, after warning the user. It
		/// returns false when the name passes both checks.
		/// </summary>
		private bool ValidateFileName(string name)
		{
			string fileName = name;

			// '/', ':', '*', '?', '"'
			int invalidInd = fileName.IndexOfAny(new char[] { '/', ':', '*', '?', '"' });
			// The first check covers a fixed set of characters. The message shows the footer text
			// and the first offending character, in the header-titled box.
			if (invalidInd >= 0)
			{
				string msg = string.Format(Support.EmbeddedStrings.ReadPackedString(54110), this.FooterText, fileName[invalidInd]);

				DialogResult result = MessageBox.Show(msg, this.HeaderText, MessageBoxButtons.OK, MessageBoxIcon.Warning);

				return true;
			}

			Path.GetInvalidPathChars();

			// The second check uses the platform's invalid path characters and shows the same
			// warning.
			invalidInd = fileName.IndexOfAny(Path.GetInvalidPathChars());
			if (invalidInd >= 0)
			{
				string msg_1 = string.Format(Support.EmbeddedStrings.ReadPackedString(54110), this.FooterText, fileName[invalidInd]);

				MessageBox.Show(msg_1, this.HeaderText, MessageBoxButtons.OK, MessageBoxIcon.Warning);

				return true;
			}

			return false;
		}

		/// <summary>
		/// Maps a value range d to a round 1-2-5 step and returns it. The Y cursor snaps to a tenth
		/// of that step. Example: d = 3 is past the 2 threshold but within 5, so the step is 1 and
		/// the cursor interval is 0.1. Zero or negative d takes the first branch, a step of 0.001.
		/// </summary>
		private double SetCursorYInterval(double d)
		{
			double result = 0.000001;

			if (d <= 0.005)
				result = 0.001;
			else if (d <= 0.01)
				result = 0.002;
			else if (d <= 0.02)
				result = 0.005;
			else if (d <= 0.05)
				result = 0.01;
			else if (d <= 0.1)
				result = 0.02;
			else if (d <= 0.2)
				result = 0.05;
			else if (d <= 0.5)
				result = 0.1;
			else if (d <= 1)
				result = 0.2;
			else if (d <= 2)
				result = 0.5;
			else if (d <= 5)
				result = 1;
			else if (d <= 10)
				result = 2;
			else if (d <= 20)
				result = 5;
			else if (d <= 50)
				result = 10;
			else if (d <= 100)
				result = 20;
			else if (d <= 200)
				result = 50;
			else if (d <= 500)
				result = 100;
			else if (d <= 1000)
				result = 200;

			// This writes to ChartAreas[0] by index, not by the packed area name used elsewhere.
			this.chart.ChartAreas[0].CursorY.Interval = result / 10;

			return result;
		}

		/// <summary>
		/// Same 1-2-5 mapping for the X axis, with a coarser lower end. Example: d = 0.3 falls
		/// within 0.5, giving a step of 0.05 and a cursor interval of 0.005.
		/// </summary>
		private double SetCursorXInterval(double d)
		{
			double result = 0.1;
			if (d <= 0.1)
				result = 0.01;
			else if (d <= 0.2)
				result = 0.02;
			else if (d <= 0.5)
				result = 0.05;
			else if (d <= 1)
				result = 0.1;
			else if (d <= 2)
				result = 0.2;
			else if (d <= 5)
				result = 0.5;
			else if (d <= 10)
				result = 1;
			else if (d <= 20)
				result = 2;
			else if (d <= 50)
				result = 5;
			else if (d <= 100)
				result = 10;
			else if (d <= 200)
				result = 20;
			else if (d <= 500)
				result = 50;
			else if (d <= 1000)
				result = 100;

			this.chart.ChartAreas[0].CursorX.Interval = result / 10;

			return result;
		}

		private void InitializeApplication()
		{
			Point resol = new Point(Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height);

			// Screens narrower than 993 or shorter than 681 pixels get an error box showing the
			// measured size, followed by a request to exit the application.
			if (resol.X < 993 || resol.Y < 681)

			{
				string msg = string.Format(Support.EmbeddedStrings.ReadPackedString(54129), resol.X, resol.Y);

				DialogResult result = MessageBox.Show(msg, Support.EmbeddedStrings.ReadPackedString(54289), MessageBoxButtons.OK, MessageBoxIcon.Hand);

				System.Windows.Forms.Application.Exit();
			}

			// Initialie CaldeRex
			this.caldeRex = CaldeRex.Instance;
			this.xmlUtilities = new XMLutilities();
			this.UtilityHelper = new MelvoLin.Utilities();
			// MyDocumentsFolder must be set before EnsureAppFolders and the path builds below,
			// because they all use it.
			this.caldeRex.MyDocumentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			bool foldersCreated = this.EnsureAppFolders(this.caldeRex.MyDocumentsFolder);
			this.RenderSettings = new Support.SettingsManager();
			bool settingsLoaded = this.RenderSettings.InitialiseSettings();
			this.caldeRex.SewerTemplateFolder = this.caldeRex.MyDocumentsFolder + Support.EmbeddedStrings.ReadPackedString(27) + System.Windows.Forms.Application.ProductName + Support.EmbeddedStrings.ReadPackedString(30);
			// First-time setup runs when the setting read back equals the packed string passed as
			// the fallback argument, or a second packed value.
			string setting = this.RenderSettings.ReadSetting(Support.EmbeddedStrings.ReadPackedString(17536), Support.EmbeddedStrings.ReadPackedString(54336), Support.EmbeddedStrings.ReadPackedString(54367));
			if (setting == Support.EmbeddedStrings.ReadPackedString(54367) || setting == Support.EmbeddedStrings.ReadPackedString(54382))
			{
				// The language dialog is shown modally first, so CurrentLanguage is set before the
				// language-specific settings section is read.
				Language language = new Language();
				language.ShowDialog();
				language.Dispose();
				SplashScreen.ShowSplashScreen();
				Thread.Sleep(1000);
				CreateStructure cs = new CreateStructure();
				cs.Dispose();
				// ApplicationFolder, BaseFolder and DefectCodeTemplate are read from the section
				// for the chosen language. They are saved before CreateInstructionXml reads the
				// same section.
				this.ApplicationFolder = this.RenderSettings.ReadSetting(Support.EmbeddedStrings.ReadPackedString(137) + this.caldeRex.CurrentLanguage.ToString(), Support.EmbeddedStrings.ReadPackedString(54387), Support.EmbeddedStrings.ReadPackedString(54442));
				this.caldeRex.BaseFolder = this.caldeRex.MyDocumentsFolder + Support.EmbeddedStrings.ReadPackedString(27) + this.ApplicationFolder;
				this.caldeRex.DefectCodeTemplate = this.RenderSettings.ReadSetting(Support.EmbeddedStrings.ReadPackedString(137) + this.caldeRex.CurrentLanguage.ToString(), Support.EmbeddedStrings.ReadPackedString(54451), Support.EmbeddedStrings.ReadPackedString(54486));
				this.RenderSettings.SaveSettings();
				this.CreateInstructionXml();//LoadInstructionXML
			}
			else
			{
				SplashScreen.ShowSplashScreen();
				Thread.Sleep(1000);
			}
			// The defect code template becomes the current label text, and LoadSewerCodes parses
			// it. This runs on both branches.
			this.currentLabelText = this.caldeRex.DefectCodeTemplate;
			this.LoadSewerCodes();
		}

		/// <summary>
		/// Counts numbered sibling folders. Example: with path, path1 and path2 present but path3
		/// absent, the loop stops at 3 and returns 2. With only path present, it returns 0.
		/// </summary>
		private int CountExistingFolders(string path)
		{
			int result = 1;

			// if folder not existing yet, return 0
			if (Directory.Exists(path) == false)
				return 0;

			// increment result until we found no more existing folder with Counter-String concated
			while (Directory.Exists(path + result.ToString()) == true)
			{
				result++;
			}

			// if exactly the (last + 1) folder already exists: result - 1
			return result - 1;
		}

		private void LoadSewerCodes()
		{
			this.sewerCodes = new List<Sewer.SewerCode>();

			// The Sewer object is built from currentLabelText, so that text must be set first.
			// sewerCodes then refers to its SewerCodes list.
			this.SewerSource = new Sewer(this.currentLabelText);

			this.sewerCodes = this.SewerSource.SewerCodes;
		}

		/// <summary>
		/// Returns true when the application folder was missing and a full build was tried, even if
		/// that build failed. Returns false when the folder already existed and only missing
		/// subfolders were restored.
		/// </summary>
		private bool EnsureAppFolders(string documentsFolder)
		{
			bool result = true;
			FileIOPermission f = new FileIOPermission(PermissionState.Unrestricted);
			// The permission demand sits outside the try, so a refusal reaches the caller without
			// the message box.
			f.Demand();
			XMLutilities xMLutilities = new XMLutilities();
			try
			{
				string appFolder = documentsFolder + Support.EmbeddedStrings.ReadPackedString(27) + System.Windows.Forms.Application.ProductName;
				string startupPath = System.Windows.Forms.Application.StartupPath;
				string emptyFolder = Support.EmbeddedStrings.ReadPackedString(32242);
				string instructionFolder = Support.EmbeddedStrings.ReadPackedString(2962);
				string resourceFolder = Support.EmbeddedStrings.ReadPackedString(54493);
				string templateFolder = Support.EmbeddedStrings.ReadPackedString(30);

				if (!Directory.Exists(appFolder))
				{
					try
					{
						// On first creation, the four subfolders are made and the startup file and
						// three folder trees are copied from the install directory. Any failure is
						// shown and logged.
						Directory.CreateDirectory(appFolder);
						Directory.CreateDirectory(appFolder + emptyFolder);
						Directory.CreateDirectory(appFolder + instructionFolder);
						Directory.CreateDirectory(appFolder + resourceFolder);
						Directory.CreateDirectory(appFolder + templateFolder);
						string startupFile = Support.EmbeddedStrings.ReadPackedString(54510);
						File.Copy(startupPath + startupFile, appFolder + startupFile, true);
						xMLutilities.copyDirectory(startupPath + instructionFolder, appFolder + instructionFolder);
						xMLutilities.copyDirectory(startupPath + resourceFolder, appFolder + resourceFolder);
						xMLutilities.copyDirectory(startupPath + templateFolder, appFolder + templateFolder);
					}
					catch (Exception ex)
					{
						System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.MessageBox.Show(ex.Message + Support.EmbeddedStrings.ReadPackedString(521) + ex.StackTrace);
						this.caldeRex.AppendToExceptionFile(ex);
					}
				}
				else
				{
					result = false;
					// When the folder already exists, each subfolder is recreated and refilled
					// only if it is absent. Existing contents are never overwritten.
					if (!Directory.Exists(appFolder + emptyFolder))
					{
						Directory.CreateDirectory(appFolder + emptyFolder);
					}
					if (!Directory.Exists(appFolder + instructionFolder))
					{
						Directory.CreateDirectory(appFolder + instructionFolder);
						xMLutilities.copyDirectory(startupPath + instructionFolder, appFolder + instructionFolder);
					}
					if (!Directory.Exists(appFolder + resourceFolder))
					{
						Directory.CreateDirectory(appFolder + resourceFolder);
						xMLutilities.copyDirectory(startupPath + resourceFolder, appFolder + resourceFolder);
					}
					if (!Directory.Exists(appFolder + templateFolder))
					{
						Directory.CreateDirectory(appFolder + templateFolder);
						xMLutilities.copyDirectory(startupPath + templateFolder, appFolder + templateFolder);
					}
				}
			}
			catch (Exception ex2)
			{
				System.Windows.Forms.MessageBox.Show(ex2.Message + Support.EmbeddedStrings.ReadPackedString(521) + ex2.StackTrace);
				this.caldeRex.AppendToExceptionFile(ex2);
			}
			return result;
		}

		private void CreateInstructionXml()
		{
			// Both paths are under My Documents and the product folder. The source file comes from
			// the subfolder for the current language.
			string languageFolder = this.caldeRex.MyDocumentsFolder + Support.EmbeddedStrings.ReadPackedString(27) + System.Windows.Forms.Application.ProductName + Support.EmbeddedStrings.ReadPackedString(2504) + this.caldeRex.CurrentLanguage.ToString();
			string instructionFolder = this.caldeRex.MyDocumentsFolder + Support.EmbeddedStrings.ReadPackedString(27) + System.Windows.Forms.Application.ProductName + Support.EmbeddedStrings.ReadPackedString(2962);
			// The instruction file is copied and the editor opened only when the target file does
			// not exist yet. Later runs keep the user's edits.
			if (File.Exists(instructionFolder + Support.EmbeddedStrings.ReadPackedString(31119)) == false)
			{
				System.IO.File.Copy(languageFolder + Support.EmbeddedStrings.ReadPackedString(31466), instructionFolder + Support.EmbeddedStrings.ReadPackedString(31119), true);
				// The editor opens modally on the copied file, centred, with its instruction and
				// title read from the language section of the settings.
				EditXML editXML = new EditXML(instructionFolder + Support.EmbeddedStrings.ReadPackedString(31119), Support.EmbeddedStrings.ReadPackedString(31493), this.DefectCode, true);
				editXML.Instruction = this.RenderSettings.ReadSetting(Support.EmbeddedStrings.ReadPackedString(137) + this.caldeRex.CurrentLanguage.ToString(), Support.EmbeddedStrings.ReadPackedString(54545), Support.EmbeddedStrings.ReadPackedString(31604));
				editXML.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
				editXML.Text = this.RenderSettings.ReadSetting(Support.EmbeddedStrings.ReadPackedString(137) + this.caldeRex.CurrentLanguage.ToString(), Support.EmbeddedStrings.ReadPackedString(31756), Support.EmbeddedStrings.ReadPackedString(31508));
				DialogResult dialogResult = editXML.ShowDialog();
			}
		}

		/// <summary>
		/// Refresh saves the chart XML through SaveChartXmlIfEnabled, which decides whether saving
		/// is enabled.
		/// </summary>
		private void OnRefreshRequested(object sender, System.EventArgs e)
		{
			this.SaveChartXmlIfEnabled();
		}

        private void SaveWindowLayout()
        {
            // Builds the form's controls before anything else, because the lines below read their
            // sizes and positions.
            this.InitializeComponent();
            this.xmlUtilities = new XMLutilities();
            this.ApplyViewState(this.ViewStateValue);
            this.IsDragging = false;
            // Records the form size, list panel position, chart group position and size, and zoom
            // track size into point fields. IsDragging starts as false.
            this.OriginPoint.X = base.Width;
            this.OriginPoint.Y = base.Height;
            this.CursorPoint.X = this.ListPanel.Left;
            this.CursorPoint.Y = this.ListPanel.Top;
            this.LabelPoint.X = this.ChartGroup.Left;
            this.LabelPoint.Y = this.ChartGroup.Top;
            this.AnchorPoint.X = this.ChartGroup.Width;
            this.AnchorPoint.Y = this.ChartGroup.Height;
            this.OffsetPoint.X = this.ZoomTrack.Width;
            this.OffsetPoint.Y = this.ZoomTrack.Height;
        }
	}
}
