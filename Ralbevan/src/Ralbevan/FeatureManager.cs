/*
 * Keeps the set of enabled feature names for this machine as a process-wide singleton, loaded from
 * and written back to the FSMRegistry store in encrypted form. The stored text is the machine's
 * unique ID followed by each feature name, all joined by a packed delimiter string. Read accepts
 * the features only when that first entry matches the ID from PCIdentifier.GetUniqueId. Add
 * persists the whole list through Save each time a new name appears. Errors in every public path
 * are written to the console and to the CaldeRex exception file rather than thrown, and
 * user-facing ID warnings go to CaldeRex.UniqueIDStatusMessage.
 */
using System;
using Microsoft.Win32;
using System.Collections.Generic;
using Support;
using MelvoLin.FSMRegistry;

namespace Ralbevan
{
    public class FeatureManager
    {
        private const string instanceDelimiter = @"/$/";

        /// <summary>
        /// Assigned in Instance before the constructor runs, because the constructor's error paths
        /// log through it.
        /// </summary>
        private static CaldeRex sdk;
        private static FeatureManager s_Instance = null;

        /// <summary>
        /// Stays null when the unique ID cannot be obtained; Enabled then returns false, and Add
        /// ends in its catch.
        /// </summary>
        private List<string> activeFeatures;

        private string uniqueId;
        /// <summary>
        /// Result of GetUniqueId, exposed as DiskSignature.
        /// </summary>
        private bool DS;

        #region Constructor
        private FeatureManager()
        {
            
            try
            {
                // uniqueId is filled by reference, and features are read only when this returns
                // true.
                DS = PCIdentifier.GetUniqueId(ref uniqueId);

                if (DS)
                {
                    activeFeatures = new List<string>();
                    // Read features on startup, if any.
                    Read();
                }
                else
                {
                    sdk.AppendToExceptionFile(EmbeddedStrings.ReadPackedString(136823));
                    sdk.UniqueIDStatusMessage = EmbeddedStrings.ReadPackedString(136872);
                }


            }
            catch (Exception ex)
            {
                Console.WriteLine(EmbeddedStrings.ReadPackedString(136971) + ex.Message);
                sdk.AppendToExceptionFile(ex);
            }

        }
        #endregion

        #region Properties

        public static FeatureManager Instance
        {
            get
            {
                // Created lazily on first access, with no locking.
                if (s_Instance == null)
                {
                    sdk = CaldeRex.Instance;
                    s_Instance = new FeatureManager();
                }

                return s_Instance;
            }
        }

        public void Add(string szFeature)
        {
            try
            {
                // Duplicates are ignored and do not trigger a save.
                if (!activeFeatures.Contains(szFeature))
                {
                    activeFeatures.Add(szFeature);

                    Save();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(EmbeddedStrings.ReadPackedString(136525) + ex.Message);
                sdk.AppendToExceptionFile(ex);
            }
        }

        public bool Enabled(string szFeature)
        {
            try
            {
                if (activeFeatures == null)
                {
                    return false;
                }

                return activeFeatures.Contains(szFeature);
            }
            catch (Exception ex)
            {
                Console.WriteLine(EmbeddedStrings.ReadPackedString(136568) + ex.Message);
                sdk.AppendToExceptionFile(ex);
                return false;
            }
        }

        public void Read()
        {
            try
            {
                // Cleared first, so an ID mismatch or a failure partway through leaves no earlier
                // features enabled.
                activeFeatures.Clear();

                string encrypted = string.Empty;
                bool res;

                res = FSMRegistry.Instance.GetFeature(ref encrypted);
                string features = string.Empty;
                res = Encryption.Decrypt(encrypted, ref features);

                // Uses the same delimiter as Save, so the first entry is the stored ID and the
                // rest are feature names.
                List<string> strings = ParseSubstrings(features, EmbeddedStrings.ReadPackedString(136619));

                string storedUniqueId = strings[0];

                // Index 0 is skipped below because it holds the ID, not a feature.
                if (uniqueId.Equals(storedUniqueId))
                {
                    for (int i = 0; i < strings.Count; i++)
                    {
                        if (i > 0)
                        {
                            activeFeatures.Add(strings[i]);
                        }
                    }
                }
                else
                {
                    // An empty stored ID counts as no data rather than as a mismatch; an empty
                    // string parses to a single empty entry.
                    if (!string.IsNullOrEmpty(storedUniqueId))
                    {
                        string strEx = string.Format(EmbeddedStrings.ReadPackedString(136626), uniqueId, storedUniqueId);
                        sdk.UniqueIDStatusMessage = strEx + EmbeddedStrings.ReadPackedString(136731);
                        sdk.AppendToExceptionFile(strEx);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(EmbeddedStrings.ReadPackedString(136778) + ex.Message);
                sdk.AppendToExceptionFile(ex);
            }
        }

        #endregion

        #region Internals

        private void Save()
        {
            try
            {
                string encrypted = string.Empty;
                string features = string.Empty;
                // Example: ID X with features a and b is written as X, delimiter, a, delimiter, b;
                // with no features only X is stored.
                features = uniqueId;

                foreach (string feat in activeFeatures)
                {
                    features += (EmbeddedStrings.ReadPackedString(136619) + feat);
                }

                encrypted = string.Empty;
                bool res = Encryption.Encrypt(features, ref encrypted);
                res = FSMRegistry.Instance.SetFeature(encrypted);
            }
            catch (Exception ex)
            {
                Console.WriteLine(EmbeddedStrings.ReadPackedString(136778) + ex.Message);
                sdk.AppendToExceptionFile(ex);
            }
        }

        /// <summary>
        /// Splits source at every occurrence of delimiter. Example with delimiter |: A|B|C yields
        /// A, B, C; A|B| yields A, B, because an empty remainder returns early; an empty source
        /// yields one empty string.
        /// </summary>
        private List<string> ParseSubstrings(string source, string delimiter)
        {
            // Parse using the token string.
            string sourceIterate = source;
            int index = 0;
            List<string> strings = new List<string>();

            do
            {
                index = sourceIterate.IndexOf(delimiter);

                if (index != -1)
                {
                    string szPath = sourceIterate.Substring(0, index);
                    strings.Add(szPath);
                    sourceIterate = sourceIterate.Remove(0, index + delimiter.Length);
                    if (string.IsNullOrEmpty(sourceIterate))
                    {
                        return strings;
                    }
                    continue;
                }

                // No delimiter is left, so the remainder is the last entry and the loop ends.
                strings.Add(sourceIterate);
            }
            while (index != -1);

            return strings;
        }

        #endregion

        #region Getters

        /// <summary>The unique-ID warning for the user; empty when there is none.</summary>
        public string GetUniqueIDStatus()
        {
            // Null is mapped to empty, so callers get a string in every case.
            return sdk.UniqueIDStatusMessage ?? string.Empty;
        }

        public bool DiskSignature
        {
            get
            {
                return DS;
            }
        }

        #endregion
    } //!< \class FeatureManager
}
