/*
 * Keeps an ordered list of labels placed on a host form and turns a click on any of them into an
 * Event that carries that label's Tag as a string. The host must be given through the constructor
 * or SetHost before AddNewLabel or Remove is called.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Support;

namespace Ralbevan
{
    public class LabelArray : CollectionBase
    {
        // Define an Event object(s)
        public event LabelArrayHandler Event;
        public string mString;
        Form cFormHost;
        CaldeRex cCaldeRex;

        public LabelArray(Form host)
        {
            cCaldeRex = CaldeRex.Instance;
            cFormHost = host;
        }

        public LabelArray()
        {
            cCaldeRex = CaldeRex.Instance;
        }

        public Label this[int Index]
        {
            get
            {
                return (Label)List[Index];
            }
        }

        public void SetHost(Form host)
        {
            cFormHost = host;
        }

        public Label AddNewLabel()
        {
            Label tempWin = new Label();
            int HorzPosn = List.Add(tempWin);
            cFormHost.Controls.Add(tempWin);
            // Count already includes the new label, so the first label gets Top 25 and Tag 1, and
            // the second gets Top 50 and Tag 2.
            tempWin.Top = Count * 25;
            tempWin.Left = 100;
            tempWin.Tag = Count;
            tempWin.Text = string.Empty;
            tempWin.Click += new EventHandler(ClickHandler);
            return tempWin;
        }

        ~LabelArray()
        {
        }

        /// <summary>
        /// Virtual so a derived list can raise its own event; the sender's Tag is the 1-based
        /// position set in AddNewLabel.
        /// </summary>
        public virtual void ClickHandler(System.Object sender, System.EventArgs e)
        {
            mString = ((Label)sender).Tag.ToString();
            // Trigger an event
            LabelEventArgs args = new LabelEventArgs();
            args.m_id = mString;
            FireEvent(args);
        }

        public void FireEvent(LabelEventArgs e)
        {
            if (Event != null)
            {
                Event(this, e);
            }
        }

        /// <summary>
        /// Removes only the last label, from both the form and the list, and does nothing when the
        /// list is empty.
        /// </summary>
        public void Remove()
        {
            if (Count > 0)
            {
                cFormHost.Controls.Remove(this[Count - 1]);
                List.RemoveAt(Count - 1);
            }
        }

        public void RemoveAll()
        {
            while (Count > 0)
            {
                cFormHost.Controls.Remove(this[Count - 1]);
                List.RemoveAt(Count - 1);
            }
        }
    }
}
