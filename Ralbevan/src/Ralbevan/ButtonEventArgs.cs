/*
 * Event data holding one string, m_id, which stays null until a sender assigns it.
 */
using System;

namespace Ralbevan
{
    public class ButtonEventArgs : System.EventArgs
    {
        public string m_id;
        public ButtonEventArgs()
        {
        }
    }
}
