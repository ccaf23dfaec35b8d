/*
 * Carries one feature assigned to a user, as built row by row in User.GetFeatures, with its user
 * ID, feature ID, count, name and description. Numbers start at -1 and strings at empty until set.
 */
namespace MelvoLin.CommonData
{
    public class UserFeature
    {
        private int mnUserID;
        private int mnFeatureID;
        private int mnCount;
        private string mszName;
        private string mszDescription;

        public UserFeature()
        {
            mnUserID = -1;
            mnFeatureID = -1;
            mnCount = -1;
            mszName = string.Empty;
            mszDescription = string.Empty;
        }

        public int UserID
        {
            get { return mnUserID; }
            set { mnUserID = value; }
        }

        public int FeatureID
        {
            get { return mnFeatureID; }
            set { mnFeatureID = value; }
        }

        public int Count
        {
            get { return mnCount; }
            set { mnCount = value; }
        }

        public string Name
        {
            get { return mszName; }
            set { mszName = value; }
        }

        public string Description
        {
            get { return mszDescription; }
            set { mszDescription = value; }
        }

        /// <summary>
        /// Joins all five values into one line with a leading space, e.g. UserID 7, FeatureID 3,
        /// Count 2, Name A, Description B give " UID: 7 FID: 3 CNT: 2 NME: A DSC: B".
        /// </summary>
        public string Debug
        {
            get
            {
                return
                    " UID: " + mnUserID.ToString() +
                    " FID: " + mnFeatureID.ToString() +
                    " CNT: " + mnCount.ToString() +
                    " NME: " + mszName +
                    " DSC: " + mszDescription;
            }
        }
    }
}
