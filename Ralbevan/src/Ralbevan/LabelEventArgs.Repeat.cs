/*
 * Event data for LabelArrayHandler, carrying one string m_id that the constructor leaves null.
 */
using System;

namespace Ralbevan
{
    public class LabelEventArgs : System.EventArgs
    {
        public string m_id;
        public LabelEventArgs()
        {
        }
    }
}
