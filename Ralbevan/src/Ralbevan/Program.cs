/*
 * Handles the main form's playback and segment editing: it draws selection graphics on the cover
 * picture box, moves a start marker (seekPosition) and an end marker (playbackRate) along the
 * media, and edits the segment rows in playlistGrid. Both markers are stored as times and shown on
 * positionTrackBar as a fraction of fadeOutDuration. The flags isPlaying and isPaused record
 * whether the start and end markers are set, and SetControlStates gets 0, 1 or 2 to match. Segment
 * rows hold their start time in cell 3 and end time in cell 4. The grid's last row is never
 * treated as a segment.
 */
using System;
using System.Windows.Forms;

namespace Ralbevan
{
	public partial class MainForm:System.Windows.Forms.Form
	{
		// The plotting graphics
		private void DrawSelectionBox(double X1, double X2, System.Drawing.Color MyColor)
		{
			// The box spans the full height of the picture box from X1 to X2, and the coordinates
			// are cut to whole pixels. It is drawn straight onto the control rather than in a
			// paint handler, so the next repaint can clear it.
			int Ylocation=0;
			int Height=this.coverPictureBox.Size.Height;

			System.Drawing.Graphics rect= this.coverPictureBox.CreateGraphics();

			System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
			System.Drawing.Brush shadowBrush=new System.Drawing.SolidBrush(MyColor);
			System.Drawing.Pen krysPen=new System.Drawing.Pen(MyColor);	
			
			gp.StartFigure();
			gp.AddLine((int)X1,Ylocation,(int)X2,Ylocation);	
			gp.AddLine((int)X2,Ylocation,(int)X2,Height);		
			gp.AddLine((int)X2,Height,(int)X1,Height);
			gp.AddLine((int)X1,Height,(int)X1,Ylocation);	
			gp.CloseFigure();

			rect.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.AntiAlias;	
			rect.FillPath(shadowBrush, gp);
			rect.DrawPath(krysPen,gp);
	
			krysPen.Dispose();
			gp.Dispose();
			shadowBrush.Dispose();
		}


		private void HandlePanelPaint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			DrawSelectionMarkers();
		}

		private void DrawVerticalLine(double X, System.Drawing.Color MyColor)
		{
			int Height=this.coverPictureBox.Size.Height;

			System.Drawing.Graphics PicGraph= this.coverPictureBox.CreateGraphics();
			System.Drawing.Pen Pen=new System.Drawing.Pen(MyColor);	
			
			PicGraph.DrawLine(Pen,(int)X,0,(int)X,Height);
		
		}

		/// <summary>
		/// The line sits 5 pixels in from the right edge so it stays visible inside the control.
		/// </summary>
		private void DrawRightEdgeLine(System.Drawing.Color MyColor)
		{
			
			int Height;			int Width;
			Height=this.coverPictureBox.Size.Height;
			Width=this.coverPictureBox.Size.Width-5;
			
			System.Drawing.Graphics PicGraph= this.coverPictureBox.CreateGraphics();
			System.Drawing.Pen Pen=new System.Drawing.Pen(MyColor);	
			
			PicGraph.DrawLine(Pen,(int)Width,0,(int)Width,Height);
		}

