/*
 * Declares the records SiteSelect uses for customers, sites, surveys and observations, plus the
 * filters that decide which customers and surveys are listed. CheckDate keeps a survey only when
 * its date falls between the form's two refresh times. When a survey's date cannot be read,
 * CheckDate opens that survey's file in an editor dialog. CheckCustomerName matches customer names
 * against the client combo box text, and ClientComparer2 orders customers by name for sorting.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Security;
using System.DirectoryServices;
using System.Collections.Generic;

namespace Ralbevan
{
	/// <summary>
	/// Site Selection Form
	/// 
	/// Allows selection of any available survey (11m or standalone).
	/// </summary>
	public partial class SiteSelect : System.Windows.Forms.Form
	{
		/// <summary>
		/// V2.0.0.0
		/// </summary>
		private bool CheckDate( SiteSurvey siteSurveys )
		{
			// An empty date counts as out of range, so the survey is skipped without any prompt.
			if ( siteSurveys.sDate == string.Empty ) return false;
			string [] ds;
			DateTime SurveyDate;
			EditXML xmlForm;
			bool retVal;
			try
			{
				// The date is read as year-month-day split on hyphens; a missing part, non-numeric
				// text or an impossible day throws and falls into the catch.
				ds = ( siteSurveys.sDate ).Split( '-' );
				SurveyDate = new DateTime( Convert.ToInt16( ds[ 0 ] ), Convert.ToInt16( ds[ 1 ] ), Convert.ToInt16( ds[ 2 ] ) );
				// Both bounds are inclusive, so a survey dated exactly at either refresh time is
				// kept.
				retVal = ( ( SurveyDate >= lastSiteRefresh ) && ( SurveyDate <= lastClientRefresh ) );
			}
			catch
			{
				DialogResult result = MessageBox.Show( Support.EmbeddedStrings.ReadPackedString( 37001 ) + siteSurveys.Start + Support.EmbeddedStrings.ReadPackedString( 2501 ) + siteSurveys.Finish + Support.EmbeddedStrings.ReadPackedString( 151484 ) + siteSurveys.sDate, Support.EmbeddedStrings.ReadPackedString( 37051 ), MessageBoxButtons.OK, MessageBoxIcon.Warning );

				// Open the survey file for editing
				xmlForm = new EditXML( siteSurveys.Path + Support.EmbeddedStrings.ReadPackedString( 31232 ), Support.EmbeddedStrings.ReadPackedString( 2563 ) );
				DialogResult res = xmlForm.ShowDialog();
				retVal = false; // go on to Next entry evn if this failed
			}
			return retVal;
		}

		private bool CheckCustomerName( Customer customer )
		{
			string cmbsearch = clientCombo.Text.ToUpper();
			string cmpare = customer.Name.ToUpper();
			// Only a match at position 0 counts, which makes this a case-insensitive prefix test;
			// an empty combo text matches every customer because IndexOf of an empty string
			// returns 0.
			int r = cmpare.IndexOf( cmbsearch );
			if ( r == 0 ) return true; else return false;
		}

		public struct Customer
		{
			public string Name;
			public string Address;
			public string Path;
		}
		public struct ClientSite
		{
			public string Address;
			public string Path;
		}
		public struct SiteSurvey
		{
			public string Start;
			public string Finish;
			public string Path;
			public string sDate;
			public string sTime;
			public string Crew;
		}

		public enum SAVETYPE
		{
			S_OK,
			S_FOLDEREXISTS,
			S_FOLDEREXCEPTION
		} ;

		public struct SurveyObservation
		{
			public string Position;
			public string Path;
		}
		public struct LangDef
		{
			public string Var;
			public string ValueString;
		}

		private enum SingleOption
		{
			Default = 0
		}

		private enum SelectionMode
		{
			Primary = 0,
			Secondary = 1
		}

		public delegate void DelegateWriteString( string s );
		public delegate void DelegateThreadFinished();
	}
	/// <summary>
	///   Comparison class for Customer struct:
	///   compares customers by name.
	/// </summary>
	public class ClientComparer2 : IComparer<SiteSelect.Customer>
	{
		public ClientComparer2()
		{

		}

		/// <summary>
		/// Used to compare custom objects in C#
		/// </summary>
		/// <param name="Client1">First Client</param>
		/// <param name="Client2">Second Client</param>
		public int Compare( SiteSelect.Customer Client1, SiteSelect.Customer Client2 )
		{
			// Uses culture-sensitive string ordering on the names, so sorted order can vary with
			// the current culture.
			string a = Client1.Name;
			string b = Client2.Name;
			return a.CompareTo( b );
		}
	}
}
