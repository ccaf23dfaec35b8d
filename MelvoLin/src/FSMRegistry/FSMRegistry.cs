/*
 * Keeps one lazily created instance that opens, creating where absent, a tree of keys under the
 * current user's registry hive and reads or writes each key's unnamed default value. The
 * constructor runs Create, which on a first run, detected by the FSM key being absent, copies a
 * folder tree from common application data into the user's documents. Keys are made in a fixed
 * order and Create stops at the first failure, so later key fields stay null and their getters and
 * setters return false. Password and feature values pass through the Encryption alias; others are
 * plain strings. Errors are logged to ExceptionLog and become false.
 */
using System;
using Microsoft.Win32;
using MelvoLin.ExceptionLog;
using Encryption = Ralbevan;
using System.IO;

namespace MelvoLin.FSMRegistry
{
    public class FSMRegistry
    {
        /// <summary>
        /// The constructor, and so Create, runs only when the Instance getter first builds this.
        /// </summary>
        private static FSMRegistry mInstance = null;

        private RegistryKey mCurrentUserKey = null;

        /// <summary>
        /// Each key is opened writable by CreateKey; any left null because Create stopped early
        /// makes its getter and setter return false.
        /// </summary>
        private RegistryKey mFsmKey = null;
        private RegistryKey mUserKey = null;
        private RegistryKey mUserNameKey = null;
        private RegistryKey mPasswordKey = null;
        private RegistryKey mFeatureKey = null;
        private RegistryKey mSupportEmailKey = null;
        private RegistryKey mMailServerKey = null;
        private RegistryKey mDataFolderKey = null;
        private RegistryKey mProgramFolderKey = null;

        private FSMRegistry()
        {
            Create();
        }

        /// <summary>
        /// Public, so it can be run again; on a rerun existing keys are reopened and their stored
        /// values kept, since values are only written when a key is created.
        /// </summary>
        public void Create()
        {
            try
            {
                mCurrentUserKey = Registry.CurrentUser;

                if (null == mCurrentUserKey)
                    return;

                string szAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                string szMyDocs = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                // Checked before the FSM key is created below; in the reverse order the key would
                // always exist and the first-run copy would never happen.
                if (false == KeyExists(mCurrentUserKey, "FSM"))
                {
                    string szSource = szAppData + @"\Radiodetection\FSM";
                    string szDestination = szMyDocs + @"\Radiodetection\FSM";

                    // CopyDirectory never overwrites existing files, so the Languages folder is
                    // removed first to let the copy bring in fresh files for it; other existing
                    // files stay as they are.
                    DeleteDirectory(szDestination + @"\Languages");

                    CopyDirectory(szSource, szDestination);
                }

                if (false == CreateKey(mCurrentUserKey, ref mFsmKey, "FSM"))
                    return;

                // FSM Data folder
                string szDataDefault = szMyDocs + "\\Bellelor\\FSM";

                // The four-argument overload writes the default only when the key is created, so a
                // data folder the user has already set is kept.
                if(false == CreateKey(mFsmKey, ref mDataFolderKey, "Data", szDataDefault))
                    return;
                
                // Username, Password and Feature are subkeys of User, each holding its value as
                // that subkey's default value.
                if(false == CreateKey(mFsmKey, ref mUserKey, "User"))
                    return;

                if(false == CreateKey(mUserKey, ref mUserNameKey, "Username"))
                    return;

                if(false == CreateKey(mUserKey, ref mPasswordKey, "Password"))
                    return;

                if (false == CreateKey(mUserKey, ref mFeatureKey, "Feature"))
                    return;

                // The default support address and mail server are written only on creation; later
                // changes go through SetSupportEmail and SetMailServer.
                if (false == CreateKey(mFsmKey, ref mSupportEmailKey, "Support Email", "support@vendor.example"))
                    return;

                if (false == CreateKey(mFsmKey, ref mMailServerKey, "Mail Server", "smtprelay.vendor.example"))
                    return;

                // Now save the current Program Files folder
                string pProgramFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

                pProgramFiles += @"\Radiodetection\FSM";

                // Like the other defaulted keys, the program folder recorded at first creation
                // stays until SetProgramFolder changes it.
                if (false == CreateKey(mFsmKey, ref mProgramFolderKey, "Program", pProgramFiles))
                    return;
            }
            catch (System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("FSMRegistry.Create", ex);
            }
        }

