/*
 * Holds one user's account profile and the list of features assigned to that user, and fills them
 * from two sources. ReadFromRegistry and WriteToRegistry move only the username and password to
 * and from the FSMRegistry singleton. GetUserRecord sends those credentials to the
 * WebServiceInterface singleton, which writes the ID and profile strings back through ref
 * arguments. It then calls GetFeatures, which uses that ID to rebuild the feature list.
 * Credentials must be in place before GetUserRecord, and a valid ID before GetFeatures. Failures
 * come back as false, and exceptions are logged to ExceptionLog rather than thrown.
 */
using System;
using System.Collections.Generic;
using MelvoLin.WebServiceInterface;
using MelvoLin.ExceptionLog;
using MelvoLin.FSMRegistry;
using System.Data;

namespace MelvoLin.CommonData
{
    public class User
    {
        /// <summary>
        /// Starts at -1 and is overwritten by GetUserRecord; GetFeatures reads it through the ID
        /// property, which shares this storage.
        /// </summary>
        public int mnID;
        public string mszUserName;
        public string mszPassword;
        public string mszRealName;
        public string mszAccess;
        public string mszCompany;
        public string mszAddressLine1;
        public string mszAddressLine2;
        public string mszPostCode;
        public string mszCounty;
        public string mszCountry;
        public string mszTelephone;
        public string mszMobile;
        /// <summary>
        /// GetFeatures clears and refills this list in place; assigning through the Feature setter
        /// replaces the list object that later calls clear.
        /// </summary>
        public List<UserFeature> mFeature;

        /// <summary>
        /// Every string begins as string.Empty rather than null, so none is null when passed by ref
        /// to the registry and web service calls.
        /// </summary>
        public User()
        {
            mnID = -1;
            mszUserName = string.Empty;
            mszPassword = string.Empty;
            mszRealName = string.Empty;
            mszAccess = string.Empty;
            mszCompany = string.Empty;
            mszAddressLine1 = string.Empty;
            mszAddressLine2 = string.Empty;
            mszPostCode = string.Empty;
            mszCounty = string.Empty;
            mszCountry = string.Empty;
            mszTelephone = string.Empty;
            mszMobile = string.Empty;
            mFeature = new List<UserFeature>();
        }

        /// <summary>
        /// Username is read before password; if the password read or its decryption fails, false is
        /// returned after mszUserName has already been replaced.
        /// </summary>
        public bool ReadFromRegistry()
        {
            if (!FSMRegistry.FSMRegistry.Instance.GetUsername(ref mszUserName))
                return false;
            if (!FSMRegistry.FSMRegistry.Instance.GetPassword(ref mszPassword))
                return false;

            return true;
        }

        /// <summary>
        /// Same order as ReadFromRegistry: a failed password write still leaves the new username
        /// stored.
        /// </summary>
        public bool WriteToRegistry()
        {
            if (!FSMRegistry.FSMRegistry.Instance.SetUsername(mszUserName))
                return false;

            if (!FSMRegistry.FSMRegistry.Instance.SetPassword(mszPassword))
                return false;

            return true;
        }

        public bool GetUserRecord()
        {
            try
            {
                string szErrorMessage = string.Empty;

                // Only a return of -1 counts as failure; the service's error text lands in
                // szErrorMessage and is not passed on.
                if (-1 != WebServiceInterface.WebServiceInterface.Instance.GetUserRecord(mszUserName,
                    mszPassword,
                    ref mnID,
                    ref mszRealName,
                    ref mszAccess,
                    ref mszCompany,
                    ref mszAddressLine1,
                    ref mszAddressLine2,
                    ref mszPostCode,
                    ref mszCounty,
                    ref mszCountry,
                    ref mszTelephone,
                    ref mszMobile,
                    ref szErrorMessage))
                {
                    // The whole call also depends on the feature lookup, so a valid record with an
                    // unreadable feature list still returns false.
                    return GetFeatures();
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("User.GetUserRecord", ex);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds mFeature from the user-feature rows for the current ID, resolving each row's
        /// feature ID to a name and description with a second service call per row. The list is
        /// cleared first and filled as rows succeed, so a failure leaves only the features already
        /// added: with three rows and a failed lookup on the second, the list holds one entry and
        /// false is returned.
        /// </summary>
        public bool GetFeatures()
        {
            try
            {
                string szErrorMessage = string.Empty;

                mFeature.Clear();

                DataTable dtUserFeature = new DataTable();
                dtUserFeature.TableName = "T_USER_FEATURE";

                if (-1 != WebServiceInterface.WebServiceInterface.Instance.GetAllUserFeatureRecordsForID(ID, ref dtUserFeature, ref szErrorMessage))
                {
                    foreach (DataRow dr in dtUserFeature.Rows)
                    {
                        // Convert.ToInt32 throws on a DBNull column value; the catch below then
                        // logs it and returns false, with the list partly filled.
                        int nUserID = System.Convert.ToInt32(dr["V_USERID"]);
                        int nFeatureID = System.Convert.ToInt32(dr["V_FEATUREID"]);
                        int nCount = System.Convert.ToInt32(dr["V_COUNT"]);

                        string szName = string.Empty;
                        string szDescription = string.Empty;

                        if (-1 != WebServiceInterface.WebServiceInterface.Instance.GetFeatureRecordForID(nFeatureID, ref szName, ref szDescription, ref szErrorMessage))
                        {
                            UserFeature pFeature = new UserFeature();

                            pFeature.UserID = nUserID;
                            pFeature.FeatureID = nFeatureID;
                            pFeature.Count = nCount;
                            pFeature.Name = szName;
                            pFeature.Description = szDescription;

                            mFeature.Add(pFeature);
                        }
                        else
                            return false;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("User.GetFeatures", ex);
                return false;
            }
        }

        /// <summary>
        /// Reads and writes mnID directly, so the public field and this property are
        /// interchangeable.
        /// </summary>
        public int ID
        {
            get { return mnID; }
            set { mnID = value; }
        }

        public string UserName
        {
            get { return mszUserName; }
            set { mszUserName = value; }
        }

        public string Password
        {
            get { return mszPassword; }
            set { mszPassword = value; }
        }

        public string RealName
        {
            get { return mszRealName; }
            set { mszRealName = value; }
        }

        public string Access
        {
            get { return mszAccess; }
            set { mszAccess = value; }
        }

        public string Company
        {
            get { return mszCompany; }
            set { mszCompany = value; }
        }

        public string AddressLine1
        {
            get { return mszAddressLine1; }
            set { mszAddressLine1 = value; }
        }

        public string AddressLine2
        {
            get { return mszAddressLine2; }
            set { mszAddressLine2 = value; }
        }

        public string PostCode
        {
            get { return mszPostCode; }
            set { mszPostCode = value; }
        }

        public string County
        {
            get { return mszCounty; }
            set { mszCounty = value; }
        }

        public string Country
        {
            get { return mszCountry; }
            set { mszCountry = value; }
        }

        public string Telephone
        {
            get { return mszTelephone; }
            set { mszTelephone = value; }
        }

        public string Mobile
        {
            get { return mszMobile; }
            set { mszMobile = value; }
        }

        public List<UserFeature> Feature
        {
            get { return mFeature; }
            set { mFeature = value; }
        }
    }
}
