/*
 * Defines an event carrying one integer, its handler delegate and a publisher; FireEvent wraps the
 * value in ReportUpdateArgs and raises Progress with the publisher as source.
 */
using System;
using System.Security.Permissions;
using System.Xml.Serialization;

namespace Ralbevan   
{
	public class ReportUpdate
	{
		public ReportUpdate()
		{

		}

		public class ReportUpdateArgs : EventArgs
		{
			public int CurrValue; 
			public ReportUpdateArgs(int CurrValue)
			{
				this.CurrValue = CurrValue;
			}
		}

		public delegate void ReportUpdateHandler(object source, ReportUpdateArgs e);

		public class ReportUpdateEvent
		{
			public event ReportUpdateHandler Progress;

			public ReportUpdateEvent()
			{
			}
			public void FireEvent(int CurrValue)
			{
				// With no subscribers Progress is null and invoking it would throw, so nothing is
				// raised then.
				if (Progress != null) 
				{
					ReportUpdateArgs ReportArgs = new ReportUpdateArgs ( CurrValue);
					Progress (this, ReportArgs);
				}
			}
		}
	}
}
