/*
 * Event data carrying a single public string identifier, m_id.
 */
using System;

namespace Ralbevan
{
    public class PictEventArgs : EventArgs
    {
        public string m_id;
    }
}
