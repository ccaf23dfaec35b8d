using System;
using System.Windows.Forms;

namespace Ralbevan
{
    public partial class MainForm
    {
        public void SetDisplayLanguageText(int index)
        {
            Translator.Trace(ReadString(162136));
            try
            {
                string languageKey = ReadString(137) + index.ToString();

                fileMenuItem.Text = Localize(languageKey, 162464, 48702);
                editMenuItem.Text = Localize(languageKey, 162513, 110107);
                openMenuItem.Text = Localize(languageKey, 162588, 107737);
                helpMenuItem2.Text = Localize(languageKey, 162655, 110288);
                toolsMenuItem.Text = Localize(languageKey, 162716, 18411);
                helpMenuItem.Text = Localize(languageKey, 162773, 162822);
                closeMenuItem.Text = Localize(languageKey, 162833, 161840);
                exitMenuItem.Text = Localize(languageKey, 162902, 161863);
                recentMenuItem.Text = Localize(languageKey, 162955, 56256);
                fullscreenMenuItem.Text = recentMenuItem.Text;
                aboutMenuItem.Text = Localize(languageKey, 163004, 56467);
                optionsMenuItem.Text = Localize(languageKey, 163069, 163128);

                toolTip.SetToolTip(pauseButton, Localize(languageKey, 163163, 57083));
                toolTip.SetToolTip(rateUpButton, Localize(languageKey, 163218, 55467));
                toolTip.SetToolTip(saveButton, Localize(languageKey, 163275, 57216));
                toolTip.SetToolTip(closeButton2, Localize(languageKey, 163330, 20069));
                toolTip.SetToolTip(exportButton2, Localize(languageKey, 163387, 57349));
                toolTip.SetToolTip(previewButton, Localize(languageKey, 163442, 57419));
                toolTip.SetToolTip(calibrateButton, Localize(languageKey, 163497, 57487));
                toolTip.SetToolTip(browseButton, Localize(languageKey, 163550, 57559));
                toolTip.SetToolTip(muteButton, Localize(languageKey, 163609, 110947));

                nextButton.Text = Localize(languageKey, 163664, 103973);
                toolTip.SetToolTip(nextButton, Localize(languageKey, 163725, 111128));
                playlistButton.Text = Localize(languageKey, 163794, 64235);
                toolTip.SetToolTip(playlistButton, Localize(languageKey, 163855, 111315));
                openButton.Text = Localize(languageKey, 163924, 107350);
                toolTip.SetToolTip(openButton, Localize(languageKey, 163979, 111502));
                addButton.Text = Localize(languageKey, 164042, 22591);
                toolTip.SetToolTip(addButton, Localize(languageKey, 164089, 111647));
                toolTip.SetToolTip(positionTrackBar, Localize(languageKey, 164144, 111769));
                toolTip.SetToolTip(gainTrackBar, Localize(languageKey, 164207, 111867));
                infoGroup.Text = Localize(languageKey, 164266, 107445);
                this.Text = Localize(languageKey, 164321, 164352);
                addButton2.Text = Localize(languageKey, 164375, 108482);
                toolTip.SetToolTip(addButton2, Localize(languageKey, 164432, 112159));
                moveUpButton.Text = Localize(languageKey, 164497, 108548);
                toolTip.SetToolTip(moveUpButton, Localize(languageKey, 164572, 112372));
                fullscreenButton.Text = Localize(languageKey, 164655, 108626);
                toolTip.SetToolTip(fullscreenButton, Localize(languageKey, 164724, 112589));
                insertButton.Text = Localize(languageKey, 164801, 108702);
                toolTip.SetToolTip(insertButton, Localize(languageKey, 164874, 112824));
                loopButton.Text = Localize(languageKey, 164955, 108774);
                toolTip.SetToolTip(loopButton, Localize(languageKey, 165020, 113033));
                previousButton.Text = Localize(languageKey, 165093, 113135);
                toolTip.SetToolTip(previousButton, Localize(languageKey, 165154, 113229));
                nextButton2.Text = Localize(languageKey, 165223, 108238);
                toolTip.SetToolTip(nextButton2, Localize(languageKey, 165290, 113432));
                rewindButton.Text = Localize(languageKey, 165365, 108292);
                toolTip.SetToolTip(rewindButton, Localize(languageKey, 165424, 113623));
                backButton.Text = Localize(languageKey, 165491, 108374);
                toolTip.SetToolTip(backButton, Localize(languageKey, 165542, 113798));
                exportButton.Text = Localize(languageKey, 165601, 108332);
                toolTip.SetToolTip(exportButton, Localize(languageKey, 165664, 113989));
                ejectButton.Text = Localize(languageKey, 165735, 114109);
                toolTip.SetToolTip(ejectButton, Localize(languageKey, 165802, 114225));
                closeButton.Text = Localize(languageKey, 165877, 109136);
                toolTip.SetToolTip(closeButton, Localize(languageKey, 165944, 114444));
                toolTip.SetToolTip(coverPictureBox, Localize(languageKey, 166019, 114590));
                toolTip.SetToolTip(playlistGrid, Localize(languageKey, 166086, 114784));

                artistLabel.Text = Localize(languageKey, 166147, 114984);
                elapsedLabel2.Text = Localize(languageKey, 166220, 20069);
                remainingLabel.Text = Localize(languageKey, 166283, 57487);
                statusLabel2.Text = Localize(languageKey, 166342, 109084);
                moreSplitButton.Text = Localize(languageKey, 166413, 115295);
                moreSplitButton.ToolTipText = Localize(languageKey, 166464, 115395);

                trackTitle = Localize(languageKey, 66007, 66062);
                trackArtist = Localize(languageKey, 166529, 115878);
                caption = Localize(languageKey, 166576, 57769);
                deviceName = Localize(languageKey, 166611, 116015);
                trackYear = Localize(languageKey, 166660, 105856);
                trackComment = Localize(languageKey, 166721, 105956);
                lastError = Localize(languageKey, 166770, 66153);
                trackLyrics = Localize(languageKey, 166831, 116312);
                trackPath = Localize(languageKey, 166886, 116478);
                trackDuration = Localize(languageKey, 166947, 31508);
                trackCodec = Localize(languageKey, 167006, 56551);
                trackBitrate = Localize(languageKey, 167067, 116666);

                Translator.Trace(ReadString(167148));
                trackTag = this.Text;
            }
            catch (Exception ex)
            {
                string message = ex.ToString() + ReadString(416) + ex.Source;
                MessageBox.Show(message);
                AppSettings.AppendToExceptionFile(ex);
            }
        }

        private static string ReadString(int id)
        {
            return ResourceStrings.StringTable.ReadPackedString(id);
        }

        private string Localize(string languageKey, int nameId, int defaultId)
        {
            return Translator.GetText(languageKey, ReadString(nameId), ReadString(defaultId));
        }
    }
}
