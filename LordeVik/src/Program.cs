using System;
using System.Windows.Forms;

namespace LordeVik
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // The feature manager logs through the main program's settings, into My Documents,
            // as the main program sets them at its start.
            Ralbevan.CaldeRex.Instance.MyDocumentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            Application.Run(new MainForm());
        }
    }
}
