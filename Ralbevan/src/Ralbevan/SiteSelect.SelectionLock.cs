/*
 * Two event handlers turn both date pickers off or on, and each of them paints both site buttons
 * red.
 */
using System;
using System.Windows.Forms;
namespace Ralbevan
{
	public partial class SiteSelect: Form
	{
		private void LockSelection(object sender, EventArgs e)
		{
			// The sender and event arguments go unused, so either handler can be attached to any
			// standard event.
			FromDatePicker.Enabled=false;
			ToDatePicker.Enabled=false;
			SiteOneButton.BackColor=System.Drawing.Color.Red;
			SiteTwoButton.BackColor=System.Drawing.Color.Red;
		}
		private void UnlockSelection(object sender, EventArgs e)
		{
			FromDatePicker.Enabled=true;
			ToDatePicker.Enabled=true;
			SiteOneButton.BackColor=System.Drawing.Color.Red;
			SiteTwoButton.BackColor=System.Drawing.Color.Red;
		}
	}
}
