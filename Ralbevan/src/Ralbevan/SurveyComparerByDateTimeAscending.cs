/*
 * Sorts SiteSurvey items ascending by their Start text, using culture-sensitive string.CompareTo.
 */
namespace Ralbevan
{
    using System;
    using System.Collections.Generic;
    using static Ralbevan.SiteSelect;

    public class SurveyComparerByDateTimeAscending : IComparer<SiteSurvey>
    {
        public SurveyComparerByDateTimeAscending()
        {
        }
        public int Compare(SiteSurvey Site1, SiteSurvey Site2)
        {
            string x;
            string y;
            x = Site1.Start;
            y = Site2.Start;
            // A null Site1.Start throws; a null Site2.Start compares less, so it sorts first.
            return x.CompareTo(y);
        }
    }
}
