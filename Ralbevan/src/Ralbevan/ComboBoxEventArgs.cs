/*
 * Event data for ComboBoxArrayHandler, carrying one string m_id that starts null.
 */
using System;

namespace Ralbevan
{
    public class ComboBoxEventArgs : System.EventArgs
    {
        public string m_id;
        public ComboBoxEventArgs()
        {
        }
    }
}
