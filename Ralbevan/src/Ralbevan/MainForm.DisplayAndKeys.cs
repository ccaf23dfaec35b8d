/*
 * Gathers the main form's display helpers and key handlers. It probes the registry for an
 * installed Word version, offers hidden Ctrl+Shift+Alt toggles, and offers a Ctrl+Shift+Q export
 * that works only while a diagnostics file exists. It also clips group boxes to rounded corners
 * and turns trackbar clicks into seek positions. SetVideoAspect resizes the video panel to a 0.8
 * height-to-width ratio; when a grabber and current file exist, it saves the playlist rows,
 * playback position and button states, closes and reopens the source, then restores them.
 */
namespace Ralbevan
{
    using System;
    using System.IO;
    using System.Data.SqlTypes;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections;
    using System.Collections.Generic;

    public partial class MainForm : Form
    {
        /// <summary>
        /// Fit to Crop have explicit values 0 to 3, so Running, Closed and Ready take 4, 5 and 6 by
        /// position.
        /// </summary>
        private enum DisplayMode
        {
            Fit = 0,
            Stretch = 1,
            Original = 2,
            Crop = 3,
            Running,
            Closed,
            Ready
        }

        private enum FrameDirection
        {
            Stopped = 0,
            Playing = 1,
            Paused = 2
        }
        /// <summary>
        /// Start and End are plain doubles with no range check; as a struct, each assignment copies
        /// both fields.
        /// </summary>
        public struct CutType
        {
            public double Start;
            public double End;
        }