		private void ShowStartPosition()
		{
			grabber.Pause();
			// Maps the start time onto the track bar's range; for example, a start of 30 s in a
			// 120 s duration with Maximum 1000 gives 250.
			positionTrackBar.Value =(int)(seekPosition / fadeOutDuration * positionTrackBar.Maximum);
			UpdateProgress();
		}
		private void ShowEndPosition()
		{	
			grabber.Pause();
			// Uses the end-marker time the same way, so the bar jumps to the end of the selection.
			positionTrackBar.Value =(int)(playbackRate / fadeOutDuration * positionTrackBar.Maximum);
			UpdateProgress();
		}
		private void ResetToStart(object sender, System.EventArgs e)
		{
			statusLabel.Text =FormatTime(0);
			// Clearing the start to zero while setting isPlaying makes the whole media up to the
			// end marker the candidate selection.
			seekPosition=0.0;
			isPlaying=true;
			UpdateRemainingTimeDisplay();
			SetControlStates(1);
			DrawSelectionMarkers();
			ShowStartPosition();
		}
		private void ApplyPlaybackPosition()
		{
			statusLabel.Text =FormatTime(currentPosition) + "\n";
			// Takes the current media time as the new start marker; isPlaying records that a start
			// is set.
			seekPosition=currentPosition;
			isPlaying=true;
			if(isPaused)
			{
				// A start placed after the existing end makes the pair invalid, so the end is
				// dropped (isPaused cleared, its label blanked) and only the start remains,
				// leaving control state unchanged.
				if(seekPosition > playbackRate)
				{
					isPaused=false;
					timeLabel.Text="";
					UpdateRemainingTimeDisplay();
				}
				else
				{
					UpdateRemainingTimeDisplay();
					SetControlStates(2);
				}
			}
			else
			{
				UpdateRemainingTimeDisplay();
				SetControlStates(1);
			}
			DrawSelectionMarkers();
		}
		private void HandleApplyPositionClick(object sender, System.EventArgs e)
		{
			ApplyPlaybackPosition();
		}
		private void OnMarkerTimerTick(object sender, System.EventArgs e)
		{
		// Acts only when both markers are set. Times are rounded to 3 decimals, so positions
		// within a millisecond compare equal; for example, 12.3449 and 12.3454 both become 12.345.
		// Any position not after the start or strictly inside the range pulls the view back to the
		// start, and one at or before the start, or after the end, jumps it to the end.
		if(isPlaying && isPaused)
		{
			if(Math.Round(grabber.currentPosition,3) < Math.Round(seekPosition,3)
				)
			{
				ShowStartPosition();
			}
			else if(Math.Round(grabber.currentPosition,3) == Math.Round(seekPosition,3))
			{
				ShowEndPosition();
			}
			else if(
				Math.Round(grabber.currentPosition,3) > Math.Round(seekPosition,3)
				)
			{
				if(
					Math.Round(grabber.currentPosition,3) < Math.Round(playbackRate,3)
				   )		
				{
							ShowStartPosition();
				}

				else if(
					   Math.Round(grabber.currentPosition,3) == Math.Round(playbackRate,3)
					   )
				{
					ShowStartPosition();
					return;
				}

				else if(
					   Math.Round(grabber.currentPosition,3) > Math.Round(playbackRate,3)
					  )
				{
					ShowEndPosition();

				}
			}



		}
			
		}
		private void HandleEndMarkerClick(object sender, System.EventArgs e)
		{
			// Sets the end marker to the full duration, so the selection runs to the end of the
			// media.
			timeLabel.Text =FormatTime(fadeOutDuration) + "\n";playbackRate=fadeOutDuration;
			isPaused=true;
			UpdateRemainingTimeDisplay();
			SetControlStates(2);
			ShowEndPosition();
			DrawSelectionMarkers();
		}
		private void SetEndMarkerToCurrent()
		{	
			// Takes the current media time as the end marker; isPaused records that an end is set.
			timeLabel.Text =FormatTime(currentPosition);playbackRate=currentPosition;
			isPaused=true;
			UpdateRemainingTimeDisplay();
			SetControlStates(2);
			DrawSelectionMarkers();
		}
		private void HandleSetEndClick(object sender, System.EventArgs e)
		{
			SetEndMarkerToCurrent();
		}
		private void HandleStopClick(object sender, System.EventArgs e)
		{
			StopPlayback();
		}
		private void StopPlayback()
		{
			// Clears both markers and returns the controls to state 0.
			isPlaying=false;
			isPaused=false;
			moveUpButton.Enabled=false;
			ResetAnalysisState();
			UpdateRemainingTimeDisplay();
			SetControlStates(0);
			DrawSelectionMarkers();
		}
		private bool ValidateSegments()
		{
			int I;
			double Xval1,Xval2;
			bool Return_AllowToAdd=true;
	
			double ValidateX,ValidateY;
			string EPlayVariable;
			
			try
			{

				// A grid with only its last row holds no segments, so any selection is allowed.
				if(this.playlistGrid.Rows.Count==1)
				{
					return true;
				}

				// The markers are copied first so every row is compared with the selection as it
				// was on entry, even after the code below widens seekPosition or playbackRate.
				ValidateX=seekPosition;
				ValidateY=playbackRate;

				for(I=(int)(this.playlistGrid.Rows.Count-2);I>=0;I--)
				{
					Xval1=Convert.ToDouble(String.Format("{0:00.000}",this.playlistGrid.Rows[I].Cells[3].Value.ToString()));
					Xval2=Convert.ToDouble(String.Format("{0:00.000}",this.playlistGrid.Rows[I].Cells[4].Value.ToString()));

					// The selection lies wholly inside this segment (row 10–40, selection 15–30),
					// so it adds nothing and is rejected.
					if(ValidateX >= Xval1 && Xval1 <= ValidateY
					   &&
					   Xval2>= ValidateX && Xval2 >= ValidateY
					   )
					{
															
						Return_AllowToAdd=false;
						return Return_AllowToAdd;
					}


					// The segment lies wholly inside the selection and is dropped, since the
					// selection covers it.
					if(
						Xval1 >=ValidateX && Xval2 <= ValidateY
						)
					{
						RemoveItemFromStreamList(I);
					}
					else if(ValidateX >= Xval1 && ValidateX <=Xval2 &&
						ValidateY > Xval2)
					{

						seekPosition=Convert.ToDouble(String.Format("{0:00.000}",this.playlistGrid.Rows[I].Cells[3].Value.ToString()));
						UpdateRemainingTimeDisplay();
						RemoveItemFromStreamList(I);
					}

					else if (ValidateX <Xval1 && ValidateY >=Xval1 && ValidateY <=Xval2)
					{
						playbackRate=Convert.ToDouble(String.Format("{0:00.000}",this.playlistGrid.Rows[I].Cells[4].Value.ToString()));
						UpdateRemainingTimeDisplay();
						RemoveItemFromStreamList(I);
					}					
				}//for loop

				} catch(Exception Eware)
				{
					// On any failure the error is shown and logged, and the method returns
					// whatever it had decided so far.
					EPlayVariable=Eware.ToString() + "\n" + Eware.Source.ToString();
					DialogResult ResultEplay1 = MessageBox.Show(EPlayVariable,"System Error");					
					AppSettings.AppendToExceptionFile("System Error",Eware);
				
				}

			return Return_AllowToAdd;
		}
		private bool IsPositionInSegments()
		{
			int I;
			double Xval1,Xval2,ValidateX,ValidateY;
			
			bool Return_AllowToAdd=false;

			ValidateX=seekPosition;
			ValidateY=playbackRate;

			try
			{

				// Checks every row but the last with the same overlap tests as ValidateSegments,
				// except the selection-inside-segment case, and stops at the first match.
				for(I=0;I<=this.playlistGrid.Rows.Count-1-1;I++)
				{
					Xval1=Convert.ToDouble(this.playlistGrid.Rows[I].Cells[3].Value.ToString());

						Xval2=Convert.ToDouble(this.playlistGrid.Rows[I].Cells[4].Value.ToString());

					
					if(Xval1 >= ValidateX && Xval2 <= ValidateY)
					{
					
						Return_AllowToAdd=true;
						return Return_AllowToAdd;
					}
					
					if(
						ValidateX >= Xval1 && ValidateX <= Xval2 && ValidateY > Xval2)
					{	
						Return_AllowToAdd=true;
						return Return_AllowToAdd;
					}
					else if (
						ValidateX <Xval1 && ValidateY >=Xval1 && ValidateY <=Xval2
						)
					{
						Return_AllowToAdd=true;
						return Return_AllowToAdd;
					}
				}//for loop

			} catch(Exception Eware)
			{
				MessageBox.Show(Eware.ToString());
				string Msg=Eware.ToString() +"\n" + Eware.Source.ToString();
				MessageBox.Show(Msg);
				AppSettings.AppendToExceptionFile(Eware);
			}

			return Return_AllowToAdd;
		}
		private void ResetAll(object sender, System.EventArgs e)
		{
			// Applies the current position as both start and end before StopPlayback clears the
			// markers and redraws.
			CheckExistance();
			ApplyPlaybackPosition();
			SetEndMarkerToCurrent();
			StopPlayback();
			this.Invalidate();
			this.Refresh();
			DrawSelectionMarkers();
		}
		private void ResetPlayerState()
		{
			// Runs the same steps as StopPlayback.
			isPlaying=false;
			isPaused=false;
			moveUpButton.Enabled=false;
			ResetAnalysisState();
			UpdateRemainingTimeDisplay();
			SetControlStates(0);
			DrawSelectionMarkers();
		}
		private void HandleSegmentConfirmClick(object sender, System.EventArgs e)
		{
			// A start of exactly zero is nudged to 0.033 s before the overlap check.
			if(seekPosition==0)
			{	
				seekPosition=0.033;	
			}

			if(IsPositionInSegments())
			{
				CheckExistance();
			}
			else
			{	
				RemoveSelectedSegment();
				CheckExistance();
			}
			
			isLooping=false;
		}

