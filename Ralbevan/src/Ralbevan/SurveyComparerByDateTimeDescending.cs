/*
 * Sorts SiteSurvey items descending by their Start text by swapping the string.CompareTo operands.
 */
namespace Ralbevan
{
    using System;
    using System.Collections.Generic;
    using static Ralbevan.SiteSelect;

    public class SurveyComparerByDateTimeDescending : IComparer<SiteSurvey>
    {
        public SurveyComparerByDateTimeDescending()
        {
        }
        public int Compare(SiteSurvey Site1, SiteSurvey Site2)
        {
            string x;
            string y;
            x = Site1.Start;
            y = Site2.Start;
            // Swapped operands reverse the order; a null Site2.Start throws, while a null
            // Site1.Start sorts last.
            return y.CompareTo(x);
        }
    }
}
