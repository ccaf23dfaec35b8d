/*
 * Provides a DataGridView whose Delete key moves the current cell to the right instead of running
 * the grid's default Delete handling. Also provides a CollectionBase-backed list of ComboBox
 * controls that are created on and removed from a host Form. Each box made by AddNewComboBox is
 * stacked vertically, tagged with its 1-based position and wired to ClickHandler, which turns a
 * click into a ComboBoxEventArgs carrying that tag. The host form must be set, by constructor or
 * SetHost, before boxes are added or removed. HostedComboBoxArray overrides ClickHandler so that
 * clicks raise ItemChanged instead of Event.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using Ralbevan;

namespace Ralbevan
{
    /*! \class CustomDataGridView CustomControls.cs "CustomControls.cs"
        \% This is used to allow for users to select new rows while in edit mode in a DataGridView. 
    */
    public class CustomDataGridView : DataGridView
    {
        public CustomDataGridView()
            : base()
        {
        }

        /// <summary>
        /// Handles keys that reach the grid as dialog keys, which includes keys pressed while a
        /// cell is in edit mode, so Delete there moves to the next cell instead of reaching the
        /// editor.
        /// </summary>
        [System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.LinkDemand, Window = System.Security.Permissions.UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogKey(Keys keyData)
        {
	        // Masking with KeyCode drops Shift, Ctrl and Alt, so every Delete combination is
	        // redirected, while the unmasked keyData is still passed on to ProcessRightKey.
	        Keys key = (keyData & Keys.KeyCode);
        	
	        if (key == Keys.Delete)
	        {
		        return ProcessRightKey(keyData);
	        }
	        return base.ProcessDialogKey(keyData);
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
	        // Same redirection for the path where the grid itself processes the key, so Delete
	        // reaches the base handling on neither path.
	        if (e.KeyCode == Keys.Delete)
	        {
		        return ProcessRightKey(e.KeyData);
	        }
	        return base.ProcessDataGridViewKey(e);
        }
    }

    /*! \class ComboBoxArray CustomControls.cs "CustomControls.cs"
        \% This class holds an array/list of comboboxes and handles adding and removing them from a parent form.        
    */
    public class ComboBoxArray : CollectionBase
    {
        public event ComboBoxArrayHandler Event;
        /// <summary>
        /// Tag text of the most recently clicked box, set by ClickHandler.
        /// </summary>
        public string mString;

        CaldeRex sdk;
        Form form; //!< Main GUI Form to add/remove controls.

        public ComboBoxArray(Form host)
            : base()
        {
            sdk = CaldeRex.Instance;
            form = host;
        }

        /// <summary>
        /// Leaves form null, so SetHost must be called before AddNewComboBox, Remove or RemoveAll,
        /// which all use form.
        /// </summary>
        public ComboBoxArray()
            : base()
        {
            sdk = CaldeRex.Instance;
        }

        ~ComboBoxArray()
        {
        }

        public void SetHost(Form host)
        {
            form = host;
        }

        public ComboBox this[int Index]
        {
            get
            {
                return (ComboBox)List[Index];
            }
        }

        public ComboBox AddNewComboBox()
        {
            ComboBox cb = new ComboBox();
            // The box is added to the list first, so Count below already includes it.
            int itemNum = List.Add(cb);
            form.Controls.Add(cb);
            // Example: the first box gets Top 25 and Tag 1, and the third gets Top 75 and Tag 3;
            // Left is always 100.
            cb.Top = this.Count * 25;
            cb.Left = 100;
            cb.Tag = this.Count;
            cb.Text = string.Empty;
            // ClickHandler is virtual, so a subclass override is the method this subscription
            // calls.
            cb.Click += new EventHandler(ClickHandler);

            return cb;
        }

        public void Remove()
        {
            // Takes the most recently added box off both the form and the list, and does nothing
            // when the list is empty.
            if (this.Count > 0)
            {
                form.Controls.Remove(this[this.Count - 1]);
                this.List.RemoveAt(this.Count - 1);
            }
        }

        public void RemoveAll()
        {
            // Removes from the end on each pass, so the index always points at an existing item.
            while (Count > 0)
            {
                form.Controls.Remove(this[this.Count - 1]);
                this.List.RemoveAt(this.Count - 1);
            }
        }

        public void FireEvent(ComboBoxEventArgs e)
        {
            if (null != Event)
            {
                Event(this, e);
            }
        }

        public virtual void ClickHandler(object sender, EventArgs e)
        {
            // Tag holds the Count value set in AddNewComboBox, so the id is the box's 1-based
            // position as text.
            mString = ((ComboBox)sender).Tag.ToString();
            ComboBoxEventArgs args = new ComboBoxEventArgs();
            args.m_id = mString;
            this.FireEvent(args);
        }

    } //!< \class ComboBoxArray

} //!< \namespace Ralbevan

namespace Support
{
    class HostedComboBoxArray : ComboBoxArray
    {
        public event ComboBoxArrayHandler ItemChanged;
        public string SelectedTag;

        CaldeRex sdk;
        readonly Form form; //!< Main GUI Form to add/remove controls.

        public HostedComboBoxArray(Form host)
            : base()
        {
            // Stores the host both in its own field and, through SetHost, in the base, so that
            // base AddNewComboBox can add to the form. It then creates the first box at Top 25
            // with Tag 1.
            sdk = CaldeRex.Instance;
            form = host;
            SetHost(host);
            ComboBox cb = AddNewComboBox();
        }

        public void RaiseItemChanged(ComboBoxEventArgs e)
        {
            if (null != ItemChanged)
            {
                ItemChanged(this, e);
            }
        }

        /// <summary>
        /// Replaces the base handler, so clicks on these boxes set SelectedTag and raise
        /// ItemChanged, while the base Event and mString are left untouched.
        /// </summary>
        public override void ClickHandler(object sender, EventArgs e)
        {
            SelectedTag = ((ComboBox)sender).Tag.ToString();
            ComboBoxEventArgs args = new ComboBoxEventArgs();
            args.m_id = SelectedTag;
            this.RaiseItemChanged(args);
        }

    } //!< \class HostedComboBoxArray

} //!< \namespace Support