		private void PlaySelectedSegment(object sender, System.EventArgs e)
		{
			// The last grid row is not a segment, so selecting it does nothing.
			if (selectedIndex == this.playlistGrid.Rows.Count-1 )
			{return;}

			try
			{
				// The start must be applied before the end, because ApplyPlaybackPosition checks
				// the start against the end marker that is already set. The end is then set, and
				// the track bar shows it.
				currentPosition=Convert.ToDouble(this.playlistGrid.Rows[selectedIndex].Cells[3].Value.ToString());
				ApplyPlaybackPosition();
				currentPosition=Convert.ToDouble(this.playlistGrid.Rows[selectedIndex].Cells[4].Value.ToString());	
				SetEndMarkerToCurrent();

				positionTrackBar.Value =(int)(currentPosition / fadeOutDuration  * positionTrackBar.Maximum);
				UpdateProgress();

			}
			catch{}

			// These run even if reading the row failed, because the empty catch swallows the
			// error.
			isLooping=true;
			SetControlStates(2);
		}

		private void RemoveSelectedSegment()
		{
			try
			{
				if(selectedIndex==this.playlistGrid.Rows.Count-1)
				{
					return;
				}
				// After the removal the same index points at the next row, which is then selected.
				// If the chosen row was the last segment, that is the grid's last row.
				this.playlistGrid.Rows.RemoveAt(selectedIndex);
				this.playlistGrid.Rows[selectedIndex].Selected=true;
			}
			catch(Exception Error1)
			{
				string Msg=Error1.ToString() +"\n" + Error1.Source.ToString();
				MessageBox.Show(Msg);
				AppSettings.AppendToExceptionFile(Error1);
			}

			// With only the grid's last row left there is no segment, so the buttons that need one
			// are turned off.
			if(this.playlistGrid.Rows.Count==1)
			{
				insertButton.Enabled=false;
				fullscreenButton.Enabled=false;
				loopButton.Enabled=false;
				fullscreenButton.Enabled=false;
			}
			DrawSelectionMarkers();
			UpdateTotalDuration();
		}

