/*
 * Keeps a list of picture boxes shown on one form and turns their clicks into selection events.
 * AddPicture creates each box, adds it to both the list and the form, stacks it vertically and
 * tags it with its 1-based position. A click stores that tag in SelectedId, fires ClickNotifier
 * and then the Clicked subscribers. A double click stores the tag and raises only DoubleClicked.
 * The constructor adds the first picture, so a new collection starts with one box.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using Ralbevan;
namespace Support
{
	internal class PictureStripCollection : System.Collections.CollectionBase
	{
        public PictureStripCollection(Form f)
        {
            theDoc = CaldeRex.Instance;
            // The form must be stored before AddPicture runs, because AddPicture adds the new box
            // to this form's controls.
            m_frm = f;
            PictureBox p = AddPicture();
        }
        public event MyHandler1 Clicked
        {
            add
            {
                // Lock-free subscribe: read the current delegate, combine it with the new handler,
                // and publish the result only if no other thread changed the field in between.
                // Otherwise the loop retries with the fresh value.
                MyHandler1 stateHandler;
                MyHandler1 initialStateHandler;
                do
                {
                    initialStateHandler = mMyHandler1;
                    MyHandler1 newStateHandler = (MyHandler1)System.Delegate.Combine(initialStateHandler, value);
                    stateHandler = System.Threading.Interlocked.CompareExchange
                                   <MyHandler1>(ref mMyHandler1, newStateHandler, initialStateHandler);
                } while (stateHandler != initialStateHandler);
            }
            remove
            {
                MyHandler1 stateHandler;
                MyHandler1 initialStateHandler;
                do
                {
                    initialStateHandler = mMyHandler1;
                    // Same retry loop as add, but it removes the handler. Delegate.Remove yields
                    // null once the last handler is gone.
                    MyHandler1 newStateHandler = (MyHandler1)System.Delegate.Remove(initialStateHandler, value);
                    stateHandler = System.Threading.Interlocked.CompareExchange
                                   <MyHandler1>(ref mMyHandler1, newStateHandler, initialStateHandler);
                } while (stateHandler != initialStateHandler);
            }
        }
        public event MyHandler2 DoubleClicked
        {
            add
            {
                MyHandler2 stateHandler;
                MyHandler2 initialStateHandler;
                do
                {
                    initialStateHandler = mMyHandler2;
                    MyHandler2 newStateHandler = (MyHandler2)System.Delegate.Combine(initialStateHandler, value);
                    stateHandler = System.Threading.Interlocked.CompareExchange
                                   <MyHandler2>(ref mMyHandler2, newStateHandler, initialStateHandler);
                } while (stateHandler != initialStateHandler);
            }
            remove
            {
                MyHandler2 stateHandler;
                MyHandler2 initialStateHandler;
                do
                {
                    initialStateHandler = mMyHandler2;
                    MyHandler2 newStateHandler = (MyHandler2)System.Delegate.Remove(initialStateHandler, value);
                    stateHandler = System.Threading.Interlocked.CompareExchange
                                   <MyHandler2>(ref mMyHandler2, newStateHandler, initialStateHandler);
                } while (stateHandler != initialStateHandler);
            }
        }

        public void RaiseClicked(PictEventArgs e)
        {
            // The null check matters because invoking a delegate field with no subscribers would
            // throw.
            if (mMyHandler1 != null) 
            {
                mMyHandler1(this, e); 
            }
        }

        public void RaiseDoubleClicked(PictEventArgs e)
        {
            if (mMyHandler2 != null)
            {
                mMyHandler2(this, e);
            }
        }
        public PictureBox this[int index]
		{
			get
			{
				return ((PictureBox)(List[index]));
			}
		}
        public PictureBox AddPicture()
		{
			PictureBox p = new PictureBox();
			int nCnt = List.Add(p);
            m_frm.Controls.Add(p);
            // Count already includes the new box at this point. So the first box gets Top 25 and
            // Tag 1, and the second gets Top 50 and Tag 2.
            p.Top = (this.Count) * 25;
            p.Left = 100;
            p.Tag = this.Count;
            p.Text = EmbeddedStrings.ReadPackedString(72598) + (this.Count);
			p.Click += new EventHandler (OnPictureClick);
			p.DoubleClick += new EventHandler(OnPictureDoubleClick);


            return (p);
		}
		public void RemoveLast()
		{
			// On an empty collection nothing happens. Otherwise the box leaves the form before it
			// leaves the list.
			if (this.Count > 0) 
			{
				PictureBox p = this[this.Count-1];
                m_frm.Controls.Remove(p);
                List.RemoveAt(this.Count - 1);
			}
		}

        public void RemoveAll()
        {
            // Works from the end, so each index read stays valid as Count shrinks.
            while (this.Count > 0)
            {
                PictureBox p = this[this.Count - 1];
                m_frm.Controls.Remove(p);
                List.RemoveAt(this.Count - 1);
            }
        }

        public void OnPictureClick (object sender, EventArgs e)
		{
            string sPath = ((PictureBox)sender).Tag.ToString();
			// The tag set in AddPicture becomes the id passed to listeners, for example "2" for
			// the second box. ClickNotifier fires before the Clicked subscribers.
			SelectedId = ((PictureBox)sender).Tag.ToString();
            ClickNotifier.FireEvent(SelectedId);
            PictEventArgs args = new PictEventArgs();
            args.m_id = SelectedId;
            RaiseClicked(args);
		}

        public void OnPictureDoubleClick (object sender, EventArgs e)
		{
            string sPath = ((PictureBox)sender).Tag.ToString();
			SelectedId = ((PictureBox)sender).Tag.ToString();
            // Unlike a single click, a double click does not go through ClickNotifier.
            PictEventArgs args = new PictEventArgs();
            args.m_id = SelectedId;
            RaiseDoubleClicked(args);
		}
		#region member variables....

        /// <summary>
        /// Backing fields for the two events, written only through the compare-and-swap loops
        /// above.
        /// </summary>
        private MyHandler1 mMyHandler1;
        private MyHandler2 mMyHandler2;
        public PictureClick.PictureClickEvent ClickNotifier;
		/// <summary>
		/// Tag of the last clicked or double-clicked box, as a string; null until the first click.
		/// </summary>
		public string SelectedId;
        CaldeRex theDoc;
        private readonly Form m_frm;
        #endregion
	}
}
