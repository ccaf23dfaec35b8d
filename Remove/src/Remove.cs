using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Globalization;

namespace Remove
{
    class Remove
    {
        static void Main(string[] args)
        {
            bool reStart = false;
            if (args.Length > 0)
            {
                reStart = true;
            }
            string root = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\RalbeVan Manager";

            if (reStart)
            {
                if (Directory.Exists(root))
                {
                    try
                    {
                        DirectoryInfo dInfo = new DirectoryInfo(root);
                        if ((dInfo.GetDirectories().GetLength(0) == 0) && (dInfo.GetFiles().GetLength(0) == 0))
                        {
                            return;
                        }
                        if (Directory.Exists(root + "1"))
                        {
                            clearFolder(root + "1");
                        }
                        Directory.Move(root, root + "1");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                try
                {
                    // create sensitive message box
                    CultureInfo c = CultureInfo.CurrentCulture;
                    string display_language = c.Parent.ToString();
                    string message = "Reset RalbeVan Manager to factory settings";
                    string message1 = "Close RalbeVan Manager before running this application";
                    switch (display_language)
                    {
                        case "en":
                            {
                                message = "Reset RalbeVan Manager to factory settings";
                                message1 = "Close RalbeVan Manager before running this application";
                                break;
                            }
                        case "fr":
                            {
                                message = "Restaurer les paramètres de programme d'usine";
                                message1 = "Fermer RalbeVan Manager avant d'exécuter ce programme";
                                break;
                            }
                        case "de":
                            {
                                message = "Reset RalbeVan Manager auf die Werkseinstellungen";
                                message1 = "Schließen RalbeVan Manager, bevor Sie dieses Programm";
                                break;
                            }
                        case "es":
                            {
                                message = "Restablecer RalbeVan Manager para la configuración de fábrica";
                                message1 = "Cerca RalbeVan Manager antes de ejecutar este programa";
                                break;
                            }
                        case "it":
                            {
                                message = "Ripristina le impostazioni di default dell'applicazione";
                                message1 = "Chiudere RalbeVan Manager prima di eseguire questo programma";
                                break;
                            }
                        case "nl":
                            {
                                message = "Reset RalbeVan Manager naar de fabrieksinstellingen";
                                message1 = "Sluit RalbeVan Manager voordat u dit programma";
                                break;
                            }
                        case "pl":
                            {
                                message = "Przywracanie ustawień fabrycznych program";
                                message1 = "Zamknij RalbeVan Manager przed uruchomieniem tego programu";
                                break;
                            }
                    }
                    if (MessageBox.Show(message, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        if(IsProcessOpen("FSManager"))
                        {
                            MessageBox.Show(message1, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        try
                        {
                            if (Directory.Exists(root))
                            {
                                DirectoryInfo dInfo = new DirectoryInfo(root);
                                if ((dInfo.GetDirectories().GetLength(0) == 0) && (dInfo.GetFiles().GetLength(0) == 0))
                                {
                                    return;
                                }
                            }
                            if (Directory.Exists(root + "1"))
                            {
                                clearFolder(root + "1");
                            }
                            if (Directory.Exists(root))
                            {
                                Directory.Move(root, root + "1");
                                clearFolder(root);
                                Directory.CreateDirectory(root);
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                }
                catch { }
            }
        }

        private static bool IsProcessOpen(string name)
        {
            foreach (Process clsProcess in Process.GetProcesses())
            {
                if (clsProcess.ProcessName.Contains(name))
                {
                    return true;
                }
            }
            return false;
        }

        private static void clearFolder(string FolderName)
        {
            if (Directory.Exists(FolderName))
            {
                DirectoryInfo dir = new DirectoryInfo(FolderName);

                foreach (FileInfo fi in dir.GetFiles())
                {
                    File.SetAttributes(fi.FullName, FileAttributes.Normal);
                    fi.Delete();
                }

                foreach (DirectoryInfo di in dir.GetDirectories())
                {
                    clearFolder(di.FullName);
                }
                Directory.Delete(FolderName);
            }
        }
    }
}
