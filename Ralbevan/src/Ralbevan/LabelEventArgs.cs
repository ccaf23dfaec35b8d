/*
 * Event data for a label click, holding the clicked label's Tag text.
 */
using System;

namespace Ralbevan
{
    public class LabelEventArgs:EventArgs
    {
        public string m_id;

        public LabelEventArgs()   //constructor
        {
        }
    }
}
