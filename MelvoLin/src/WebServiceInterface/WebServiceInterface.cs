/*
 * Wraps a generated web-service proxy behind one shared instance, so the rest of the program calls
 * plain methods that check their arguments, encrypt or decrypt user fields with the Ralbevan
 * Encryption class and return an Int32 result. Every call follows the same path: check the inputs
 * locally, call the proxy held in mWebService, and on any exception log it, set szError and return
 * WS_ERROR. A failed call also runs Dispose, which drops the proxy and the shared instance, so the
 * next read of Instance builds a fresh object that reconnects. szError is written only on failure;
 * on success it keeps whatever the caller passed in. Version calls first ask ProductExists whether
 * the product is known, and user calls encrypt each field before sending it.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Runtime.InteropServices;
using System.Net;
using MelvoLin.FSMWebService;
using MelvoLin.ExceptionLog;
using MelvoLin.DataValidation;
using Encryption = Ralbevan;
using MelvoLin.FSMRegistry;

namespace MelvoLin.WebServiceInterface
{
    /// <summary>
    /// One object owns the proxy; a private constructor and the static Instance property keep it
    /// shared, and Dispose resets that shared state for every holder, not just the caller.
    /// </summary>
    public class WebServiceInterface : IDisposable 
    {
        #region Definitions
        /// <summary>
        /// Returned on a local validation failure or a caught exception; every other Int32 result
        /// is passed through unchanged from the proxy call, so a caller cannot tell where a -1 came
        /// from by its value alone.
        /// </summary>
        public const Int32 WS_ERROR = -1;
        #endregion

        #region Singleton
        /// <summary>
        /// Holds the shared object. Dispose sets it to null, and Instance then replaces it on the
        /// next read.
        /// </summary>
        static private WebServiceInterface mInstance;
        /// <summary>
        /// Callers should read Instance again after a failed call and not keep the old reference,
        /// because the old object's mWebService is null once Dispose has run.
        /// </summary>
        static public WebServiceInterface Instance
        {
            get
            {
                // Either condition triggers a rebuild. For example, after AddLogRecord catches an
                // exception and disposes, mInstance is null and mbDisposed is true, so the next
                // read constructs a new object and Connect runs again.
                if (mInstance == null ||
                    mbDisposed)
                {
                    mInstance = new WebServiceInterface();
                    // Clears the flag only after the new object exists, so a second read on the
                    // same path returns that object and does not rebuild it.
                    mbDisposed = false;
                }

                return (mInstance);
            }
        }
        #endregion
        #region Dispose
        /// <summary>
        /// Static, so it is shared by all objects of this class. Dispose on any of them, including
        /// an old reference a caller kept, forces Instance to rebuild on its next read.
        /// </summary>
        static bool mbDisposed = false;
        /// <summary>
        /// Called directly by callers and also from every catch block below, so any failed service
        /// call resets the shared state. Running it twice does no harm, because the proxy is only
        /// disposed while it is non-null.
        /// </summary>
        public void Dispose() 
        {
            if (mWebService != null)
                mWebService.Dispose();
            mWebService = null;
            // This clears only the static reference. Objects that callers still hold stay alive,
            // with a null proxy, and their later calls throw inside the try blocks and return
            // WS_ERROR.
            mInstance = null;
            mbDisposed = true;
            // Forces a collection of all generations each time Dispose runs, and that happens
            // after every failed call in this class.
            GC.Collect();
        }
        #endregion
        #region InternetTest

        /// <summary>
        /// Bit values for the flags word that InternetGetConnectedState fills in, so several can be
        /// set at once. TestInternetConnection receives them but decides only on the call's boolean
        /// result.
        /// </summary>
        [Flags]
        enum InternetConnectionState_e : int
        {
            INTERNET_CONNECTION_MODEM       = 0x1,
            INTERNET_CONNECTION_LAN         = 0x2,
            INTERNET_CONNECTION_PROXY       = 0x4,
            INTERNET_RAS_INSTALLED          = 0x10,
            INTERNET_CONNECTION_OFFLINE     = 0x20,
            INTERNET_CONNECTION_CONFIGURED  = 0x40
        }

        /// <summary>
        /// Native call into the Windows wininet library. It returns true when the system reports a
        /// connection and writes the state flags through the ref parameter.
        /// </summary>
        [DllImport("wininet.dll", CharSet = CharSet.Auto)]
        private static extern bool InternetGetConnectedState 
        (
            ref InternetConnectionState_e lpdwFlags,
            int dwReserved
        );

        /// <summary>
        /// Checks only whether the operating system reports any connection and never contacts the
        /// web service. It returns true when connected and leaves szError untouched; otherwise it
        /// sets szError to a two-line message and returns false.
        /// </summary>
        public bool TestInternetConnection (ref string szError)
        {
            try
            {
                // Starts at zero so the native call writes the flags into a known value; the
                // reserved argument is passed as 0.
                InternetConnectionState_e flags = 0;
                // A false result, such as when no network is available, is the only case that
                // fails the test. The returned flags are not inspected.
                bool connected = InternetGetConnectedState (ref flags, 0);
                if (false == connected)
                {
                    szError = "Internet Test Failed\n\n" +
                              "No connection with Internet";
                    return (false);
                }
            }
            catch (WebException ex)
            {
                // Any WebException is logged and reported as a failure to reach the service, with
                // a message different from the no-connection case above.
                ExceptionLog.ExceptionLog.Instance.Write (
                    "WebServiceInterface.TestInternetConnection1", ex);
                szError = "Internet Test Failed\n\n" +
                          "No connection with FS Manager Web Service";
                return (false);
            }       
            // Also reached when the native call reports a connection, whatever flags it set.
            return (true);
        }
        #endregion

        #region WebService
        /// <summary>
        /// The proxy that all service methods use. It is null before Connect succeeds, after
        /// Connect fails, and after Dispose.
        /// </summary>
        private FSMWebService.FSMWebService mWebService;

        /// <summary>
        /// Creates the proxy only if none exists, so calling it again keeps the current proxy. Any
        /// exception from the proxy constructor is logged and swallowed, which leaves mWebService
        /// null, so every later call on this object throws inside its try block and returns
        /// WS_ERROR.
        /// </summary>
        private void Connect()
        {
            try
            {
                if (mWebService == null)
                    mWebService = new FSMWebService.FSMWebService();
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write (
                    "WebServiceInterface.TestInternetConnection2",ex);
            }
}
        /// <summary>
        /// Private, so objects come only from Instance. The proxy is created here, at construction,
        /// and not at the first call.
        /// </summary>
        private WebServiceInterface()
        {
            Connect ();
        }
        #endregion
        #region Ping
        /// <summary>
        /// Returns true only when the service answers 1. dateTimeStamp is passed by ref, so the
        /// proxy can write the value the service sends back.
        /// </summary>
        public bool Ping (ref DateTime dateTimeStamp, ref string szError)
        {
            try
            {
                Int32 nRet = 0;
                nRet =  mWebService.Ping (ref dateTimeStamp);
                // Any answer other than 1 counts as failure. For example, an answer of 0 returns
                // false.
                if (nRet == 1)
                    return (true);

                // A non-1 answer disposes the shared state but leaves szError unset; only the
                // exception path below fills in a message.
                Dispose ();
                return (false);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write (
                    "WebServiceInterface.Ping",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                return (false);
            }
        }
        #endregion

        #region Log
        /// <summary>
        /// Adds one log entry. Day, month and year go through DataValidation as text, and both
        /// strings must be non-empty. On a local rejection the service is not called.
        /// </summary>
        public Int32 AddLogRecord(Int32 iDay,
                                  Int32 iMonth,
                                  Int32 iYear,
                                  string szUsername,
                                  string szDescription,
                                  ref string szError)
        {
            // Each integer is turned into its decimal string before validation, so IsIntValid
            // decides on text such as "31" or "-1". A single failing field rejects the whole
            // record.
            if (DataValidation.DataValidation.IsIntValid (iDay.ToString()) == false ||
                DataValidation.DataValidation.IsIntValid(iMonth.ToString()) == false ||
                DataValidation.DataValidation.IsIntValid(iYear.ToString()) == false ||
                string.IsNullOrEmpty (szUsername) ||
                string.IsNullOrEmpty(szDescription))
            {
                szError = "Illegal Log Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                // Fields go to the service unencrypted, in the same order as received.
                nRet = mWebService.AddLogRecord(iDay,
                                                iMonth,
                                                iYear,
                                                szUsername,
                                                szDescription);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.AddLogRecord",ex);
                szError = "Unable to communicate with RD Manager web Service";
                // Disposes before returning, so the caller's next Instance read gets a reconnected
                // object.
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }
            return (nRet);
        }
        /// <summary>
        /// Same checks as AddLogRecord plus iID. An iID of 0 passes, and only negative values are
        /// rejected.
        /// </summary>
        public Int32 DeleteLogRecord(Int32 iID,
                                     Int32 iDay,
                                     Int32 iMonth,
                                     Int32 iYear,
                                     string szUsername,
                                     string szDescription,
                                     ref string szError)
        {
            // The iID test comes first, so a negative iID rejects without running any
            // DataValidation call.
            if (iID < 0 ||
                DataValidation.DataValidation.IsIntValid (iDay.ToString()) == false ||
                DataValidation.DataValidation.IsIntValid(iMonth.ToString()) == false ||
                DataValidation.DataValidation.IsIntValid(iYear.ToString()) == false ||
                string.IsNullOrEmpty (szUsername) ||
                string.IsNullOrEmpty(szDescription))
            {
                szError = "Illegal Log Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                // The full record is sent along with the ID, so the service receives both and
                // decides on the match itself.
                nRet = mWebService.DeleteLogRecord(iID,
                                                   iDay,
                                                   iMonth,
                                                   iYear,
                                                   szUsername,
                                                   szDescription);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.DeleteLogRecord",ex);
                szError = "Unable to communicate with RD Manager web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }
        /// <summary>
        /// Validates exactly as DeleteLogRecord does, then sends the ID with the new field values.
        /// </summary>
        public Int32 EditLogRecord(Int32 iID, 
                                   Int32 iDay,
                                   Int32 iMonth,
                                   Int32 iYear,
                                   string szUsername,
                                   string szDescription,
                                   ref string szError)
        {
            if (iID < 0 ||
                DataValidation.DataValidation.IsIntValid (iDay.ToString()) == false ||
                DataValidation.DataValidation.IsIntValid(iMonth.ToString()) == false ||
                DataValidation.DataValidation.IsIntValid(iYear.ToString()) == false ||
                string.IsNullOrEmpty (szUsername) ||
                string.IsNullOrEmpty(szDescription))
            {
                szError = "Illegal Log Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                nRet = mWebService.EditLogRecord(iID,
                                                 iDay,
                                                 iMonth,
                                                 iYear,
                                                szUsername,
                                                 szDescription);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.EditLogRecord",ex);
                szError = "Unable to communicate with RD Manager web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }
        /// <summary>
        /// No local checks. dataTable is passed by ref, so the proxy may fill it or replace it with
        /// another table, and on an exception the caller's table is left as the proxy left it.
        /// </summary>
        public Int32 GetAllLogRecords(ref DataTable dataTable,
                                      ref string szError)
        {
            Int32 nRet = 0;

            try
            {
                // The returned Int32 is the proxy's own result, not a row count computed here.
                nRet = mWebService.GetAllLogRecords(ref dataTable);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.GetAllLogRecords",ex);
                szError = "Unable to communicate with RD Manager web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }
        #endregion
        #region Product
        /// <summary>
        /// Only the name is required. An empty or null name returns WS_ERROR with a
        /// product-specific message and does not call the service.
        /// </summary>
        public Int32 AddProductRecord (string szName,
                                       ref string szError)
        {
            if (string.IsNullOrEmpty (szName))
            {
                szError = "Illegal Product Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                // The name is sent as given; case and surrounding spaces are not normalised here.
                nRet = mWebService.AddProductRecord (szName);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.AddProductRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }
            return (nRet);
        }
        /// <summary>
        /// Rejects a negative ID or a missing name; the ID 0 is accepted.
        /// </summary>
        public Int32 DeleteProductRecord (Int32 nID,
                                          string szName, 
                                          ref string szError)
        {
                   if (nID < 0 ||
                       string.IsNullOrEmpty (szName))
            {
                szError = "Illegal Product Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                // Both the ID and the name are sent to the service.
                nRet = mWebService.DeleteProductRecord (nID, szName);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.DeleteProductRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }
        /// <summary>
        /// Same checks as DeleteProductRecord; the name sent is the new value for that ID.
        /// </summary>
        public Int32 EditProductRecord(Int32 nID, 
                                       string szName, 
                                       ref string szError)
        {
            if (nID < 0 ||
                string.IsNullOrEmpty (szName))
            {
                szError = "Illegal Product Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                nRet = mWebService.EditProductRecord(nID, szName);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.EditProductRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
               Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }


            return (nRet);
        }
        /// <summary>
        /// Fetches the product table with no local checks, following the same by-ref pattern as the
        /// other GetAll methods.
        /// </summary>
        public Int32 GetAllProductRecords(ref DataTable dataTable,
                                          ref string szError)
        {
            Int32 nRet = 0;

            try
            {
                nRet = mWebService.GetAllProductRecords(ref dataTable);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.GetAllProductRecords",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }
        /// <summary>
        /// Used directly by callers and internally by every Version method to decide whether a
        /// product name is known. bExists is written by the proxy on success, set to false on an
        /// exception, and left as passed when the name is empty.
        /// </summary>
        public Int32 ProductExists(string szName,
                                   ref bool bExists, 
                                   ref string szError)
        {
            if (string.IsNullOrEmpty  (szName))
            {
                szError = "Illegal Product Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;

            try
            {
                // The proxy returns a status code and reports existence separately through
                // bExists, so callers must read both.
                nRet = mWebService.ProductExists(szName, ref bExists);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.ProductExists",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                // Clears bExists after Dispose so that Version callers, which test only bExists,
                // reject the record.
                bExists = false;
                return (WebServiceInterface.WS_ERROR);
            }
            return (nRet);
        }
        #endregion
        #region System
        /// <summary>
        /// Both the name and the value must be non-empty. The pair is sent unencrypted.
        /// </summary>
        public Int32 AddSystemRecord(string szName, 
                                     string szValue,
                                     ref string szError)
        {
            if (string.IsNullOrEmpty(szName)  ||
                string.IsNullOrEmpty(szValue))
            {
                szError = "Illegal System Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                nRet = mWebService.AddSystemRecord(szName, szValue);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.AddSystemRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }
            return (nRet);
        }
        /// <summary>
        /// Rejects a negative ID or an empty name or value before contacting the service.
        /// </summary>
        public Int32 DeleteSystemRecord(Int32 nID, 
                                        string szName, 
                                        string szValue,
                                        ref string szError)
        {
            if (nID  < 0                     ||
                string.IsNullOrEmpty (szName)  ||
                string.IsNullOrEmpty (szValue))
            {
                szError = "Illegal System Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                nRet = mWebService.DeleteSystemRecord(nID, szName, szValue);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.DeleteSystemRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }
        /// <summary>
        /// Validates exactly as DeleteSystemRecord does, then sends the new name and value for that
        /// ID.
        /// </summary>
        public Int32 EditSystemRecord(Int32 nID, 
                                      string szName, 
                                      string szValue,
                                      ref string szError)
        {
            if (nID < 0 || 
                string.IsNullOrEmpty (szName)  ||
                string.IsNullOrEmpty (szValue))
            {
                szError = "Illegal System Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                nRet = mWebService.EditSystemRecord(nID, szName, szValue);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.EditSystemRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }
        /// <summary>
        /// Looks a value up by name. szValue is written by the proxy on success, emptied on an
        /// exception, and left untouched when the name is empty.
        /// </summary>
        public Int32 GetSystemRecord (string szName,
                                      ref string szValue,
                                      ref string szError)
        {
            if (string.IsNullOrEmpty (szName))
            {
                szError = "Illegal System Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                // szValue goes by ref, so the proxy writes the stored value straight into the
                // caller's variable.
                nRet = mWebService.GetSystemRecord(szName, ref szValue);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.GetSystemRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                // Emptied so that a caller reading szValue after a failure does not see a stale
                // value from an earlier call.
                szValue = string.Empty;
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }
            return (nRet);
        }
        /// <summary>
        /// Fetches every system record with no checks; dataTable travels by ref as in the other
        /// GetAll methods.
        /// </summary>
        public Int32 GetAllSystemRecords(ref DataTable dataTable,
                                        ref string szError)
        {
            Int32 nRet = 0;

            try
            {
                nRet = mWebService.GetAllSystemRecords(ref dataTable);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.GetAllSystemRecords",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }
            return (nRet);
        }
        #endregion
        #region Version
        /// <summary>
        /// Adds a version for an existing product. It first calls ProductExists, and then checks
        /// the five integers through DataValidation. szInstaller and szDescription are not checked
        /// here and are sent as given.
        /// </summary>
        public Int32 AddVersionRecord(string szProduct,
                                      Int32 nMajor, 
                                      Int32  nMinor,
                                      Int32 nDay, 
                                      Int32  nMonth,
                                      Int32  nYear,
                                      string szInstaller, 
                                      string szDescription,
                                      ref string szError)
        {
            Int32 nRet = 0;
            bool bExists = false;

            // The status code from ProductExists is overwritten later; only bExists feeds the
            // check below. A null product name makes ProductExists return early with bExists still
            // false.
            nRet = ProductExists (szProduct,
                                  ref bExists,
                                  ref szError);

            // A product that is missing, failed to look up or has an empty name rejects here, and
            // szError is overwritten. For example, an exception inside ProductExists sets szError
            // to a communication message, which this line replaces with the version message.
            if (bExists                                                     == false ||
                DataValidation.DataValidation.IsIntValid (nMajor.ToString())  == false ||
                DataValidation.DataValidation.IsIntValid (nMinor.ToString())  == false ||
                DataValidation.DataValidation.IsIntValid (nDay.ToString())    == false ||
                DataValidation.DataValidation.IsIntValid (nMonth.ToString())  == false ||
                DataValidation.DataValidation.IsIntValid (nYear.ToString())   == false)
            {
                szError = "Illegal Version Record";
                return (WebServiceInterface.WS_ERROR);
            }
            try
            {
                // If ProductExists disposed after an exception, this object's proxy is null, but
                // the bExists check above has already returned WS_ERROR before this point.
                nRet = mWebService.AddVersionRecord (szProduct,
                                                     nMajor, 
                                                     nMinor,
                                                     nDay, 
                                                     nMonth,
                                                     nYear,
                                                     szInstaller, 
                                                     szDescription);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.AddVersionRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }
            return (nRet);
        }
        /// <summary>
        /// Like AddVersionRecord, but it also rejects a negative ID. The product lookup runs before
        /// the ID check, so even a negative ID costs one service call.
        /// </summary>
        public Int32 DeleteVersionRecord(Int32 nID,
                                               string szProduct,
                                               Int32 nMajor, 
                                               Int32 nMinor,
                                               Int32 nDay, 
                                               Int32  nMonth,
                                               Int32 nYear,
                                               string szInstaller, 
                                               string szDescription,
                                               ref string szError)
        {
            Int32 nRet = 0;
            bool bExists = false;

            nRet = ProductExists(szProduct,
                                 ref bExists,
                                 ref szError);

            // Evaluated left to right, so a negative ID rejects before any IsIntValid call, but
            // only after ProductExists has already run.
            if (nID < 0 ||
                bExists  == false             ||
                DataValidation.DataValidation.IsIntValid(nMajor.ToString())  == false ||
                DataValidation.DataValidation.IsIntValid(nMinor.ToString())  == false ||
                DataValidation.DataValidation.IsIntValid(nDay.ToString())    == false ||
                DataValidation.DataValidation.IsIntValid(nMonth.ToString())  == false ||
                DataValidation.DataValidation.IsIntValid(nYear.ToString())   == false)
            {
                szError = "Illegal Version Record";
                return (WebServiceInterface.WS_ERROR);
            }
            try
            {
                nRet = mWebService.DeleteVersionRecord (nID,
                                                        szProduct,
                                                        nMajor, 
                                                        nMinor,
                                                        nDay, 
                                                        nMonth,
                                                        nYear,
                                                        szInstaller, 
                                                        szDescription);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.DeleteVersionRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }
            return (nRet);
        }
        /// <summary>
        /// Validates exactly as DeleteVersionRecord does, then sends the new values for that ID.
        /// </summary>
        public Int32 EditVersionRecord (Int32 nID, 
                                        string szProduct,
                                        Int32 nMajor, 
                                        Int32 nMinor,
                                        Int32 nDay, 
                                        Int32 nMonth,
                                        Int32 nYear,
                                        string szInstaller, 
                                        string szDescription,
                                          ref string szError)
        {
            Int32 nRet = 0;
            bool bExists = false;

            nRet = ProductExists(szProduct, 
                                 ref bExists,
                                 ref szError);
            // The same existence and integer checks as Add and Delete, so any edit naming an
            // unknown product is refused locally.
            if (nID < 0                                                     ||
                bExists  == false                                           ||
                DataValidation.DataValidation.IsIntValid (nMajor.ToString())  == false ||
                DataValidation.DataValidation.IsIntValid (nMinor.ToString())  == false ||
                DataValidation.DataValidation.IsIntValid (nDay.ToString())    == false ||
                DataValidation.DataValidation.IsIntValid (nMonth.ToString())  == false ||
                DataValidation.DataValidation.IsIntValid (nYear.ToString())   == false)
            {
                szError = "Illegal Version Record";
                return (WebServiceInterface.WS_ERROR);
            }
            try
            {
                nRet = mWebService.EditVersionRecord(nID, 
                                                     szProduct,
                                                     nMajor, 
                                                     nMinor,
                                                     nDay, 
                                                     nMonth,
                                                     nYear,
                                                     szInstaller, 
                                                     szDescription);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.EditVersionRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }
            return (nRet);
        }
        /// <summary>
        /// Reads a product's version through the ref parameters. Only the product's existence is
        /// checked, because the other parameters are outputs the proxy fills.
        /// </summary>
        public Int32 GetVersionRecord (string szProduct,
                                       ref Int32 nMajor,
                                       ref Int32 nMinor,
                                       ref Int32 nDay,
                                       ref Int32 nMonth,
                                       ref Int32 nYear, 
                                       ref string szInstaller, 
                                       ref string szDescription,
                                       ref string szError)
        {
            Int32 nRet = 0;
            bool bExists = false;

            nRet = ProductExists (szProduct, 
                                  ref bExists,
                                  ref szError);

            // When the product is missing or the lookup failed, the output parameters are left as
            // the caller passed them.
            if(bExists == false)
            {
                szError = "Illegal Version Record";
                return (WebServiceInterface.WS_ERROR);
            }
            try
            {
                // All version fields are written straight into the caller's variables by the
                // proxy.
                nRet = mWebService.GetVersionRecord(szProduct,
                                                    ref nMajor,
                                                    ref nMinor,
                                                    ref nDay,
                                                    ref nMonth,
                                                    ref nYear,
                                                    ref szInstaller, 
                                                    ref szDescription);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.GetVersionRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }
        /// <summary>
        /// Fetches every version record with no checks, in the same shape as the other GetAll
        /// methods.
        /// </summary>
        public Int32 GetAllVersionRecords (ref DataTable dataTable,
                                           ref string szError)
        {
            Int32 nRet = 0;

            try
            {
                nRet = mWebService.GetAllVersionRecords(ref dataTable);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.GetAllVersionRecords",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }
            return (nRet);
        }
        #endregion
        #region Feature
        /// <summary>
        /// Both the name and the description are required, and they are sent unencrypted.
        /// </summary>
        public Int32 AddFeatureRecord (string szName, string szDescription,ref string szError)
        {
            if (string.IsNullOrEmpty (szName)  ||
                string.IsNullOrEmpty (szDescription))
            {
                szError = "Illegal Feature Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                nRet = mWebService.AddFeatureRecord (szName, szDescription);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.AddFeatureRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }
            return (nRet);
        }
        /// <summary>
        /// Rejects a negative ID or an empty name or description; the ID 0 passes.
        /// </summary>
        public Int32 DeleteFeatureRecord (Int32 nID, 
                                          string szName, 
                                          string szDescription,
                                          ref string szError)
        {
                   if (nID < 0                      ||
                       string.IsNullOrEmpty (szName)  ||
                       string.IsNullOrEmpty (szDescription))
            {
                szError = "Illegal Feature Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                nRet = mWebService.DeleteFeatureRecord(nID, szName, szDescription);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.DeleteFeatureRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }
        /// <summary>
        /// Validates exactly as DeleteFeatureRecord does and sends the new text for that ID.
        /// </summary>
        public Int32 EditFeatureRecord(Int32 nID, 
                                       string szName, 
                                       string szDescription,
                                       ref string szError)
        {
            if (nID < 0                      ||
                string.IsNullOrEmpty (szName)  ||
                string.IsNullOrEmpty (szDescription))
            {
                szError = "Illegal Feature Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                nRet = mWebService.EditFeatureRecord(nID, szName, szDescription);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.EditFeatureRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
               Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }


            return (nRet);
        }
        /// <summary>
        /// Fetches the feature table with no checks, following the same by-ref pattern.
        /// </summary>
        public Int32 GetAllFeatureRecords(ref DataTable dataTable,
                                          ref string szError)
        {
            Int32 nRet = 0;

            try
            {
                nRet = mWebService.GetAllFeatureRecords(ref dataTable);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.GetAllFeatureRecords",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }
        /// <summary>
        /// No local checks, so a negative nID is sent to the service as it is. szName and
        /// szDescription are written by the proxy and are left as passed on an exception.
        /// </summary>
        public Int32 GetFeatureRecordForID (Int32 nID,
                                            ref string szName,
                                            ref string szDescription,
                                              ref string szError)
        {
            Int32 nRet = 0;

            try
            {
                nRet = mWebService.GetFeatureRecordForID (nID, ref szName, ref szDescription);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.GetAllFeatureRecords",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }
        #endregion
        #region UserFeature
        /// <summary>
        /// Links a user to a feature. Only the two IDs are checked, each must be 0 or more, and
        /// nCount is sent unchecked, including negative values.
        /// </summary>
        public Int32 AddUserFeatureRecord(Int32 nUserID, 
                                          Int32 nFeatureID,
                                          Int32 nCount, 
                                          ref string szError)
        {
            if (nUserID < 0  ||
                nFeatureID  < 0)
            {
                szError = "Illegal UserFeature Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                nRet = mWebService.AddUserFeatureRecord (nUserID, nFeatureID, nCount);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.AddUserFeatureRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }
            return (nRet);
        }
        /// <summary>
        /// Checks the record ID and both foreign IDs; nCount is not validated.
        /// </summary>
        public Int32 DeleteUserFeatureRecord(Int32 nID, 
                                             Int32 nUserID, 
                                             Int32 nFeatureID,
                                             Int32 nCount, 
                                             ref string szError)
        {
            if (nID < 0 ||
                nUserID < 0 ||
                nFeatureID < 0)
            {
                szError = "Illegal UserFeature Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                nRet = mWebService.DeleteUserFeatureRecord(nID, nUserID, nFeatureID, nCount);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.DeleteUserFeatureRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }
        /// <summary>
        /// Same checks as DeleteUserFeatureRecord; it sends the new user, feature and count for the
        /// given record ID.
        /// </summary>
        public Int32 EditUserFeatureRecord(Int32 nID, 
                                           Int32 nUserID,
                                           Int32 nFeatureID,
                                           Int32 nCount, 
                                           ref string szError)
        {
            if (nID < 0 ||
                nUserID < 0 ||
                nFeatureID < 0)
            {
                szError = "Illegal UserFeature Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                nRet = mWebService.EditUserFeatureRecord(nID, nUserID, nFeatureID,nCount);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.EditUserFeatureRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }
        /// <summary>
        /// Addresses the row by the user and feature pair, not by a record ID, so only those two
        /// IDs are checked before the count is sent.
        /// </summary>
        public Int32 EditUserFeatureRecord2 (Int32 nUserID,
                                             Int32 nFeatureID,
                                             Int32 nCount, 
                                             ref string szError)
        {
            if (nUserID < 0  ||
                nFeatureID  < 0)
            {
                szError = "Illegal UserFeature Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                nRet = mWebService.EditUserFeatureRecord2 (nUserID, nFeatureID, nCount);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.EditUserFeatureRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }
        /// <summary>
        /// Returns every user–feature link with no checks.
        /// </summary>
        public Int32 GetAllUserFeatureRecords(ref DataTable dataTable,
                                              ref string szError)
        {
            Int32 nRet = 0;

            try
            {
                nRet = mWebService.GetAllUserFeatureRecords(ref dataTable);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.GetAllUserFeatureRecords",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }

        /// <summary>
        /// Limits the fetch to one user. A negative nUserID rejects without calling the service,
        /// and 0 is allowed.
        /// </summary>
        public Int32 GetAllUserFeatureRecordsForID(Int32 nUserID,
                                                   ref DataTable dataTable,
                                                   ref string szError)
        {
            if (nUserID < 0)
            {
                szError = "Illegal UserFeature Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                nRet = mWebService.GetAllUserFeatureRecordsForID(nUserID, ref dataTable);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.GetAllUserFeatureRecords",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }
        #endregion
        #region User
        public Int32 AddUserRecord(string szEmailAddress, 
                                   string szPassWord, 
                                   string szRealName,
                                   string szAccess, 
                                   string szCompany, 
                                   string szAddressLine1,
                                   string szAddressLine2, 
                                   string szPostCode, 
                                   string szCountyState, 
                                   string szCountryRegion,
                                   string szTelephoneNumber, 
                                   string szMobileNumber,
                                   ref string szError)
        {
            // E-mail and password go through the DataValidation rules; seven further fields must
            // simply be non-empty. Any failure rejects the record before anything is encrypted.
            if (DataValidation.DataValidation.IsUsernameValid (szEmailAddress)  == false ||
                DataValidation.DataValidation.IsPasswordValid (szPassWord)      == false ||
                string.IsNullOrEmpty(szRealName)    ||
                string.IsNullOrEmpty(szAccess)      ||
                string.IsNullOrEmpty(szCompany)     ||
                string.IsNullOrEmpty(szAddressLine1)||
                string.IsNullOrEmpty(szPostCode)    ||
                string.IsNullOrEmpty(szCountyState) ||
                string.IsNullOrEmpty(szCountryRegion))
            {
                szError = "Illegal User Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                string szEncryptedEmailAddress = string.Empty;
                string szEncryptedPassWord = string.Empty;
                string szEncryptedRealName = string.Empty;
                string szEncryptedAccess = string.Empty;
                string szEncryptedCompany = string.Empty;
                string szEncryptedAddressLine1 = string.Empty;
                string szEncryptedAddressLine2 = string.Empty;
                string szEncryptedPostCode  = string.Empty;
                string szEncryptedCountyState = string.Empty;
                string szEncryptedCountryRegion = string.Empty;
                string szEncryptedTelephoneNumber = string.Empty;
                string szEncryptedMobileNumber = string.Empty;
                // The alias at the top maps Encryption to Ralbevan, so Encryption.Encryption here
                // and Ralbevan.Encryption further down name the same class.
                Encryption.Encryption.Encrypt (szEmailAddress, ref szEncryptedEmailAddress);
                // The password takes a separate routine from the other fields. Later lookups use
                // the value it produces here, so the two must keep matching.
                Encryption.Encryption.EncryptPassword(szPassWord, ref szEncryptedPassWord);
                Encryption.Encryption.Encrypt       (szRealName, ref szEncryptedRealName);
                Encryption.Encryption.Encrypt       (szAccess, ref szEncryptedAccess);
                Encryption.Encryption.Encrypt       (szCompany, ref szEncryptedCompany);
                Encryption.Encryption.Encrypt       (szAddressLine1, ref szEncryptedAddressLine1);
                Encryption.Encryption.Encrypt       (szAddressLine2, ref szEncryptedAddressLine2);
                Encryption.Encryption.Encrypt       (szPostCode, ref szEncryptedPostCode);
                Encryption.Encryption.Encrypt       (szCountyState, ref szEncryptedCountyState);
                Encryption.Encryption.Encrypt       (szCountryRegion, ref szEncryptedCountryRegion);
                Encryption.Encryption.Encrypt       (szTelephoneNumber, ref szEncryptedTelephoneNumber);
                Encryption.Encryption.Encrypt       (szMobileNumber, ref szEncryptedMobileNumber);
                // Field order must match the proxy's parameter list exactly, because all twelve
                // are strings and a swap would not be caught at compile time.
                nRet = mWebService.AddUserRecord (szEncryptedEmailAddress, 
                                                  szEncryptedPassWord, 
                                                  szEncryptedRealName,
                                                  szEncryptedAccess, 
                                                  szEncryptedCompany, 
                                                  szEncryptedAddressLine1,
                                                  szEncryptedAddressLine2, 
                                                  szEncryptedPostCode, 
                                                  szEncryptedCountyState, 
                                                  szEncryptedCountryRegion,
                                                  szEncryptedTelephoneNumber, 
                                                  szEncryptedMobileNumber);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.AddUserRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }
            return (nRet);
        }

        /// <summary>
        /// Walks the rows of the grid passed in. For each row whose password cell is shorter than
        /// 60 characters, it encrypts the e-mail and password and sends them with the row's ID to
        /// UpdateUP. It returns the status code from the initial GetAllUserRecords call, not
        /// anything from the updates.
        /// </summary>
        public Int32 UpdatePassword(DataGridView mDataGridView)
        {
            Int32 nRet = 0;
            try
            {
                // XML serialisation of a DataTable needs a table name, and this table travels by
                // ref through the proxy.
                DataTable dt = new DataTable ();
                dt.TableName = "T_USER";
                nRet = mWebService.GetAllUserRecords (ref dt);
                string szEncryptedEmail = string.Empty;
                string szEmail = string.Empty;
                int nID = 0;
                mDataGridView.DataSource = mDataGridView.DataSource;
            
                string ks = "";
                // Expects cell 0 to hold the ID, cell 1 the e-mail address and cell 2 the
                // password. A null cell value throws on ToString, which jumps to the catch below
                // and stops the loop, leaving earlier rows already updated.
                for (int i = 0; i < mDataGridView.Rows.Count; i++ )
                {
                    string szPassword = mDataGridView.Rows[i].Cells[2].Value.ToString();
                    szEmail = mDataGridView.Rows[i].Cells[1].Value.ToString();
                    // Convert.ToInt16 limits IDs to 32767. A larger ID throws OverflowException,
                    // which the catch below logs before it disposes.
                    nID = Convert.ToInt16 (mDataGridView.Rows[i].Cells[0].Value);
                    string szEncryptedRealName = string.Empty;
                    string szPass = string.Empty;
                    // szEncryptedEmail is declared outside the loop and rewritten by every row.
                    Encryption.Encryption.Encrypt(szEmail, ref szEncryptedEmail);
                    Encryption.Encryption.EncryptPassword(szPassword, ref szPass);
                    // The length test picks out values not yet converted. For example, a
                    // 12-character password is encrypted and sent, while a value of 60 characters
                    // or more is skipped.
                    if (szPassword.Length < 60)
                        ks += mWebService.UpdateUP(nID, szEncryptedEmail, szPass);
                }
                ks += "end";   
            }
            catch (Exception ex)
            {
                // No error text is returned from this method; a failure shows up only in the log
                // and in the dropped shared instance.
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.UserNameExists",ex);
                Dispose ();
            }          

            // On an exception this is whatever the GetAllUserRecords call had set, or 0 if that
            // call itself threw.
            return (nRet);
        }

        /// <summary>
        /// Validates like AddUserRecord plus a non-negative ID, then encrypts every field and sends
        /// the full record with the ID.
        /// </summary>
        public Int32 DeleteUserRecord (Int32 nID, 
                                       string szEmailAddress, 
                                       string szPassWord, 
                                       string szRealName,
                                       string szAccess, 
                                       string szCompany, 
                                       string szAddressLine1,
                                       string szAddressLine2, 
                                       string szPostCode, 
                                       string szCountyState, 
                                       string szCountryRegion,
                                       string szTelephoneNumber, 
                                       string szMobileNumber,
                                       ref string szError)
        {
            // The ID test runs first, so a negative ID rejects before the DataValidation calls.
            if (nID < 0 ||
                DataValidation.DataValidation.IsUsernameValid (szEmailAddress) == false ||
                DataValidation.DataValidation.IsPasswordValid (szPassWord)  == false ||
                string.IsNullOrEmpty(szRealName)    ||
                string.IsNullOrEmpty(szAccess)      ||
                string.IsNullOrEmpty(szCompany)     ||
                string.IsNullOrEmpty(szAddressLine1)||
                string.IsNullOrEmpty(szPostCode)    ||
                string.IsNullOrEmpty(szCountyState) ||
                string.IsNullOrEmpty(szCountryRegion))
            {
                szError = "Illegal User Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                string szEncryptedEmailAddress = string.Empty;
                string szEncryptedPassWord = string.Empty;
                string szEncryptedRealName = string.Empty;
                string szEncryptedAccess = string.Empty;
                string szEncryptedCompany = string.Empty;
                string szEncryptedAddressLine1 = string.Empty;
                string szEncryptedAddressLine2 = string.Empty;
                string szEncryptedPostCode  = string.Empty;
                string szEncryptedCountyState = string.Empty;
                string szEncryptedCountryRegion = string.Empty;
                string szEncryptedTelephoneNumber = string.Empty;
                string szEncryptedMobileNumber = string.Empty;
                Encryption.Encryption.Encrypt (szEmailAddress, ref szEncryptedEmailAddress);
                // Unlike EditUserRecord, no length test is made here: the password is always
                // passed through EncryptPassword, so callers must pass it in plain text.
                Encryption.Encryption.EncryptPassword(szPassWord, ref szEncryptedPassWord);
                Encryption.Encryption.Encrypt       (szRealName, ref szEncryptedRealName);
                Encryption.Encryption.Encrypt       (szAccess, ref szEncryptedAccess);
                Encryption.Encryption.Encrypt       (szCompany, ref szEncryptedCompany);
                Encryption.Encryption.Encrypt       (szAddressLine1, ref szEncryptedAddressLine1);
                Encryption.Encryption.Encrypt       (szAddressLine2, ref szEncryptedAddressLine2);
                Encryption.Encryption.Encrypt       (szPostCode, ref szEncryptedPostCode);
                Encryption.Encryption.Encrypt       (szCountyState, ref szEncryptedCountyState);
                Encryption.Encryption.Encrypt       (szCountryRegion, ref szEncryptedCountryRegion);
                Encryption.Encryption.Encrypt       (szTelephoneNumber, ref szEncryptedTelephoneNumber);
                Encryption.Encryption.Encrypt       (szMobileNumber, ref szEncryptedMobileNumber);
                nRet = mWebService.DeleteUserRecord (nID,
                                                     szEncryptedEmailAddress, 
                                                     szEncryptedPassWord, 
                                                     szEncryptedRealName,
                                                     szEncryptedAccess, 
                                                     szEncryptedCompany, 
                                                     szEncryptedAddressLine1,
                                                     szEncryptedAddressLine2, 
                                                     szEncryptedPostCode, 
                                                     szEncryptedCountyState, 
                                                     szEncryptedCountryRegion,
                                                     szEncryptedTelephoneNumber, 
                                                     szEncryptedMobileNumber);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.DeleteUserRecord",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }
        /// <summary>
        /// Updates a user by ID. It validates like DeleteUserRecord, but it accepts a password that
        /// is already encrypted, judged only by its length, and passes it through unchanged.
        /// </summary>
        public Int32 EditUserRecord(Int32 nID, 
                                    string szEmailAddress, 
                                    string szPassWord, 
                                    string szRealName,
                                    string szAccess, 
                                    string szCompany, 
                                    string szAddressLine1,
                                    string szAddressLine2, 
                                    string szPostCode, 
                                    string szCountyState, 
                                    string szCountryRegion,
                                    string szTelephoneNumber, 
                                    string szMobileNumber,
                                    ref string szError)
        {
            if (nID < 0 ||
                DataValidation.DataValidation.IsUsernameValid(szEmailAddress)  == false ||
                DataValidation.DataValidation.IsPasswordValid(szPassWord)  == false ||
                string.IsNullOrEmpty(szRealName)    ||
                string.IsNullOrEmpty(szAccess)      ||
                string.IsNullOrEmpty(szCompany)     ||
                string.IsNullOrEmpty(szAddressLine1)||
                string.IsNullOrEmpty(szPostCode)    ||
                string.IsNullOrEmpty(szCountyState) ||
                string.IsNullOrEmpty(szCountryRegion))
            {
                szError = "Illegal User Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                string szEncryptedEmailAddress = string.Empty;
                string szEncryptedPassWord = string.Empty;
                string szEncryptedRealName = string.Empty;
                string szEncryptedAccess = string.Empty;
                string szEncryptedCompany = string.Empty;
                string szEncryptedAddressLine1 = string.Empty;
                string szEncryptedAddressLine2 = string.Empty;
                string szEncryptedPostCode  = string.Empty;
                string szEncryptedCountyState = string.Empty;
                string szEncryptedCountryRegion = string.Empty;
                string szEncryptedTelephoneNumber = string.Empty;
                string szEncryptedMobileNumber = string.Empty;
                Encryption.Encryption.Encrypt(szEmailAddress, ref szEncryptedEmailAddress);
                // A password under 64 characters is encrypted here. A 64-character or longer value
                // is sent as given, so an already encrypted value read back from the service can
                // be returned without being encrypted a second time. For example, a 10-character
                // password is encrypted, while a 64-character string is sent verbatim.
                if (szPassWord.Length < 64)
                {
                    Encryption.Encryption.EncryptPassword(szPassWord, ref szEncryptedPassWord);
                }
                else
                {
                    // A long value must still have passed IsPasswordValid above to reach this
                    // branch.
                    szEncryptedPassWord = szPassWord;
                }
                Encryption.Encryption.Encrypt       (szRealName, ref szEncryptedRealName);
                Encryption.Encryption.Encrypt       (szAccess, ref szEncryptedAccess);
                Encryption.Encryption.Encrypt       (szCompany, ref szEncryptedCompany);
                Encryption.Encryption.Encrypt       (szAddressLine1, ref szEncryptedAddressLine1);
                Encryption.Encryption.Encrypt       (szAddressLine2, ref szEncryptedAddressLine2);
                Encryption.Encryption.Encrypt       (szPostCode, ref szEncryptedPostCode);
                Encryption.Encryption.Encrypt       (szCountyState, ref szEncryptedCountyState);
                Encryption.Encryption.Encrypt       (szCountryRegion, ref szEncryptedCountryRegion);
                Encryption.Encryption.Encrypt       (szTelephoneNumber, ref szEncryptedTelephoneNumber);
                Encryption.Encryption.Encrypt       (szMobileNumber, ref szEncryptedMobileNumber);
                nRet = mWebService.EditUserRecord(nID, 
                                                  szEncryptedEmailAddress, 
                                                  szEncryptedPassWord, 
                                                  szEncryptedRealName,
                                                  szEncryptedAccess, 
                                                  szEncryptedCompany, 
                                                  szEncryptedAddressLine1,
                                                  szEncryptedAddressLine2, 
                                                  szEncryptedPostCode, 
                                                  szEncryptedCountyState, 
                                                  szEncryptedCountryRegion,
                                                  szEncryptedTelephoneNumber, 
                                                  szEncryptedMobileNumber);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.EditUserRecord(1)",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }

        /// <summary>
        /// Changes a user identified by the old e-mail and password pair. Both pairs must pass
        /// DataValidation, and the old password gets the same 64-character pass-through as
        /// EditUserRecord.
        /// </summary>
        public Int32 EditUserRecord2 (string szOldEmailAddress, 
                                      string szOldPassWord, 
                                      string szNewEmailAddress, 
                                      string szNewPassWord, 
                                      string szRealName,
                                      string szAccess, 
                                      string szCompany, 
                                      string szAddressLine1,
                                      string szAddressLine2, 
                                      string szPostCode, 
                                      string szCountyState, 
                                      string szCountryRegion,
                                      string szTelephoneNumber, 
                                      string szMobileNumber,
                                      ref string szError)
        {
            // All four credential checks and the seven non-empty checks must pass before any
            // encryption starts.
            if (DataValidation.DataValidation.IsUsernameValid (szOldEmailAddress)  == false ||
                DataValidation.DataValidation.IsPasswordValid (szOldPassWord)  == false ||
                DataValidation.DataValidation.IsUsernameValid (szNewEmailAddress)  == false ||
                DataValidation.DataValidation.IsPasswordValid (szNewPassWord)  == false ||
                string.IsNullOrEmpty(szRealName)    ||
                string.IsNullOrEmpty(szAccess)      ||
                string.IsNullOrEmpty(szCompany)     ||
                string.IsNullOrEmpty(szAddressLine1)||
                string.IsNullOrEmpty(szPostCode)    ||
                string.IsNullOrEmpty(szCountyState) ||
                string.IsNullOrEmpty(szCountryRegion))
            {
                szError = "Illegal User Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                string szEncryptedOldEmailAddress = string.Empty;
                string szEncryptedOldPassWord = string.Empty;
                string szEncryptedNewEmailAddress = string.Empty;
                string szEncryptedNewPassWord = string.Empty;
                string szEncryptedRealName = string.Empty;
                string szEncryptedAccess = string.Empty;
                string szEncryptedCompany = string.Empty;
                string szEncryptedAddressLine1 = string.Empty;
                string szEncryptedAddressLine2 = string.Empty;
                string szEncryptedPostCode  = string.Empty;
                string szEncryptedCountyState = string.Empty;
                string szEncryptedCountryRegion = string.Empty;
                string szEncryptedTelephoneNumber = string.Empty;
                string szEncryptedMobileNumber = string.Empty;
                Encryption.Encryption.Encrypt(szOldEmailAddress, ref szEncryptedOldEmailAddress);
                // Only the old password may arrive already encrypted; at 64 characters or more it
                // is sent as received.
                if (szOldPassWord.Length < 64)
                {
                    Encryption.Encryption.EncryptPassword(szOldPassWord, ref szEncryptedOldPassWord);
                }
                else
                {
                    szEncryptedOldPassWord = szOldPassWord;
                }

                Encryption.Encryption.Encrypt(szNewEmailAddress, ref szEncryptedNewEmailAddress);
                // The new password is always encrypted, so it must be given in plain text whatever
                // its length.
                Encryption.Encryption.EncryptPassword(szNewPassWord, ref szEncryptedNewPassWord);
                Encryption.Encryption.Encrypt       (szRealName, ref szEncryptedRealName);
                Encryption.Encryption.Encrypt       (szAccess, ref szEncryptedAccess);
                Encryption.Encryption.Encrypt       (szCompany, ref szEncryptedCompany);
                Encryption.Encryption.Encrypt       (szAddressLine1, ref szEncryptedAddressLine1);
                Encryption.Encryption.Encrypt       (szAddressLine2, ref szEncryptedAddressLine2);
                Encryption.Encryption.Encrypt       (szPostCode, ref szEncryptedPostCode);
                Encryption.Encryption.Encrypt       (szCountyState, ref szEncryptedCountyState);
                Encryption.Encryption.Encrypt       (szCountryRegion, ref szEncryptedCountryRegion);
                Encryption.Encryption.Encrypt       (szTelephoneNumber, ref szEncryptedTelephoneNumber);
                Encryption.Encryption.Encrypt       (szMobileNumber, ref szEncryptedMobileNumber);
                nRet = mWebService.EditUserRecord2(szEncryptedOldEmailAddress,
                                                  szEncryptedOldPassWord,
                                                  szEncryptedNewEmailAddress, 
                                                  szEncryptedNewPassWord, 
                                                  szEncryptedRealName,
                                                  szEncryptedAccess, 
                                                  szEncryptedCompany, 
                                                  szEncryptedAddressLine1,
                                                  szEncryptedAddressLine2, 
                                                  szEncryptedPostCode, 
                                                  szEncryptedCountyState, 
                                                  szEncryptedCountryRegion,
                                                  szEncryptedTelephoneNumber, 
                                                  szEncryptedMobileNumber);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.EditUserRecord(2)",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }
        /// <summary>
        /// Looks a user up by e-mail and password and returns the stored fields decrypted into the
        /// caller's ref parameters. nID is written directly by the proxy. The e-mail and password
        /// themselves are not returned.
        /// </summary>
        public Int32 GetUserRecord(string szEmailAddress, 
                                   string szPassWord, 
                                   ref Int32 nID,
                                   ref string szRealName, 
                                   ref string szAccess, 
                                   ref string szCompany, 
                                   ref string szAddressLine1,
                                   ref string szAddressLine2, 
                                   ref string szPostCode, 
                                   ref string szCountyState, 
                                   ref string szCountryRegion,
                                   ref string szTelephoneNumber, 
                                   ref string szMobileNumber,
                                   ref string szError)
        {
            // Only the credentials are validated, because every other parameter is an output.
            if (DataValidation.DataValidation.IsUsernameValid (szEmailAddress) == false ||
                DataValidation.DataValidation.IsPasswordValid (szPassWord) == false)
            {
                szError = "Illegal User Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                string szEncryptedEmailAddress = string.Empty;
                string szEncryptedPassWord = string.Empty;
                string szEncryptedRealName = string.Empty;
                string szEncryptedAccess = string.Empty;
                string szEncryptedCompany = string.Empty;
                string szEncryptedAddressLine1 = string.Empty;
                string szEncryptedAddressLine2 = string.Empty;
                string szEncryptedPostCode = string.Empty;
                string szEncryptedCountyState = string.Empty;
                string szEncryptedCountryRegion = string.Empty;
                string szEncryptedTelephoneNumber = string.Empty;
                string szEncryptedMobileNumber = string.Empty;
                Encryption.Encryption.Encrypt(szEmailAddress, ref szEncryptedEmailAddress);
                // The cut-off here is 45 characters: a password longer than 45 is treated as
                // already encrypted and sent as it is, while 45 or fewer is encrypted first. For
                // example, a 50-character value is passed through unchanged.
                if (szPassWord.Length > 45)
                {
                    szEncryptedPassWord = szPassWord;
                }
                else
                {
                    Encryption.Encryption.EncryptPassword(szPassWord, ref szEncryptedPassWord);
                }

                // Every field goes by ref, so the proxy fills the encrypted locals, which start
                // empty, with the stored values.
                nRet = mWebService.GetUserRecord(ref szEncryptedEmailAddress,
                                                  ref szEncryptedPassWord,
                                                  ref nID,
                                                  ref szEncryptedRealName,
                                                  ref szEncryptedAccess,
                                                  ref szEncryptedCompany,
                                                  ref szEncryptedAddressLine1,
                                                  ref szEncryptedAddressLine2,
                                                  ref szEncryptedPostCode,
                                                  ref szEncryptedCountyState,
                                                  ref szEncryptedCountryRegion,
                                                  ref szEncryptedTelephoneNumber,
                                                  ref szEncryptedMobileNumber);
                // Decryption runs whatever nRet the service returned. When nothing matched, each
                // output receives whatever Decrypt makes of the value the proxy left in its
                // encrypted local.
                Ralbevan.Encryption.Decrypt(szEncryptedRealName, ref szRealName);
                Ralbevan.Encryption.Decrypt(szEncryptedAccess, ref szAccess);
                Ralbevan.Encryption.Decrypt(szEncryptedCompany, ref szCompany);
                Ralbevan.Encryption.Decrypt(szEncryptedAddressLine1, ref szAddressLine1);
                Ralbevan.Encryption.Decrypt(szEncryptedAddressLine2, ref szAddressLine2);
                Ralbevan.Encryption.Decrypt(szEncryptedPostCode, ref szPostCode);
                Ralbevan.Encryption.Decrypt(szEncryptedCountyState, ref szCountyState);
                Ralbevan.Encryption.Decrypt(szEncryptedCountryRegion, ref szCountryRegion);
                Ralbevan.Encryption.Decrypt(szEncryptedTelephoneNumber, ref szTelephoneNumber);
                Ralbevan.Encryption.Decrypt(szEncryptedMobileNumber, ref szMobileNumber);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.GetUserRecord", ex);
                szError = "Unable to communicate with RD Manager web Service";
                Dispose();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }  
        /// <summary>
        /// Searches every user row for one whose decrypted e-mail equals szUserName, and copies
        /// that row's column 2, as stored and still undecrypted, into key. It returns 0 on a match
        /// and otherwise the fetch result, or -1 when no proxy exists.
        /// </summary>
        public Int32 GetPassword(string szUserName, ref string key)
        {
            // Starts at the WS_ERROR value, so a missing proxy or an exception before the fetch
            // returns -1.
            Int32 nRet = -1;
            try
            {
                DataTable dt = new DataTable();
                dt.TableName = "T_USER";
                // With no proxy, dt stays empty, the loop below does nothing and -1 is returned
                // without any exception.
                if (mWebService != null)
                    nRet = mWebService.GetAllUserRecords(ref dt);
                string szEmail = "";
                foreach (DataRow dr in dt.Rows)
                {
                    szEmail = "";
                    // Column 1 holds the encrypted e-mail address; it is decrypted into szEmail
                    // for comparison.
                    Ralbevan.Encryption.Decrypt(dr[1].ToString(),ref szEmail);
                    // A two-argument string.Compare is case-sensitive, so "Ann@x" does not match
                    // "ann@x" here, unlike in UserNameExists.
                    if (string.Compare(szUserName, szEmail) == 0)
                    {
                        // key receives the raw stored value, and only the first matching row
                        // counts because of the break.
                        key = dr[2].ToString();
                        nRet = 0;
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.GetPassword",ex);
                Dispose ();
            }

            return (nRet);
        }

        /// <summary>
        /// Fetches all users, then decrypts in place every column from index 1 on except column 2.
        /// The caller's table therefore holds readable text everywhere but in column 0, which is
        /// untouched, and column 2, which stays as stored.
        /// </summary>
        public Int32 GetAllUserRecords(ref DataTable dataTable,
                                       ref string szError)
        {
            Int32 nRet = 0;


            try
            {
                nRet = mWebService.GetAllUserRecords(ref dataTable);
                // Runs only after a successful fetch; an exception during decryption is caught
                // below, so some rows may already be decrypted when WS_ERROR is returned.
                foreach (DataRow dr in dataTable.Rows)
                {
                    string szValue = string.Empty;
                    // Starting at 1 skips column 0. For a row with 5 columns, indices 1, 3 and 4
                    // are decrypted and 2 is copied as it is.
                    for(int i = 1; i < dr.ItemArray.Length; i++)
                    {
                        szValue = string.Empty;
                        // Column 2 is excluded, which matches GetPassword reading that column raw.
                        if (i != 2)
                            Ralbevan.Encryption.Decrypt(dr[i].ToString(), ref szValue);
                        else
                            szValue = dr[i].ToString();
                        // Writes a string back into the cell, which needs the column to accept a
                        // string value; a column of another type would throw here and end in the
                        // catch.
                        dr[i] = szValue;
                    }//for
                }//foreach
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.GetAllUserRecords",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }
        #endregion
        #region Exists
        /// <summary>
        /// Reports whether the credentials stored in the registry match a user on the service. Any
        /// missing registry value or failure gives false, and the status code from UserExists is
        /// discarded.
        /// </summary>
        public bool RegisteredUserExists ()
        {
            try
            {
                bool bExists = false;
                string szEmailAddress = string.Empty;
                string szPassWord = string.Empty;

                // if we can't get the registry values we can't match anyway
                if (FSMRegistry.FSMRegistry.Instance.GetUsername (ref szEmailAddress) == false)
                {
                    // A missing username means there is nothing to match, so the service is never
                    // contacted.
                    return (false);
                }
                // Same early exit for the password; both values must be read before the lookup.
                if (FSMRegistry.FSMRegistry.Instance.GetPassword (ref szPassWord) == false)
                {
                    return (false);
                }

                // The error text from UserExists goes into this local and is dropped, so callers
                // see only the boolean.
                string szError = string.Empty;
                // If validation fails inside UserExists, bExists keeps its initial false, so
                // invalid stored credentials also give false.
                UserExists (szEmailAddress,
                            szPassWord, 
                            ref bExists, 
                            ref szError);
                return (bExists);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.RegisteredUserExists",ex);
                Dispose ();
                return (false);
            }
        }
        /// <summary>
        /// Asks the service whether an e-mail and password pair exists. Both are validated, then
        /// encrypted, and the password is always passed through EncryptPassword with no length
        /// test, so it must be plain text.
        /// </summary>
        public Int32 UserExists(string szEmailAddress,
                                string szPassWord, 
                                ref bool bExists, 
                                ref string szError)
        {
            // On a validation failure bExists is left as the caller passed it; only the exception
            // path forces it to false.
            if (DataValidation.DataValidation.IsUsernameValid(szEmailAddress) == false ||
                DataValidation.DataValidation.IsPasswordValid(szPassWord) == false)
            {
                szError = "Illegal User Record";
                return (WebServiceInterface.WS_ERROR);
            }

            Int32 nRet = 0;
            try
            {
                string szEncryptedEmailAddress = string.Empty;
                string szEncryptedPassWord = string.Empty;
                Encryption.Encryption.Encrypt(szEmailAddress, ref szEncryptedEmailAddress);
                // Matching depends on this producing the same output as the EncryptPassword call
                // in AddUserRecord for the same input.
                Encryption.Encryption.EncryptPassword(szPassWord, ref szEncryptedPassWord);

                // The answer comes back through bExists; nRet is the proxy's separate status code.
                nRet = mWebService.UserExists(szEncryptedEmailAddress, 
                                              szEncryptedPassWord,
                                              ref bExists);
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.UserExists",ex);
                szError = "Unable to communicate with FS Manager Web Service";
                Dispose ();
                // Cleared after Dispose so that a failed lookup never reads as a match.
                bExists = false;
                return (WebServiceInterface.WS_ERROR);
            }

            return (nRet);
        }
        /// <summary>
        /// Checks whether any stored user's decrypted e-mail matches szUserName, ignoring case. It
        /// downloads and decrypts the whole user table on each call.
        /// </summary>
        public Int32 UserNameExists(string szUserName, 
                         ref bool bExists)
        {
            Int32 nRet = 0;

            try
            {
                // Set first, so bExists is false on every path unless a match is found, including
                // after an exception.
                bExists = false;
                // Named before the fetch, because DataTable serialisation through the proxy needs
                // a table name.
                DataTable dt = new DataTable();
                dt.TableName = "T_USER";
                // Unlike GetPassword, there is no null check on the proxy, so a missing proxy
                // throws, is caught below, and ends with a return of 0.
                nRet = mWebService.GetAllUserRecords(ref dt);
                string szEmail = string.Empty;
                foreach (DataRow dr in dt.Rows)
                {
                    szEmail = "";
                    Ralbevan.Encryption.Decrypt(dr[1].ToString(),ref szEmail);
                    // The third argument, true, makes the comparison ignore case, so "Ann@x"
                    // matches "ann@x". The loop stops at the first match.
                    if (string.Compare(szUserName, szEmail, true) == 0)
                    {
                        bExists = true;
                        break;
                    }
                }   
            }
            catch (Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("WebServiceInterface.UserNameExists",ex);
                Dispose ();
            }
            // On success this is the fetch's status code; if the fetch threw, nRet was never
            // assigned from it and stays 0, with only the log showing the failure.
            return (nRet);
        }
        #endregion
    }
}
