using System.Threading;
using MelvoLin.WebServiceInterface;

namespace LordeVik
{
    /// <summary>
    /// Tests the internet connection every few seconds and hands each result to the form, until
    /// the stop event is set; then sets the stopped event.
    /// </summary>
    public class InternetConnectionThread
    {
        private const int mPollInterval = 5000;

        private ManualResetEvent mEventStop;
        private ManualResetEvent mEventStopped;
        private MainForm mForm;

        public InternetConnectionThread(ManualResetEvent eventStop, ManualResetEvent eventStopped, MainForm form)
        {
            mEventStop = eventStop;
            mEventStopped = eventStopped;
            mForm = form;
        }

        public void Run()
        {
            try
            {
                do
                {
                    string error = string.Empty;
                    ConnectionManager.ConnectionManager.Instance.MyInternetConnectionStatus = WebServiceInterface.Instance.TestInternetConnection(ref error)
                        ? ConnectionManager.ConnectionManager.InternetConnectionStatus.Online
                        : ConnectionManager.ConnectionManager.InternetConnectionStatus.Offline;
                    mForm.Invoke(new MainForm.InternetConnectionThreadFinished(mForm.UpdateInternetConnectionStatus));
                }
                while (!mEventStop.WaitOne(mPollInterval));
            }
            finally
            {
                mEventStopped.Set();
            }
        }
    }
}