		private void HandleRemoveSegmentClick(object sender, System.EventArgs e)
		{
			RemoveSelectedSegment();
			if(this.playlistGrid.DisplayedRowCount(true)==1)
			{
				closeButton.Enabled=false;
			}
		}
	
		private void HandleClearSegmentsClick(object sender, System.EventArgs e)
		{
			ClearAllSegments();
			closeButton.Enabled=false;
		}

		#region Clear items

		private void ClearAllSegments()
		{
			// Removes the first row until only the last row is left. If a removal throws, the loop
			// breaks instead of spinning.
			while(this.playlistGrid.RowCount>1)
			{
				try
				{
					playlistGrid.Rows.RemoveAt(0);
				}
				catch
				{break;}
			}

			isLooping=false;
			insertButton.Enabled=false;
			fullscreenButton.Enabled=false;
			artistLabel.Visible=false;
			albumLabel.Visible=false;
			ResetPlayerState();
		
		}
		#endregion

		private void HandleLoadClick(object sender, System.EventArgs e)
		{
			LoadVideo();
		}
		private void LoadVideo()
		{
			try
			{
				// Cross-thread checks are off only while the grabber opens and the state is
				// applied, and are turned back on at the end of the try.
				Control.CheckForIllegalCrossThreadCalls=false;
				grabber.Open();
				ApplySpeedSelection();
				openButton.Enabled=true;
				addButton.Enabled=true;
				rateUpButton.Enabled=true;
				displayMode=DisplayMode.Crop;
				refreshTimer.Start();
				ApplyState(displayMode);
				Control.CheckForIllegalCrossThreadCalls=true;
			}
			catch(Exception Error1)
			{
				MessageBox.Show(Error1.Message);
				AppSettings.AppendToExceptionFile(Error1);
			}
		}
		private void HandlePlaybackTimerTick(object sender, System.EventArgs e)
		{
			UpdatePlaybackTick();
		}
		private void UpdatePlaybackTick()
		{
			// Crop mode is set by LoadVideo, so the first tick after loading pauses the grabber
			// and switches to Original mode.
			if(displayMode==DisplayMode.Crop)
			{
				grabber.Pause();
				displayMode=DisplayMode.Original;
				StopTimerIfIdle();
			}
			ApplyState(displayMode);
			elapsedLabel.Text =FormatTime(currentPosition);
		}
		private void HandleSeekToStartClick(object sender, System.EventArgs e)
		{
			SeekToStart();
		}
		private void SeekToStart()
		{
			currentPosition=0;
			grabber.currentPosition=currentPosition;
			positionTrackBar.Value =(int)(positionTrackBar.Maximum * (currentPosition / fadeOutDuration));
			elapsedLabel.Text =FormatTime(currentPosition);
		}
		private void HandlePreviousFrameClick(object sender, System.EventArgs e)
		{
			VideoPreviousFrame();
		}
		public void VideoPreviousFrame()
		{
			// A step back after a forward step moves back two frames instead of one. Each step is
			// 1/frameRate, so at 25 fps from 1.00 s the result is 0.92 s. A step is skipped if it
			// would go below zero.
			if(metadataState==FrameDirection.Paused)
			{
				if(currentPosition - 1.0 / grabber.frameRate >= 0)
				{
					currentPosition-=1.0 / grabber.frameRate;
				}
			}
			if(currentPosition - 1.0 / grabber.frameRate >= 0)
			{
				currentPosition-=1.0 / grabber.frameRate;
			}
			grabber.currentPosition=currentPosition;
			positionTrackBar.Value =(int)(positionTrackBar.Maximum * (currentPosition / fadeOutDuration));
			elapsedLabel.Text =FormatTime(currentPosition);
			metadataState=FrameDirection.Playing;
		}
		private void HandleNextFrameClick(object sender, System.EventArgs e)
		{
			VideoNextFrame();
		}
		public void VideoNextFrame()
		{
			// Mirrors VideoPreviousFrame: after a backward step the grabber advances two frames.
			// The track bar and label then read the grabber's own position and duration.
			if(metadataState==FrameDirection.Playing)
			{
				grabber.StepFrame();
			}
			grabber.StepFrame();
			positionTrackBar.Value =(int)(positionTrackBar.Maximum * (grabber.currentPosition / grabber.fadeOutDuration));
			elapsedLabel.Text =FormatTime(grabber.currentPosition);		
			metadataState=FrameDirection.Paused;
		}

		private void HandleSeekToEndClick(object sender, System.EventArgs e)
		{
			SeekNearEnd();
		}
		private void SeekNearEnd()
		{
			// Seeks a quarter second short of the duration, while the label and track bar show the
			// very end.
			currentPosition=fadeOutDuration-0.25;
			grabber.currentPosition=currentPosition;
			elapsedLabel.Text =FormatTime(fadeOutDuration);
			positionTrackBar.Value=positionTrackBar.Maximum;

		}
		private void HandleHighlightToggleClick(object sender, System.EventArgs e)
		{
			ToggleHighlight();
		}
		private void ClearHighlight()
		{

			isDirty=false;
			// Restores browseButton's normal look by copying exportButton2's background color.
			browseButton.BackColor=exportButton2.BackColor;

		
		}
			private void ToggleHighlight()
			{
				// Flips isDirty and shows the set state as a light green browseButton.
				if(isDirty==true)
				{
					isDirty=false;
					browseButton.BackColor=exportButton2.BackColor;
				}
				else if(isDirty==false)
				{
				isDirty=true;
				browseButton.BackColor=System.Drawing.Color.LightGreen;
				}
			}
	}
}
