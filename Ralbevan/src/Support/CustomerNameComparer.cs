/*
 * Orders customers by Name with string.CompareTo, for sorting collections of
 * Ralbevan.SiteSelect.Customer.
 */
using System;
using System.Collections.Generic;

namespace Support
{
	internal class CustomerNameComparer : IComparer<Ralbevan.SiteSelect.Customer>
	{
		public CustomerNameComparer()
		{
		}

		public int Compare(Ralbevan.SiteSelect.Customer Client1, Ralbevan.SiteSelect.Customer Client2)
		{
			string name1 = Client1.Name;
			string name2 = Client2.Name;
			return name1.CompareTo(name2);
		}
	}
}
