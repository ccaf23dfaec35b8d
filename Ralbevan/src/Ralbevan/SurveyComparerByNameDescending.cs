/*
 * Sorts SiteSurvey items descending by their Start text, the same key and order as
 * SurveyComparerByDateTimeDescending.
 */
namespace Ralbevan
{
    using System;
    using System.Collections.Generic;
    using static Ralbevan.SiteSelect;

    public class SurveyComparerByNameDescending : IComparer<SiteSurvey>
    {
        public SurveyComparerByNameDescending()
        {
        }
        public int Compare(SiteSurvey Site1, SiteSurvey Site2)
        {
            string x;
            string y;
            x = Site1.Start;
            y = Site2.Start;
            // Swapped operands reverse the order; a null Site2.Start throws, and a null
            // Site1.Start sorts last.
            return y.CompareTo(x);
        }
    }
}
