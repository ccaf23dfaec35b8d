using System.Collections.Generic;
using static Ralbevan.XMLutilities;

namespace Ralbevan
{
    /// <summary>
    /// The job schedule that the job-list readers and writer of XMLutilities fill: a job's client
    /// fields, its sites, and each site's surveys, every one a list of form elements.
    /// </summary>
    public class MakeSchedule
    {
        public class Job
        {
            public List<RDXMLElement> Client;
            public List<JobSite> SiteList;
        }

        public class JobSite
        {
            public List<RDXMLElement> Site;
            public List<JobSurvey> SurveyList;
        }

        public class JobSurvey
        {
            public List<RDXMLElement> Survey;
        }

        public struct Customer
        {
            public string Name;
        }

        /// <summary>
        /// A job with no client fields and no sites, ready for the reader to add to.
        /// </summary>
        public Job InitBlankJob()
        {
            return new Job { Client = new List<RDXMLElement>(), SiteList = new List<JobSite>() };
        }
    }
}
