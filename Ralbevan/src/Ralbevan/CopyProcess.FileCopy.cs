/*
 * Copies a list of files from the form's source folder to its destination folder on a worker
 * thread, logging each step back to the form. The constructor loads the localized log texts. Run
 * then walks the list and calls Copy for each file; Copy first polls the stop event and otherwise
 * overwrites the destination file. The loop ends at the first stop request or failed copy, and Run
 * always finishes by invoking the form's finished delegate.
 */
using Support;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Ralbevan
{
    public class CopyProcess
    {
        private SettingsManager cGeneral;
        private CaldeRex cCaldeRex;
        private XMLutilities cXMLutilities;

        /// <summary>
        /// The owner sets this to ask for a stop; this class sets eventStopped to acknowledge it.
        /// </summary>
        private ManualResetEvent eventStop;
        private ManualResetEvent eventStopped;

        private P330ImportCopy cP330ImportCopy;
        /// <summary>
        /// True only when the loop ended because of a stop request, so Run logs the stop text once;
        /// a failed copy has already logged its own message.
        /// </summary>
        private bool stopping;
        private List<string> m_CopyFiles;

        private string txt;
        private string bad;

        public CopyProcess(ManualResetEvent eventStop, ManualResetEvent eventStopped, P330ImportCopy form, List<string> CopyFiles)
        {
            m_CopyFiles = CopyFiles;
            this.eventStop = eventStop;
            this.eventStopped = eventStopped;
            this.cP330ImportCopy = form;
            cGeneral = new SettingsManager();
            cCaldeRex = CaldeRex.Instance;
            cXMLutilities = new XMLutilities();
            SetUpLanguage();
            stopping = false;
        }

        // This method is called when the thread is started
        public void Run()
        {
            Thread.Sleep(2000);
            foreach (string CopyFile in m_CopyFiles)
            {
                // A false result, whether from a stop request or from an exception, skips all
                // remaining files.
                if (!Copy(CopyFile))
                    break;
            }
            if (stopping)
            {
                WritetoLog(bad);
            }
            Thread.Sleep(2000);

            cP330ImportCopy.Invoke(cP330ImportCopy.m_DelegateThreadFinished);
        }

        private bool Copy(string FileName)
        {
            if (Stopping())
            {
                stopping = true;
                return false;
            }
            WritetoLog(txt + "  " + FileName);

            try
            {
                // Paths are joined with a backslash, and the third argument overwrites any
                // existing destination file.
                File.Copy(cP330ImportCopy.mSourceFolder + "\\" + FileName, cP330ImportCopy.mDestFolder + "\\" + FileName, true);
                return true;
            }
            catch (Exception ex)
            {
                WritetoLog(bad + "  " + FileName + "  " + ex.Message);
                return false;
            }
        }

        private bool Stopping()
        {
            // A zero timeout only polls the event, so the copy loop never blocks here.
            if (eventStop.WaitOne(0, true))
            {
                stopping = true;
                eventStopped.Set();
                return true;
            }
            return false;
        }

        private void WritetoLog(string text)
        {
            string StringtoAdd = text;
            object result = cP330ImportCopy.Invoke(cP330ImportCopy.m_DelegateAddString, StringtoAdd);
        }

        private void SetUpLanguage()
        {
            cGeneral.RecordMessage(@"C:\Ralbevan 4\Language");

            string languagepath = null;
            languagepath = @"C:\Ralbevan 4\Language" + "\\" + cCaldeRex.CurrentLanguage.ToString();

            txt = cGeneral.ReadSetting(languagepath, "P330CopyDesc", "Text");
            bad = cGeneral.ReadSetting(languagepath, "P330CopyDesc", "Bad");

            cGeneral.RecordMessage("CopyProcess language loaded");
        }
    }
}
