namespace Ralbevan
{   
    /// <summary>
    /// Holds the notification types for base folder changes. A publisher owns a
    /// BaseFolderUpdateEvent, subscribers attach to its NewBaseFolder event, and each call to
    /// FireEvent hands the new path to every handler in the order they were attached. Raising with
    /// no subscribers does nothing, and a handler that throws stops the handlers after it and
    /// passes the exception back to the caller of FireEvent.
    /// </summary>
    public class BaseFolderUpdate
    {
        //This is a class which we can derive from EventArgs. Generally 
        //this is named as the "class whose event is being fired" + EventArgs
        public class BaseFolderUpdateArgs : System.EventArgs
        {

            //This is a variable which one registering this event will
            //be able to access.
            public string CurrValue;

            //Constructor
            public BaseFolderUpdateArgs(string CurrValue)
            {
                //Assign the value to the local variable.
                this.CurrValue = CurrValue;
            }
        }
        //Delegate Declaration
        public delegate void BaseFolderUpdateHandler (object source, BaseFolderUpdateArgs e);

        //This is a class where event will be defined
        public class BaseFolderUpdateEvent
        {
            //The Variable to be tracked is defined here which is optional
            //We only need to fire the event. So we have only the even
            //defined here.

            //Define an Event based on the above Delegate

            public event BaseFolderUpdateHandler NewBaseFolder;

            //FireEvent method to fire the event when something occurs
            public void FireEvent(string CurrValue)
            {
                //check if the event is null which means no one is registered
                //with the event
                if (NewBaseFolder != null)
                {
                    //Populate the EventArgs i.e BaseFolderUpdateArgs using the
                    //passed parameter CurrValue
                    BaseFolderUpdateArgs baseFolderUpdateArgs = new BaseFolderUpdateArgs(CurrValue);

                    //Fire the Event
                    NewBaseFolder(this, baseFolderUpdateArgs);
                }
            }
        }
    }
}