        /// <summary>
        /// Returns true only when the Word.Application ProgID resolves and the highest numeric
        /// subkey under HKCU Software\Microsoft\Office is at least 8. Any exception is shown in a
        /// message box, written through caldeRex.AppendToExceptionFile, and yields false.
        /// </summary>
        private Boolean IsWordVersionSupported()
        {
            Boolean WA = false;

            try
            {
                Type officeType = Type.GetTypeFromProgID("Word.Application");

                if (officeType == null)
                {
                    return false;
                }
                else
                {
                    OperatingSystem operatingSystem = Environment.OSVersion;
                    string OSver = operatingSystem.Version.ToString();

                    string[] OSversionNumber = OSver.Split('.');

                    OSver = OSversionNumber[0] + '.' + OSversionNumber[1];

                    double version = Convert.ToDouble(OSver, System.Globalization.CultureInfo.InvariantCulture);

                    Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser;
                    rk = rk.OpenSubKey("Software\\Microsoft\\Office");

                    if (rk != null)
                    {
                        String[] versions = rk.GetSubKeyNames();

                        List<double> cl = new List<double>();
                        foreach (String v in versions)
                        {
                            if (caldeRex.IsNumeric(v))
                            {
                                double cV = Convert.ToDouble(v, System.Globalization.CultureInfo.InvariantCulture);
                                cl.Add(cV);
                            }
                        }
                        if (cl.Count > 0)
                        {
                            // Sorting ascending then reversing puts the highest version first; for
                            // subkeys 11, 12 and 14, cl[0] is 14, which passes the 8 threshold.
                            cl.Sort();
                            cl.Reverse();

                            if (Convert.ToSingle(cl[0], System.Globalization.CultureInfo.InvariantCulture) >= 8)
                            {
                                WA = true;
                            }
                            else
                            {
                                WA = false;
                            }
                            // WordVersion is assigned only when at least one numeric subkey
                            // exists; otherwise it keeps its earlier value.
                            caldeRex.WordVersion = Convert.ToSingle(cl[0], System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            WA = false;
                        }
                    }
                    else
                    {
                        WA = false;
                    }
                    return WA;
                }
            }
            catch (Exception ex)
            {
                string s = ex.ToString() + " " + ex.Source;
                DialogResult dr = MessageBox.Show(s);
                caldeRex.AppendToExceptionFile(ex);
                return false;
            }
        }

        /// <summary>
        /// Ctrl+Shift+Alt+W flips ShowMSWord and Ctrl+Shift+Alt+F flips UseFFdShow, each reporting
        /// the new value in a message box. Modifiers are compared for equality, so a missing or
        /// extra modifier key does not match.
        /// </summary>
        private void HandleToggleKeys(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.W)
                {
                    if (e.Modifiers == (Keys.Shift | Keys.Control | Keys.Alt))
                    {
                        caldeRex.ShowMSWord = !caldeRex.ShowMSWord;
                        DialogResult dr = MessageBox.Show("ShowMSWord: " + caldeRex.ShowMSWord.ToString());
                        e.Handled = true;
                    }
                }
                if (e.KeyCode == Keys.F)
                {
                    if (e.Modifiers == (Keys.Shift | Keys.Control | Keys.Alt))
                    {
                        caldeRex.UseFFdShow = !caldeRex.UseFFdShow;
                        DialogResult dr = MessageBox.Show("UseFFdShow: " + caldeRex.UseFFdShow.ToString());
                        e.Handled = true;
                    }
                }
                // The Ctrl+Shift+Q export is enabled only while a file named after the product
                // plus Diagnostics.flx exists in the Personal folder.
                if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + Application.ProductName + @"Diagnostics.flx"))
                {
                    if (e.KeyCode == Keys.Q)
                    {
                        if (e.Modifiers == (Keys.Shift | Keys.Control))
                        {
                            Support.DataExporter fd = new Support.DataExporter();
                            fd.Export(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + Application.ProductName, "Structure", caldeRex.CurrentLanguage.ToString(),"1.0");
                            e.Handled = true;
                            // After the export, the display text is reapplied for the current
                            // language.
                            SetDisplayLanguageText(caldeRex.CurrentLanguage);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Clips the group box to a rounded rectangle: four quarter arcs joined by straight edges
        /// become its Region, which limits both drawing and mouse hits. An odd d is raised to the
        /// next even number so radius is exact; d = 15 gives diameter 16 and radius 8.
        /// </summary>
        private void ApplyRoundedCorners(ref GroupBox gbx, int d)
        {
            int diameter = d;
            SqlInt32 sqlInt1 = (SqlInt32)diameter;

            // SqlInt32.Mod by 2 is the parity test; a nonzero remainder means d is odd.
            if (!(SqlInt32.Mod(sqlInt1, (SqlInt32)2) == (SqlInt32)0))
            {
                diameter = d + 1;
            }
            int radius = diameter / 2;

            System.Drawing.Rectangle rectangle1 = new System.Drawing.Rectangle(0, 0, diameter, diameter);
            System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();

            // The outline runs clockwise: top-left arc from 180 degrees, top edge, top-right arc
            // from 270, right edge, bottom-right arc from 0, bottom edge, bottom-left arc from 90,
            // left edge. Each line joins the end of one arc to the start of the next.
            graphicsPath.AddArc(rectangle1, 180, 90);
            graphicsPath.AddLine(new Point(radius, 0), new Point(gbx.Width - radius, 0));

            rectangle1 = new System.Drawing.Rectangle(gbx.Width - diameter, 0, diameter, diameter);
            graphicsPath.AddArc(rectangle1, 270, 90);
            graphicsPath.AddLine(new Point(gbx.Width, radius), new Point(gbx.Width, gbx.Height - radius));

            rectangle1 = new System.Drawing.Rectangle(gbx.Width - diameter, gbx.Height - diameter, diameter, diameter);
            graphicsPath.AddArc(rectangle1, 0, 90);
            graphicsPath.AddLine(new Point(gbx.Width - radius, gbx.Height), new Point(radius, gbx.Height));

            rectangle1 = new System.Drawing.Rectangle(0, gbx.Height - diameter, diameter, diameter);
            graphicsPath.AddArc(rectangle1, 90, 90);
            graphicsPath.AddLine(new Point(0, gbx.Height - radius), new Point(0, radius));

            Region rgn = new Region(graphicsPath);
            gbx.Region = rgn;

            gbx.SetBounds(gbx.Location.X, gbx.Location.Y, gbx.Width, gbx.Height);

            gbx.Invalidate();
            // The path is disposed only after the region has been built from it and assigned.
            graphicsPath.Dispose();
        }
        /// <summary>
        /// Shows or hides these playback and playlist controls together; positionTrackBar,
        /// videoPanel and displayGroup are not in the list and keep their visibility.
        /// </summary>
        private void SetControlsVisible(Boolean v)
        {
            moveUpButton.Visible = v;
            fullscreenButton.Visible = v;
            insertButton.Visible = v;
            loopButton.Visible = v;
            playlistGrid.Visible = v;
            artistLabel.Visible = v;
            albumLabel.Visible = v;
            addButton2.Visible = v;
            previousButton.Visible = v;
            nextButton2.Visible = v;
            rewindButton.Visible = v;
            backButton.Visible = v;
            exportButton.Visible = v;
            statusLabel.Visible = v;
            timeLabel.Visible = v;
            durationLabel.Visible = v;
            ejectButton.Visible = v;
            closeButton.Visible = v;
            nextButton.Visible = v;
            playlistButton.Visible = v;
            openButton.Visible = v;
            addButton.Visible = v;
        }

        /// <summary>
        /// The dialog result is not inspected.
        /// </summary>
        private void OnCreateStructureClick(object sender, EventArgs e)
        {
            CreateStructure cs = new CreateStructure();
            DialogResult dr = cs.ShowDialog();
        }

        /// <summary>
        /// Only the right button calls OpenVideoFile; other buttons do nothing.
        /// </summary>
        private void OnRightClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                OpenVideoFile();
            }
        }
        /// <summary>
        /// A left click in the top 30 pixels jumps straight to the clicked point. A 13-pixel margin
        /// at each end counts as the track's ends, and the span between them maps linearly onto 0
        /// to Maximum. After the value changes, UpdateProgress runs.
        /// </summary>
        private void OnTrackBarMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (e.Y < 30)
                {
                    if (e.X < 13)
                    {
                        positionTrackBar.Value = 0;
                    }
                    else if (e.X >= positionTrackBar.Width - 13)
                    {
                        positionTrackBar.Value = positionTrackBar.Maximum;
                    }
                    else
                    {
                        float f1 = (float)(e.X - 13);
                        float f2 = (float)(positionTrackBar.Width - 26);
                        // With width 226 and X = 113, f1 is 100 and f2 is 200, so Maximum 1000
                        // gives 500; the int cast truncates toward zero.
                        positionTrackBar.Value = (Int32)(((float)(f1 / f2) * (float)positionTrackBar.Maximum));
                    }
                    UpdateProgress();
                }
            }
        }

        private void OnRomClick(object sender, EventArgs e)
        {
            ExportForm r2 = new ExportForm();
            DialogResult dr = r2.ShowDialog();
        }

        /// <summary>
        /// Starts from the width between videoPanel and moveUpButton, minus 10, and computes h from
        /// it. Width then drops one pixel at a time until h = round(w * 0.8) fits above
        /// displayGroup.
        /// </summary>
        public void SetVideoAspect()
        {
            int h;
            int w = moveUpButton.Left - videoPanel.Left - 10;
            // Because w is decremented after h is computed, the stored width is one below the
            // width that produced h. With a start of 500 and a gap of 380, h becomes 379 at w =
            // 474, and Width ends as 473.
            do
            {
                h = Convert.ToInt32(w * 0.8);
                w--;
            } while (h >= (displayGroup.Top - videoPanel.Top));

            videoPanel.Width = w;
            videoPanel.Height = h;

            if (grabber != null)
            {
                if (!String.IsNullOrEmpty(currentFile))
                {
                    Double MoveInVideoValue = grabber.currentPosition;
                    int selectedindex = -1;
                    if (playlistGrid.CurrentRow != null)
                    {
                        selectedindex = playlistGrid.CurrentRow.Index;
                    }
                    Boolean moveUpButton_enabled = moveUpButton.Enabled;
                    Boolean fullscreenButton_enabled = fullscreenButton.Enabled;
                    Boolean insertButton_enabled = insertButton.Enabled;
                    Boolean loopButton_enabled = loopButton.Enabled;
                    Boolean addButton2_enabled = addButton2.Enabled;

                    // Every cell of every row except the last is copied before the source is
                    // closed and ApplyState runs, so the rows can be added back afterwards.
                    List<ArrayList> items = new List<ArrayList>();

                    int i = 0;
                    while (i < playlistGrid.Rows.Count - 1)
                    {
                        ArrayList cols = new ArrayList();
                        int e = 0;
                        while (e < playlistGrid.Columns.Count)
                        {
                            cols.Add(playlistGrid[e, i].Value);
                            e++;
                        }

                        items.Add(cols);
                        i++;
                    }

                    // The source is reopened at the saved position only if currentFile still
                    // exists on disk; otherwise Mfilename is cleared.
                    CloseCurrentVideo();
                    CloseSource();

                    if (!String.IsNullOrEmpty(currentFile))
                    {
                        if (File.Exists(currentFile))
                        {
                            OpenSource();
                            MoveInVideo(MoveInVideoValue);
                        }
                        else
                        {
                            Mfilename = string.Empty;
                        }
                    }

                    ApplyState(displayMode);

                    foreach (ArrayList cols in items)
                    {
                        ArrayList acols = cols;
                        // ToArray(typeof(string)) needs each saved cell value to be a string or
                        // null; any other type throws InvalidCastException.
                        string[] values = (string[])acols.ToArray(typeof(string));

                        int r = playlistGrid.Rows.Add(values);
                    }
                    playlistGrid.ClearSelection();

                    DrawSelectionMarkers();

                    // Restores the enabled states captured before the source was closed.
                    moveUpButton.Enabled = moveUpButton_enabled;
                    fullscreenButton.Enabled = fullscreenButton_enabled;
                    insertButton.Enabled = insertButton_enabled;
                    loopButton.Enabled = loopButton_enabled;

                    // The saved index is reselected, relying on the rows having been re-added in
                    // their original order.
                    if (selectedindex >= 0)
                    {
                        playlistGrid.Rows[selectedindex].Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Performs the same diagnostics-gated Ctrl+Shift+Q export as HandleToggleKeys, without the
        /// W and F toggles; any exception is discarded.
        /// </summary>
        private void OnExportKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + Application.ProductName + @"Diagnostics.flx"))
                {
                    if (e.KeyCode == Keys.Q)
                    {
                        if (e.Modifiers == (Keys.Shift | Keys.Control))
                        {
                            Support.DataExporter fd = new Support.DataExporter();
                            fd.Export(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + Application.ProductName, "Structure", caldeRex.CurrentLanguage.ToString(),"1.0");
                            e.Handled = true;
                            SetDisplayLanguageText(caldeRex.CurrentLanguage);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Each repaint redraws the selection markers, so they reappear after the form is
        /// invalidated.
        /// </summary>
        private void OnFormPaint(object sender, PaintEventArgs e)
        {
            DrawSelectionMarkers();
        }
    }
}
