using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ralbevan
{
    /// <summary>
    /// The fields and members the other SiteViewer parts use that SiteViewer.cs does not declare,
    /// the names they call existing members by, and the video connection.
    /// </summary>
    public partial class SiteViewer
    {
        private const string CA_NEW_NAME = ChartConstants.DEFAULTCHARTAREA;

        // The element that holds a view's name in each Well entry of RawImageData.XML; the same
        // method queries it as Well[WellID=...].
        private string _locationWellId = "WellID";

        private string currentSurveyPath, currentLabelText, currentFilePath, ConnectionString, baseTitle,
            WarningText, LayerName, SewerName, ReportTitle, LogMessage, MapSource, Comments, ContactPhone,
            SurveyFileName, HeadingText;

        // Texts set by ApplyLocalizedTexts and ApplyLocalizedText.
        private string SelectedSiteName, StreetName, CustomerName, AddressLine, PostCode, PhoneNumber,
            EmailAddress, Notes, Status, Description, EmptyProfilesMessage, Category, Zone, Street, Town,
            warningTitle, County, Country, ContactName, JobNumber, SurveyCode, ExportPath, InspectionNote,
            FilterText, HeaderText, FooterText, SeriesName, SearchTerm, TemplateName, OutputFolder;

        private new string Location, Owner, Region;

        private string DefectCode, GradeCode, SubHeading, FilePath, DataFile, ManholeCode, ObservationNote,
            ReviewerName, ApprovalDate, ReportDate, SiteCode, PipeCode, DomainName, ServerName, QueryText,
            LoginName, DatabaseName, TableName, ImageFile, ReportFile, BackupPath, ThemeName, FontName,
            LanguageCode, ProjectCode, ClientCode, SegmentCode, ObservationCode, ObservationText, Summary,
            ApplicationFolder, InfoText, ImportNote, ExportNote, ImportLog, ExportLog, ErrorText;

        private Predicate<XMLutilities.RDXMLElement> ElementMatcherOne, ElementMatcherTwo, ElementMatcherThree;

        private CaldeRex AppSettings => caldeRex;

        private XMLutilities JobFileHelper => xmlUtilities;

        private Support.SettingsManager RenderSettings { get => Translator; set => Translator = value; }

        private Sewer SewerSchemaHelper => SewerSource;

        private Support.VideoPlayer VideoPlayer => CatalogSource;

        private void DrawGraph(List<GraphParameter> lv, int g, bool updateTitle) => SetImages(lv, g, updateTitle);

        private void PopulateSiteList(List<GraphParameter> lv, int g, bool updateTitle) => SetImages(lv, g, updateTitle);

        private void RefreshView() => TakeSnapshot();

        /// <summary>
        /// Opens the active video (ConnectionString) in the preview panel; its position is copied
        /// on the player's timer through OnProgressTimer.
        /// </summary>
        private void ConnectToSite()
        {
            CatalogSource = new Support.VideoPlayer(previewPanel, ConnectionString);
            CatalogSource.Tick += new Event_Timer(OnProgressTimer);
            ViewStateValue = ViewState.ByDistance;
        }

        /// <summary>
        /// Closes the open video, if any, and leaves the toolbar state closed.
        /// </summary>
        private void ResetConnection()
        {
            RefreshTimer.Stop();
            if (CatalogSource != null)
            {
                CatalogSource.Tick -= new Event_Timer(OnProgressTimer);
                CatalogSource.Dispose();
                CatalogSource = null;
            }
            ViewStateValue = ViewState.Ascending;
        }

        /// <summary>
        /// Releases the open video so its file can be deleted.
        /// </summary>
        private void Disconnect()
        {
            ResetConnection();
            ConnectionString = string.Empty;
            ApplyViewState(ViewStateValue);
        }

        private void StopVideoPlayback()
        {
            if (CatalogSource != null)
            {
                CatalogSource.Stop();
                ViewStateValue = ViewState.ByDistance;
                ApplyViewState(ViewStateValue);
            }
        }

        private void StopTimerIfIdle()
        {
            if (!IsDirty)
            {
                RefreshTimer.Stop();
            }
        }

        private void ResetTimer()
        {
            RefreshTimer.Stop();
        }

        private void ClearHighlight()
        {
            IsDirty = false;
            ZoomOutButton.BackColor = PrintButton.BackColor;
        }

        /// <summary>
        /// Sets the playback speed chosen in ProfileCombo: 0.25, 0.33, 0.5, 1 or 2.
        /// </summary>
        private void ApplySpeed()
        {
            double[] speeds = { 0.25, 0.33, 0.5, 1, 2 };
            if (ProfileCombo.SelectedIndex >= 0 && ProfileCombo.SelectedIndex < speeds.Length)
            {
                CatalogSource.PlaybackSpeed = speeds[ProfileCombo.SelectedIndex];
            }
        }

        /// <summary>
        /// Moves the video to the place the track bar shows, as a fraction of its length.
        /// </summary>
        private void SyncPositionFromTrackBar()
        {
            CatalogSource.currentPosition = MaxOffset * ((double)ZoomTrack.Value / (double)ZoomTrack.Maximum);
            StatusLabelRight.Text = ConvertSecondsToTimeString(CatalogSource.currentPosition);
        }

        /// <summary>
        /// The id the profile gives the video file, found as TryFindGraphRange finds it.
        /// </summary>
        private bool TryReadParameterValue(string videoFile, out int videoId)
        {
            int lower, upper;
            videoId = -1;
            return TryFindGraphRange(videoFile, out lower, out upper, ref videoId);
        }

        /// <summary>
        /// Puts the chart cursor on the last point of the video that is reached at the given time
        /// (milliseconds); false when the video has no such point.
        /// </summary>
        private bool FocusParameter(int videoId, double milliseconds)
        {
            int index = currentList.FindLastIndex(p => p.iVideo == videoId && p.dVideoTime <= milliseconds);
            if (index < 0 || index >= chart.Series[0].Points.Count)
            {
                return false;
            }
            chart.ChartAreas[0].CursorX.Position = chart.Series[0].Points[index].XValue;
            return true;
        }

        /// <summary>
        /// Commits the click on a check box cell, so the grid holds the new include state.
        /// </summary>
        private void UpdatedCheckedListBox()
        {
            ResultGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }
    }
}
