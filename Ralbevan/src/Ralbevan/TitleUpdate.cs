using System;
using System.Windows.Forms;


namespace Ralbevan
{
    /// <summary>
    /// A new event class that lets the calling method know about a change in the title of the HCA.
    /// </summary>
    public class TitleUpdate
    {
        /// <summary>
        /// The event arguments class
        /// </summary>
        public class TitleUpdateArgs : EventArgs
        {
            public string CurrValue;

            public TitleUpdateArgs(string CurrValue)
            {
                this.CurrValue = CurrValue;
            }
        }

        /// <summary>
        /// The event handler.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="e">The event arguments.</param>
        public delegate void TitleUpdateHandler(object source, TitleUpdateArgs e);

        /// <summary>
        /// The event class.
        /// </summary>
        public class TitleUpdateEvent
        {
            /// <summary>
            /// Kept private so outside code can only subscribe or unsubscribe; only FireEvent can
            /// raise it.
            /// </summary>
            private event TitleUpdateHandler _newTitle;

            /// <summary>
            /// Let us know of a new title.
            /// </summary>
            public event TitleUpdateHandler NewTitle
            {
                add { _newTitle += value; }
                remove { _newTitle -= value; }
            }

            /// <summary>
            /// Let me know when a value is updated.
            /// </summary>
            /// <param name="CurrValue">The new title.</param>
            public void FireEvent(string CurrValue)
            {
                // With no subscribers the field is null, and invoking it would throw
                // NullReferenceException.
                if (_newTitle != null)
                {
                    TitleUpdateArgs args = new TitleUpdateArgs(CurrValue);
                    // Handlers run synchronously on the caller's thread, in the order they
                    // subscribed; an exception from one stops the rest.
                    _newTitle(this, args);
                }
            }
        }
    }
}
