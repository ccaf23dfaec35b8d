/*
 * Methods of the site viewer form that switch the active video to a file under the current survey
 * folder, seek it to a time code, and open the sewer parameter dialog for a row of the observation
 * grid. Selecting a grid row drives the flow: OnGridSelectionChanged loads that row's observation,
 * which may switch video and seek, then opens the code editor, then reloads, sorts and reloads the
 * rows and reselects the row. Switching video always runs the same steps in order: select the name
 * in FilterCombo, set ConnectionString, hand it to caldeRex, reset, resize panels, connect and
 * reapply the view state. ConnectionString, currentSurveyPath, currentLabelText and the
 * inGridSelectionChanged flag are shared across these methods.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using Support;

namespace Ralbevan
{
  public partial class SiteViewer : Form
  {
    /// <summary>
    /// Switches to sVideo without checking that the file exists. ConnectionString is assigned first
    /// because the steps after it are passed it or follow from it.
    /// </summary>
    private void SelectVideo( string sVideo )
    {
      FilterCombo.SelectedIndex = FilterCombo.FindString( sVideo );
      ConnectionString = currentSurveyPath + EmbeddedStrings.ReadPackedString( 27 ) + sVideo;
      caldeRex.ActiveVideo = ConnectionString;
      ResetConnection();
      resizePanelsToImage( ConnectionString );
      ConnectToSite();
      ApplyViewState( ViewStateValue );
    }

    /// <summary>
    /// Returns true whenever sVideo is non-empty, even when the file is missing and nothing
    /// changes. Returns false for an empty name, or after the warning when the second existence
    /// check fails.
    /// </summary>
    private bool TryOpenVideo( string  sVideo, string timeCode )
    {
      bool bRet=false;
      if (sVideo!=String.Empty)
      {
        FileInfo fi =new FileInfo(currentSurveyPath+EmbeddedStrings.ReadPackedString( 27)+sVideo);
        if (fi.Exists)
        {
          // When the name already matches the open video, reopening is skipped and only the
          // position below is updated.
          if (sVideo!= Path.GetFileName( ConnectionString ))
          {
            ConnectionString = currentSurveyPath+EmbeddedStrings.ReadPackedString( 27)+sVideo;
            fi = new FileInfo( ConnectionString );
            if (!fi.Exists)
            {
              // The warning is built from a packed template filled with ApprovalDate, the survey
              // path and the file name, and is shown under the ReportDate caption.
              string message = string.Format( EmbeddedStrings.ReadPackedString( 56033 ), ApprovalDate, currentSurveyPath, sVideo );

              DialogResult msg = MessageBox.Show( message, ReportDate, MessageBoxButtons.OK, MessageBoxIcon.Warning );

              return false;
            }

            FilterCombo.SelectedIndex = FilterCombo.FindString( sVideo );
            ConnectionString = currentSurveyPath+EmbeddedStrings.ReadPackedString( 27)+sVideo;
            caldeRex.ActiveVideo = ConnectionString;
            ResetConnection();
            resizePanelsToImage( ConnectionString );
            ConnectToSite();
            ApplyViewState( ViewStateValue );
          }
          double timeCodeValue =0;
          if (timeCode!=string.Empty)
          {
            try
            {
              timeCodeValue = Convert.ToDouble( timeCode );
              if (timeCodeValue !=0)
                timeCodeValue = timeCodeValue/1000;
            }
            catch
            {
              timeCodeValue = 0;
            }
          }
          // A position past endTime is not clamped to the end; playback restarts at 0 instead.
          if (timeCodeValue <= CatalogSource.endTime)
           CatalogSource.CurrentPosition = timeCodeValue;
          else
            CatalogSource.CurrentPosition = 0;
          UpdateProgressDisplay( CatalogSource.CurrentPosition );
          // The track is set in proportion to the position. For example, Maximum 1000, position
          // 2.5 and endTime 10 give 250; the int cast truncates.
          ZoomTrack.Value = (int) ( ZoomTrack.Maximum * ( CatalogSource.CurrentPosition / CatalogSource.endTime ) );
         
          // The window title shows the full path of the opened video.
          this.Text = baseTitle + currentSurveyPath +EmbeddedStrings.ReadPackedString( 27)+ sVideo;

        }
        bRet=true;
      }
      return bRet;
    }
    
    /// <summary>
    /// Works like TryOpenVideo, but the file name and time code come from the observation at this
    /// row in a survey XML file. IsElementKindD selects the name element and IsElementKindE the
    /// time code element. Returns true when the name is non-empty.
    /// </summary>
    private bool TryLoadObservation( int row )
    {
      bool bRet = false;
      List<XMLutilities.RDXMLElement> data = new List<XMLutilities.RDXMLElement>();
      xmlUtilities.ReadObservation( currentSurveyPath +EmbeddedStrings.ReadPackedString( 12258), ref data, row );
      XMLutilities.RDXMLElement filename = data.Find( IsElementKindD );
      if (filename.Value!=string.Empty)
      {
        FileInfo fi =new FileInfo(currentSurveyPath+EmbeddedStrings.ReadPackedString( 27)+filename.Value);
        if (fi.Exists)
        {
          if (filename.Value!= Path.GetFileName( ConnectionString ))
          {
            ConnectionString = currentSurveyPath+EmbeddedStrings.ReadPackedString( 27)+filename.Value;
            fi = new FileInfo( ConnectionString );
            if (!fi.Exists)
            {
              string message = string.Format( EmbeddedStrings.ReadPackedString( 56033 ), ApprovalDate, currentSurveyPath, filename.Value );

              DialogResult msg = MessageBox.Show( message, ReportDate, MessageBoxButtons.OK, MessageBoxIcon.Warning );

              return false;
            }

            FilterCombo.SelectedIndex = FilterCombo.FindString( filename.Value );
            ConnectionString = currentSurveyPath+EmbeddedStrings.ReadPackedString( 27)+filename.Value;
            caldeRex.ActiveVideo = ConnectionString;
            ResetConnection();
            resizePanelsToImage( ConnectionString );
            ConnectToSite();
            ApplyViewState( ViewStateValue );
          }
          XMLutilities.RDXMLElement xele=data.Find( IsElementKindE );
          double timeCodeValue =0;
          if (xele.Value!=string.Empty)
          {
            try
            {
              timeCodeValue = Convert.ToDouble( xele.Value );
              if (timeCodeValue !=0)
                timeCodeValue = timeCodeValue/1000;
            }
            catch
            {
              timeCodeValue = 0;
            }
          }
          if (timeCodeValue <= CatalogSource.endTime)
            CatalogSource.CurrentPosition = timeCodeValue;
          else
            CatalogSource.CurrentPosition = 0;
          UpdateProgressDisplay( CatalogSource.CurrentPosition );
          ZoomTrack.Value = (int) ( ZoomTrack.Maximum * ( CatalogSource.CurrentPosition / CatalogSource.endTime ) );
         
          this.Text = baseTitle + currentSurveyPath +EmbeddedStrings.ReadPackedString( 27)+ filename.Value;

        }
        bRet=true;
      }
      return bRet;
    }
    /// <summary>
    /// A row whose fifth cell equals SegmentCode is refused with InfoText. Otherwise the dialog
    /// opens in Library mode, and OnSewerEditorAdd is subscribed so additions refresh the view. On
    /// OK the dialog's ObservationResult is loaded into the grid. Returns true only on OK.
    /// </summary>
    private bool ShowSewerDialog( int row, bool bResultsValue )
    {
      bool bRet = false;
      // The status text is saved before the dialog so it can be passed to the dialog's
      // constructor.
      currentLabelText = statusLabel.Text;
      if (SegmentCode == observationGrid.Rows[row].Cells[4].Value.ToString() )
      {
        DialogResult result = MessageBox.Show( InfoText, "", MessageBoxButtons.OK, MessageBoxIcon.Hand );
        return bRet;
      }
      SnapHandler snaphandler = new SnapHandler( OnSewerEditorAdd );
      SewerParameterInput si = new SewerParameterInput( currentSurveyPath, ElementGrid, ElementList, row, bResultsValue, (int)enumProjectType.Library,currentLabelText);
       si.AddEvent += snaphandler;
      if (si.ShowDialog() == DialogResult.OK)
      {
        LoadObservationRows( si.ObservationResult );
        bRet = true;
      }
      return bRet;
    }
      /// <summary>
      /// Same steps as ShowSewerDialog, but in user mode. Any exception is shown with its stack
      /// trace and appended to the exception file, and false is returned.
      /// </summary>
      private bool TryShowSewerDialog( int row, bool bResultsValue )
        {
            bool bRet = false;
            try
            {
                currentLabelText = statusLabel.Text;
                if (SegmentCode == observationGrid.Rows[row].Cells[4].Value.ToString())
                {
                    DialogResult result = MessageBox.Show(InfoText, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return bRet;
                }
                SnapHandler snaphandler = new SnapHandler(OnSewerEditorAdd);
                SewerParameterInput si = new SewerParameterInput(currentSurveyPath, ElementGrid, ElementList, row, bResultsValue, (int)enumProjectType.user, currentLabelText);
                si.AddEvent += snaphandler;
                if (si.ShowDialog() == DialogResult.OK)
                {
                    LoadObservationRows(si.ObservationResult);
                    bRet = true;

                }
            }
            catch (Exception ex)
            {
                DialogResult result = MessageBox.Show(ex.Message + EmbeddedStrings.ReadPackedString( 521 )+ ex.StackTrace);
                  caldeRex.AppendToExceptionFile(ex);
            }
            return bRet;
        }

      /// <summary>
      /// Called on grid selection. Both branches open the dialog with the same arguments and no
      /// project type. They differ only on OK: a known SegmentCode loads the dialog's result rows,
      /// while an unknown one reloads the grid from storage and reselects the row.
      /// </summary>
      private bool ShowSewerCodeEditor(int row, bool bResultsValue)
      {
          bool bRet = false;
          try
          {
              currentLabelText = statusLabel.Text;
              if (SegmentCode == observationGrid.Rows[row].Cells[4].Value.ToString())
              {
                  DialogResult result = MessageBox.Show(InfoText, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                  return bRet;
              }
              SnapHandler snaphandler = new SnapHandler(OnSewerEditorAdd);

              // The code counts as unknown when the found entry's Code is null.
              Sewer.SewerCode s = sewerCodes.Find(x => x.Code == SegmentCode);
              if (s.Code!=null)
              {
                  SewerParameterInput si = new SewerParameterInput(currentSurveyPath, ElementGrid, ElementList, row, bResultsValue, currentLabelText);
                  si.AddEvent += snaphandler;
                  if (si.ShowDialog() == DialogResult.OK)
                  {
                      LoadObservationRows(si.ObservationResult);
                      bRet = true;

                  }
              }
              else
              {
                  SewerParameterInput sis = new SewerParameterInput(currentSurveyPath, ElementGrid, ElementList, row, bResultsValue, currentLabelText);
                  sis.AddEvent += snaphandler;
                  if (sis.ShowDialog() == DialogResult.OK)
                  {
                      ReloadObservationRows();
                      observationGrid.Rows[row].Selected = true;
                      bRet = true;
                  }
              }
          }
          catch (Exception ex)
          {
              DialogResult result = MessageBox.Show(ex.Message + EmbeddedStrings.ReadPackedString( 521 )+ ex.StackTrace);
                caldeRex.AppendToExceptionFile(ex);
          }
          return bRet;
      }
      /// <summary>
      /// Refreshes the view each time the dialog raises AddEvent.
      /// </summary>
      public void OnSewerEditorAdd( object sender, ButtonEventArgs e )
    {
      RefreshView();
    }  
      /// <summary>
      /// Set while OnGridSelectionChanged is running, so the selection changes it causes itself are
      /// ignored.
      /// </summary>
      private bool inGridSelectionChanged;
      private void OnGridSelectionChanged( object sender, EventArgs e )
    {
      // Does nothing when no row is selected. The row is taken from the first selected cell.
      DataGridViewSelectedRowCollection rows = observationGrid.SelectedRows;
      if (rows.Count > 0 && !inGridSelectionChanged)
      {
        inGridSelectionChanged = true;
        try
        {
        // The observation is loaded first so the video and position match the row before the
        // editor opens.
        TryLoadObservation( observationGrid.SelectedCells[0].RowIndex  );
        bool res =ShowSewerCodeEditor( observationGrid.SelectedCells[0].RowIndex, IsReviewed );
        // The index is kept so the same grid position can be reselected after the rows are
        // rebuilt.
        int rowIndex = observationGrid.SelectedCells[0].RowIndex;
        ReloadObservationRows();

        // Sorting changes the stored observations, so the grid is reloaded again to show the
        // sorted order.
        xmlUtilities.SortObservations( currentSurveyPath ); 
        ReloadObservationRows( );

        // Re-selecting the row here raises selection change again; the guard makes that nested
        // call return at once.
        observationGrid.Rows[rowIndex].Selected = true;
        }
        finally
        {
          // The guard is cleared even if a step throws; otherwise every later selection change
          // would be ignored.
          inGridSelectionChanged = false;
        }
      }
    }
  }
}
