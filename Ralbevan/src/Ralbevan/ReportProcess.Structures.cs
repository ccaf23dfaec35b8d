namespace Ralbevan
{
    // The report's data structures, which stood in ReportProcess.Observations.cs before its
    // methods; the core classes (XMLutilities) read observations into them.
    public partial class ReportProcess
    {
        public struct ReportData
        {
            public string RDK_ComName;

            public string RDK_ComCrew;

            public string RDK_ComStreet;

            public string RDK_ComPostCode;

            public string RDK_ComCity;

            public string RDK_ComTelephone;

            public string RDK_ComFax;

            public string RDK_ComEmail;

            public string RDK_SurveyDate;

            public string RDK_Surveyor;

            public string RDK_SurveyLog;

            public string RDK_SurveyOurRef;

            public string RDK_SurveyClientRef;

            public string RDK_SurveyOperator;

            public string RDK_ClientName;

            public string RDK_ClientRef;

            public string RDK_ClientContact;

            public string RDK_ClientPosition;

            public string RDK_ClientAddress;

            public string RDK_ClientTel;

            public string RDK_ClientMob;

            public string RDK_ClientEmail;

            public string RDK_SiteContact;

            public string RDK_SitePosition;

            public string RDK_SiteAddress;

            public string RDK_SiteTel;

            public string RDK_SiteMob;

            public string RDK_SiteEmail;

            public string RDK_FreeTitle;

            public string RDK_Body;

            public string RDK_Start;

            public string RDK_Direction;

            public string RDK_SurveyLength;

            public string RDK_Finish;

            public string RDK_Height;

            public string RDK_Material;

            public string RDK_Size;

            public string RDK_Shape;

            public string RDK_WaterLevel;
        }

        public struct ReportObservation
        {
            public int Index;

            public string RDK_ObsVideo;

            public string RDK_ObsVideoTime;

            public string RDK_ObsPosition;

            public string RDK_ObsCode;

            public string RDK_ObsNotes;

            public string RDK_ObsGrade;

            public string RDK_ObsPhoto;

            public string RDK_ObsJoint;

            public string RDK_ObsMaterial;

            public string RDK_ObsBand;

            public string RDK_ObsDim1;

            public string RDK_ObsDim2;

            public string RDK_ObsPercent;

            public string RDK_ObsClock1;

            public string RDK_ObsClock2;

            public string RDK_ObsContDefect;

            public string RDK_Include;
        }

        public struct SurveyObservation
        {
            public string Position;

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

        public struct ReportPhoto
        {
            public string RDK_PhotoName;

            public string RDK_PhotoCaption;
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

        public struct ObservationType
        {
            public int MetreCount;

            public int FeetCount;

            public int NumericCount;

            public int AlphaCount;

            public string UnitString;
        }
    }
}