        /// <summary>
        /// Reads the key's default value; Convert.ToString turns a missing value (null) into an
        /// empty string, so an unset username still returns true with "".
        /// </summary>
        public bool GetUsername(ref string szUsername)
        {
            try
            {
                if (null == mUserNameKey)
                    return false;

                szUsername = Convert.ToString(mUserNameKey.GetValue(""));

                return true;
            }
            catch(System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("FSMRegistry.GetUsername", ex);
                return false;
            }
        }

        /// <summary>
        /// Returns false when the key is missing or Encryption.Encryption.Decrypt reports failure;
        /// the plain text reaches the caller only through szPassword.
        /// </summary>
        public bool GetPassword(ref string szPassword)
        {
            try
            {
                // Get the encrypted password
                if (null == mPasswordKey)
                    return false;

                string szEncrypt = Convert.ToString(mPasswordKey.GetValue(""));

                // Decrypt
                if (false == Encryption.Encryption.Decrypt(szEncrypt, ref szPassword))
                    return false;

                return true;
            }
            catch (System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("FSMRegistry.GetPassword", ex);
                return false;
            }
        }

        /// <summary>
        /// Same steps as GetPassword, for the value stored under User\Feature.
        /// </summary>
        public bool GetFeature(ref string szFeature)
        {
            try
            {
                // Get the encrypted feature
                if (null == mFeatureKey)
                    return false;

                string szEncrypt = Convert.ToString(mFeatureKey.GetValue(""));

                // Decrypt
                if (false == Encryption.Encryption.Decrypt(szEncrypt, ref szFeature))
                    return false;

                return true;
            }
            catch (System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("FSMRegistry.GetFeature", ex);
                return false;
            }
        }

        /// <summary>
        /// GetDataFolder, GetProgramFolder, GetSupportEmail and GetMailServer follow the
        /// GetUsername pattern: a plain read of the default value, false only if the key is null or
        /// reading throws.
        /// </summary>
        public bool GetDataFolder(ref string szData)
        {
            try
            {
                if (null == mDataFolderKey)
                    return false;

                szData = Convert.ToString(mDataFolderKey.GetValue(""));

                return true;
            }
            catch (System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("FSMRegistry.GetDataFolder", ex);
                return false;
            }
        }

        public bool GetProgramFolder(ref string szProgram)
        {
            try
            {
                if (null == mProgramFolderKey)
                    return false;

                szProgram = Convert.ToString(mProgramFolderKey.GetValue(""));

                return true;
            }
            catch (System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("FSMRegistry.GetProgramFolder", ex);
                return false;
            }
        }

        public bool GetSupportEmail(ref string szEmail)
        {
            try
            {
                if (null == mSupportEmailKey)
                    return false;

                szEmail = Convert.ToString(mSupportEmailKey.GetValue(""));

                return true;
            }
            catch (System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("FSMRegistry.GetSupportEmail", ex);
                return false;
            }
        }

        public bool GetMailServer(ref string szServer)
        {
            try
            {
                if (null == mMailServerKey)
                    return false;

                szServer = Convert.ToString(mMailServerKey.GetValue(""));

                return true;
            }
            catch (System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("FSMRegistry.GeMailServer", ex);
                return false;
            }
        }

        /// <summary>
        /// The setters write the default value of their subkey; only SetPassword and SetFeature
        /// encrypt first.
        /// </summary>
        public bool SetUsername(string szUsername)
        {
            try
            {
                if (null == mUserNameKey)
                    return false;

                mUserNameKey.SetValue("", szUsername);

                return true;
            }
            catch (System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("FSMRegistry.SetUsername", ex);
                return false;
            }
        }

