/*
 * Event data for MyHandler1 and MyHandler2, holding one string m_id, with only the default
 * constructor.
 */
using System;

namespace Ralbevan
{
    public class PictEventArgs : System.EventArgs
    {
        public string m_id;
    }
}
