#pragma warning disable 1591

namespace Ralbevan
{
    public partial class DefectCodesXMLEdit : System.Windows.Forms.Form
    {
        private void InitializeLocalizedText()
        {
            Translator.Trace(Support.EmbeddedStrings.ReadPackedString(6268));
            string CurrLang = null;
            codeSetName = string.Empty;
            CurrLang = Support.EmbeddedStrings.ReadPackedString(137) + AppSettings.CurrentLanguage.ToString();
            Text = codeSetName + Support.EmbeddedStrings.ReadPackedString(416) + Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(6594), Support.EmbeddedStrings.ReadPackedString(6627));
            exportButton.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(6652), Support.EmbeddedStrings.ReadPackedString(6255));
            hintToolTip.SetToolTip(exportButton, Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(6705), Support.EmbeddedStrings.ReadPackedString(6772)));
            editButton.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(6841), Support.EmbeddedStrings.ReadPackedString(1843));
            hintToolTip.SetToolTip(editButton, Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(6890), Support.EmbeddedStrings.ReadPackedString(6953)));
            closeButton.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(7004), Support.EmbeddedStrings.ReadPackedString(1311));
            hintToolTip.SetToolTip(closeButton, Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(7057), Support.EmbeddedStrings.ReadPackedString(7124)));
            errorMessage = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(7149), Support.EmbeddedStrings.ReadPackedString(7208));
            errorTitle = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(7247), Support.EmbeddedStrings.ReadPackedString(993));
            deleteButton.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(7282), Support.EmbeddedStrings.ReadPackedString(6113));
            hintToolTip.SetToolTip(deleteButton, Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(7329), Support.EmbeddedStrings.ReadPackedString(7390)));
            saveButton.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(7425), Support.EmbeddedStrings.ReadPackedString(146));
            hintToolTip.SetToolTip(saveButton, Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(7474), Support.EmbeddedStrings.ReadPackedString(7537)));
            codeRadioButton.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(7590), Support.EmbeddedStrings.ReadPackedString(6627));
            radioSix.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(7645), Support.EmbeddedStrings.ReadPackedString(7688));
            radioEight.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(7699), Support.EmbeddedStrings.ReadPackedString(6064));
            radioNine.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(7744), Support.EmbeddedStrings.ReadPackedString(6024));
            radioFour.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(7797), Support.EmbeddedStrings.ReadPackedString(7842));
            radioFive.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(7855), Support.EmbeddedStrings.ReadPackedString(7900));
            radioTwo.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(7913), Support.EmbeddedStrings.ReadPackedString(7964));
            radioSeven.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(7983), Support.EmbeddedStrings.ReadPackedString(1));
            radioThree.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(8032), Support.EmbeddedStrings.ReadPackedString(6424));
            radioThirteen.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(8077), Support.EmbeddedStrings.ReadPackedString(5988));
            radioTwelve.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(8118), Support.EmbeddedStrings.ReadPackedString(5958));
            radioEleven.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(8165), Support.EmbeddedStrings.ReadPackedString(5920));
            radioTen.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(8214), Support.EmbeddedStrings.ReadPackedString(5880));
            codeSetDescription = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(8263), Support.EmbeddedStrings.ReadPackedString(5798));
            locationText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(8308), Support.EmbeddedStrings.ReadPackedString(8359));
            defectCodeText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(8420), Support.EmbeddedStrings.ReadPackedString(6064));
            distanceText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(8469), Support.EmbeddedStrings.ReadPackedString(8359));
            defectNameText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(8524), Support.EmbeddedStrings.ReadPackedString(6024));
            inspectorText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(8579), Support.EmbeddedStrings.ReadPackedString(8359));
            defectGroupText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(8640), Support.EmbeddedStrings.ReadPackedString(16));
            remarksText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(8687), Support.EmbeddedStrings.ReadPackedString(8359));
            sewerTypeText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(8740), Support.EmbeddedStrings.ReadPackedString(366));
            photoPathText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(8787), Support.EmbeddedStrings.ReadPackedString(8359));
            pipeSizeText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(8840), Support.EmbeddedStrings.ReadPackedString(5686));
            videoPathText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(8893), Support.EmbeddedStrings.ReadPackedString(8359));
            pipeMaterialText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(8952), Support.EmbeddedStrings.ReadPackedString(1));
            codeOneText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(9003), Support.EmbeddedStrings.ReadPackedString(8359));
            severityText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(9060), Support.EmbeddedStrings.ReadPackedString(6424));
            codeTwoText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(9107), Support.EmbeddedStrings.ReadPackedString(8359));
            codeFiveText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(9160), Support.EmbeddedStrings.ReadPackedString(5988));
            codeNineText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(9203), Support.EmbeddedStrings.ReadPackedString(8359));
            codeSixText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(9252), Support.EmbeddedStrings.ReadPackedString(5958));
            codeTenText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(9301), Support.EmbeddedStrings.ReadPackedString(8359));
            codeSevenText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(9356), Support.EmbeddedStrings.ReadPackedString(5920));
            codeElevenText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(9407), Support.EmbeddedStrings.ReadPackedString(8359));
            codeEightText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(9464), Support.EmbeddedStrings.ReadPackedString(5880));
            codeTwelveText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(9515), Support.EmbeddedStrings.ReadPackedString(8359));
            codeSetTitle = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(9572), Support.EmbeddedStrings.ReadPackedString(9629));
            codeSetNote = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(9660), Support.EmbeddedStrings.ReadPackedString(9723));
            codeThreeText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(9776), Support.EmbeddedStrings.ReadPackedString(9817));
            codeFourText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(9822), Support.EmbeddedStrings.ReadPackedString(1311));
            codeColumnHeader = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(9871), Support.EmbeddedStrings.ReadPackedString(6494));
            nameColumnHeader = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(9916), Support.EmbeddedStrings.ReadPackedString(721));
            codeSetLabel = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(9975), Support.EmbeddedStrings.ReadPackedString(10032));
            codeFourteenText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(10071), Support.EmbeddedStrings.ReadPackedString(9817));
            codeFifteenText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(10112), Support.EmbeddedStrings.ReadPackedString(1311));
            emptyNameMessage = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(10161), Support.EmbeddedStrings.ReadPackedString(10230));
            codeSetFooter = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(10281), Support.EmbeddedStrings.ReadPackedString(10354));
            exportPath = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(10403), Support.EmbeddedStrings.ReadPackedString(10464));
            importPath = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(10531), Support.EmbeddedStrings.ReadPackedString(6113));
            templateName = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(10574), Support.EmbeddedStrings.ReadPackedString(10629));
            promptTitle = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(10648), Support.EmbeddedStrings.ReadPackedString(10713));
            promptText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(10754), Support.EmbeddedStrings.ReadPackedString(10823));
            duplicateSchemaName = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(10892), Support.EmbeddedStrings.ReadPackedString(10943));
            radioGroup.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(10972), Support.EmbeddedStrings.ReadPackedString(5834));
            descriptionLabel.Text = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(11033), Support.EmbeddedStrings.ReadPackedString(6176));
            lastSavedName = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(11108), Support.EmbeddedStrings.ReadPackedString(11177));
            codeThirteenText = Translator.Translate(CurrLang, Support.EmbeddedStrings.ReadPackedString(11280), Support.EmbeddedStrings.ReadPackedString(11337));
            Translator.Trace(Support.EmbeddedStrings.ReadPackedString(11412));
        }

        private void ClearSelectedDefect(object sender, System.Windows.Forms.DataGridViewCellMouseEventArgs e)
        {
            selectedRow = -1;
        }
    }
}
