/*
 * Sorts SiteSurvey items ascending by their Start text, the same key and order as
 * SurveyComparerByDateTimeAscending.
 */
namespace Ralbevan
{
    using System;
    using System.Collections.Generic;
    using static Ralbevan.SiteSelect;

    public class SurveyComparerByNameAscending : IComparer<SiteSurvey>
    {
        public SurveyComparerByNameAscending()
        {
        }
        public int Compare(SiteSurvey Site1, SiteSurvey Site2)
        {
            string x;
            string y;
            x = Site1.Start;
            y = Site2.Start;
            // Culture-sensitive comparison; a null Site1.Start throws, and a null Site2.Start
            // sorts first.
            return x.CompareTo(y);
        }
    }
}
