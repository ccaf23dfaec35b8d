/*
 * Event data for TextBoxArrayHandler, carrying one string m_id that starts null.
 */
using System;

namespace Ralbevan
{
    public class TextBoxEventArgs : System.EventArgs
    {
        public string m_id;
        public TextBoxEventArgs()
        {
        }
    }
}