        /// <summary>
        /// A null or empty password is written as an empty string without calling Encrypt; any
        /// other value is encrypted and stored only if encryption succeeds, otherwise the stored
        /// value is left unchanged.
        /// </summary>
        public bool SetPassword(string szPassword)
        {
            try
            {
                // Encrypt
                if (string.IsNullOrEmpty(szPassword))
                {
                    mPasswordKey.SetValue("", "");
                }
                else
                {
                    string szEncrypt = string.Empty;

                    if (false == Encryption.Encryption.Encrypt(szPassword, ref szEncrypt))
                        return false;

                    // Now write the encrypted password in the registry

                    if (null == mPasswordKey)
                        return false;

                    mPasswordKey.SetValue("", szEncrypt);
                }

                return true;
            }
            catch (System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("FSMRegistry.SetPassword", ex);
                return false;
            }
        }

        /// <summary>
        /// Unlike SetPassword, every value, empty included, goes through Encrypt before it is
        /// stored.
        /// </summary>
        public bool SetFeature(string szFeature)
        {
            try
            {
                // Encrypt
                string szEncrypt = string.Empty;

                if (false == Encryption.Encryption.Encrypt(szFeature, ref szEncrypt))
                    return false;

                // Now write the encrypted feature in the registry

                if (null == mFeatureKey)
                    return false;

                mFeatureKey.SetValue("", szEncrypt);

                return true;
            }
            catch (System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("FSMRegistry.SetFeature", ex);
                return false;
            }
        }

        public bool SetDataFolder(string szData)
        {
            try
            {
                if (null == mDataFolderKey)
                    return false;

                mDataFolderKey.SetValue("", szData);

                return true;
            }
            catch (System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("FSMRegistry.SetDataFolder", ex);
                return false;
            }
        }

        public bool SetProgramFolder(string szProgram)
        {
            try
            {
                if (null == mProgramFolderKey)
                    return false;

                mProgramFolderKey.SetValue("", szProgram);

                return true;
            }
            catch (System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("FSMRegistry.SetProgramFolder", ex);
                return false;
            }
        }

        public bool SetSupportEmail(string szEmail)
        {
            try
            {
                if (null == mSupportEmailKey)
                    return false;

                mSupportEmailKey.SetValue("", szEmail);

                return true;
            }
            catch (System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("FSMRegistry.SetSupportEmail", ex);
                return false;
            }
        }

        public bool SetMailServer(string szServer)
        {
            try
            {
                if (null == mMailServerKey)
                    return false;

                mMailServerKey.SetValue("", szServer);

                return true;
            }
            catch (System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("FSMRegistry.SetMailServer", ex);
                return false;
            }
        }

        /// <summary>
        /// Builds the instance on first access, which also runs Create and so touches the registry
        /// and the file system; later calls return the same object.
        /// </summary>
        public static FSMRegistry Instance
        {
            get
            {
                if (null == mInstance)
                    mInstance = new FSMRegistry();

                return mInstance;
            }
        }

        /// <summary>
        /// Tries to open the subkey writable; a missing key and an exception such as denied access
        /// both give false, which Create reads as a first run.
        /// </summary>
        private bool KeyExists(RegistryKey hKey, string szSubKeyName)
        {
            try
            {
                RegistryKey pSubKey = hKey.OpenSubKey(szSubKeyName, true);

                if (null == pSubKey)
                    return false;

                return true;
            }
            catch(System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("FSMRegistry.KeyExists", ex);
                return false;
            }
        }

        /// <summary>
        /// Opens the subkey writable if present, otherwise creates it, and hands it back through
        /// hSubKey; true means hSubKey is non-null.
        /// </summary>
        private bool CreateKey(RegistryKey hKey, ref RegistryKey hSubKey, string szSubKeyName)
        {
            try
            {
                // if the key exists  - do not create it
                hSubKey = hKey.OpenSubKey(szSubKeyName, true);

                if(null == hSubKey)
                    hSubKey = hKey.CreateSubKey(szSubKeyName);

                return (null == hSubKey) ? false : true;
            }
            catch(System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("FSMRegistry.CreateKey", ex);
                return false;
            }
        }

