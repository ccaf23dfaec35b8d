using System.Threading;
using MelvoLin.WebServiceInterface;

namespace LordeVik
{
    /// <summary>
    /// Signs out when signed in; otherwise signs in with the user kept in the registry, when the
    /// internet can be reached and the web service knows that user. The form is then told
    /// through mInternetConnectionThreadFinished, which draws the new state.
    /// </summary>
    public class WebServiceConnectionThread
    {
        private ManualResetEvent mEventStop;
        private ManualResetEvent mEventStopped;
        private MainForm mForm;

        public WebServiceConnectionThread(ManualResetEvent eventStop, ManualResetEvent eventStopped, MainForm form)
        {
            mEventStop = eventStop;
            mEventStopped = eventStopped;
            mForm = form;
        }

        public void Run()
        {
            try
            {
                ConnectionManager.ConnectionManager manager = ConnectionManager.ConnectionManager.Instance;
                if (manager.MyWebServiceConnectionStatus == ConnectionManager.ConnectionManager.WebServiceConnectionStatus.Online)
                {
                    manager.MyWebServiceConnectionStatus = ConnectionManager.ConnectionManager.WebServiceConnectionStatus.Offline;
                }
                else
                {
                    string error = string.Empty;
                    bool signedIn = WebServiceInterface.Instance.TestInternetConnection(ref error) && WebServiceInterface.Instance.RegisteredUserExists();
                    manager.MyWebServiceConnectionStatus = signedIn
                        ? ConnectionManager.ConnectionManager.WebServiceConnectionStatus.Online
                        : ConnectionManager.ConnectionManager.WebServiceConnectionStatus.Offline;
                }
                mForm.Invoke(mForm.mInternetConnectionThreadFinished);
            }
            finally
            {
                mEventStopped.Set();
            }
        }
    }
}
