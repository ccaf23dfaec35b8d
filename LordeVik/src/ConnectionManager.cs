namespace LordeVik.ConnectionManager
{
    /// <summary>
    /// Keeps the internet state and the web service (signed in) state, shared by the form and its
    /// worker threads. Both start Offline.
    /// </summary>
    public class ConnectionManager
    {
        public enum WebServiceConnectionStatus { Offline, Online }
        public enum InternetConnectionStatus { Offline, Online }

        private static ConnectionManager mInstance = new ConnectionManager();

        public static ConnectionManager Instance
        {
            get { return mInstance; }
        }

        public WebServiceConnectionStatus MyWebServiceConnectionStatus { get; set; }
        public InternetConnectionStatus MyInternetConnectionStatus { get; set; }
    }
}
