using System;
using System.Windows.Forms;
using System.IO;
using MelvoLin.FSMRegistry;

namespace MelvoLin.ExceptionLog
{
    /// <summary>
    /// Lazily created singleton that appends to VALBEVIKException.Log in the data folder. It is not
    /// synchronised, so concurrent first use can create two instances.
    /// </summary>
    public class ExceptionLog
    {
        #region Instance
        /// <summary>
        /// The only instance of the Exception Log class this application will ever use.
        /// </summary>
        private static ExceptionLog mInstance;
        /// <summary>
        /// Get the only instance of the Exception Log class this application will ever use.
        /// </summary>
        public static ExceptionLog Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new ExceptionLog();
                }
                return mInstance;
            }
        }
        #endregion
        #region Construction functions
        /// <summary>
        /// Make sure the exception log file exists in the application data folder
        /// </summary>

        private ExceptionLog()
        {
            mszFile = string.Empty;
            FSMRegistry.FSMRegistry.Instance.GetDataFolder(ref mszFile);
            if (!Directory.Exists(mszFile))
            {
                try
                {
                    Directory.CreateDirectory(mszFile);
                }
                catch
                {
                    // Returning early leaves the path as the bare folder, so later writes aim at
                    // that path and fail silently.
                    return;
                }
            }
            mszFile += @"\FSMException.Log";
            if (!File.Exists(mszFile))
            {
                try
                {
                    FileStream pLogFile = File.Create(mszFile);
                    pLogFile.Close();
                }
                catch
                {
                }
            }

        }
        #endregion

        #region Writers
        /// <summary>
        /// Write the exception dump to disk
        /// </summary>
        public void Write(string szException)
        {
            try
            {
                StreamWriter pLogger = File.AppendText(mszFile);
                pLogger.WriteLine("{0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                pLogger.WriteLine(szException);

                pLogger.Flush();
                pLogger.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Write the exception dump to disk
        /// </summary>
        public void Write(string szModule, Exception ex)
        {
            try
            {
                StreamWriter pLogger = File.AppendText(mszFile);
                pLogger.WriteLine("{0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                pLogger.WriteLine(szModule);
                pLogger.WriteLine(ex.Message);
                pLogger.WriteLine(ex.Source);
                pLogger.WriteLine(ex.StackTrace);

                pLogger.Flush();
                pLogger.Close();
            }
            catch
            {
            }
        }
        #endregion

        #region Attributes
        private string mszFile;
        #endregion
    }
}
