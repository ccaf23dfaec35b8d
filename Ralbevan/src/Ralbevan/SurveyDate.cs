using System;
using System.Globalization;
using System.Windows.Forms;

namespace Ralbevan
{
    /// <summary>
    /// Asks for the date and time of a survey being imported, starting from the date its report
    /// gives (today when that does not read as a date). GetDate is yyyy-MM-dd, GetTime HH:mm.
    /// </summary>
    public class SurveyDate : Form
    {
        private DateTimePicker datePicker = new DateTimePicker();
        private DateTimePicker timePicker = new DateTimePicker();
        private Button okButton = new Button();

        public SurveyDate(string date)
        {
            DateTime start;
            if (!DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out start))
            {
                start = DateTime.Now;
            }
            datePicker.SetBounds(12, 12, 200, 20);
            datePicker.Value = start;
            timePicker.SetBounds(220, 12, 80, 20);
            timePicker.Format = DateTimePickerFormat.Custom;
            timePicker.CustomFormat = "HH:mm";
            timePicker.ShowUpDown = true;
            timePicker.Value = start;
            okButton.SetBounds(225, 48, 75, 23);
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            Text = date;
            ClientSize = new System.Drawing.Size(312, 83);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            AcceptButton = okButton;
            Controls.AddRange(new Control[] { datePicker, timePicker, okButton });
        }

        public string GetDate
        {
            get { return datePicker.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
        }

        public string GetTime
        {
            get { return timePicker.Value.ToString("HH:mm", CultureInfo.InvariantCulture); }
        }
    }
}