        /// <summary>
        /// Like the three-argument overload, but a newly created key also gets szSubKeyValue as its
        /// default value; an existing key's value is never overwritten. For example, if Data
        /// already holds a folder the user chose, Create leaves it alone.
        /// </summary>
        private bool CreateKey(RegistryKey hKey, ref RegistryKey hSubKey, string szSubKeyName, string szSubKeyValue)
        {
            try
            {
                // if the key exists  - do not create it
                hSubKey = hKey.OpenSubKey(szSubKeyName, true);

                if (null == hSubKey)
                {
                    hSubKey = hKey.CreateSubKey(szSubKeyName);

                    if (null != hSubKey)
                        hSubKey.SetValue("", szSubKeyValue);
                }

                return (null == hSubKey) ? false : true;
            }
            catch(System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("FSMRegistry.CreateKey2", ex);
                return false;
            }
        }

        /// <summary>
        /// Removes a folder tree depth first: subfolders, then files, then the folder itself. A
        /// missing path does nothing.
        /// </summary>
        public void DeleteDirectory(string szPath)
        {
            try
            {
                if (true == Directory.Exists(szPath))
                {
                    DirectoryInfo pDirInfo = new DirectoryInfo(szPath);

                    foreach (DirectoryInfo pSubDirInfo in pDirInfo.GetDirectories())
                    {
                        DeleteDirectory(szPath + @"\" + pSubDirInfo.Name);
                    }

                    foreach (FileInfo pFileInfo in pDirInfo.GetFiles())
                    {
                        // Resetting attributes to Normal clears read-only, without which
                        // FileInfo.Delete refuses the file.
                        File.SetAttributes(pFileInfo.FullName, FileAttributes.Normal);
                        pFileInfo.Delete();
                    }

                    try
                    {
                        // A failure deleting the folder itself is ignored silently, whereas an
                        // error deleting a file at this level is logged and stops the rest of this
                        // level.
                        pDirInfo.Delete();
                    }
                    catch
                    { }
                }
            }
            catch (System.Exception ex)
            {
                ExceptionLog.ExceptionLog.Instance.Write("FSMRegistry.DeleteDirectory", ex);
            }
        }

        /// <summary>
        /// Copies a folder tree without overwriting anything; every error, missing source included,
        /// is swallowed without logging, so the method gives no sign of a partial copy.
        /// </summary>
        public void CopyDirectory(string szSourceFolder, string szDestinationFolder)
        {
            try
            {
                // A trailing separator is added so file names can be appended directly, e.g.
                // "C:\Dest" becomes "C:\Dest\" before "a.txt" is joined; an empty destination
                // throws here and the outer catch ends the copy.
                if (szDestinationFolder[szDestinationFolder.Length - 1] != Path.DirectorySeparatorChar)
                    szDestinationFolder += Path.DirectorySeparatorChar;
                if (!Directory.Exists(szDestinationFolder))
                    Directory.CreateDirectory(szDestinationFolder);

                // A missing source throws here and is swallowed, leaving only the created
                // destination folder.
                string[] astrFileSystemEntries = Directory.GetFileSystemEntries(szSourceFolder);

                // Each entry has its own catch so one failed copy, such as a file that already
                // exists, does not stop the others.
                foreach (string szFSEntry in astrFileSystemEntries)
                {
                    try
                    {
                        // Folders recurse with the matching destination subfolder, which the
                        // recursive call creates.
                        if (Directory.Exists(szFSEntry))
                            CopyDirectory(szFSEntry, szDestinationFolder + Path.GetFileName(szFSEntry));
                        else
                            // this will throw an exception if the file doesn't overwrite - just ignore it
                            File.Copy(szFSEntry, szDestinationFolder + Path.GetFileName(szFSEntry), false);
                    }
                    catch
                    { }
                }
            }
            catch
            { }
        }
    }
}
