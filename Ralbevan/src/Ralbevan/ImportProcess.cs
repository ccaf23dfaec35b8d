/*
 * Imports client, site and survey folders from a source folder into a destination archive, running
 * off the form's thread and sending each progress line to an ImportForm through Control.Invoke.
 * Run copies a few settings files from a removable source drive, checks free space on the
 * destination drive, then picks one copy method by ImportType. Those methods walk the client, site
 * and survey levels and match destination items by client name, site name or survey folder name.
 * Differing info files are compared as text first, then with XMLCompare, then through a user
 * dialog. A stop event is polled between clients and sites, and bCanceled selects the closing log
 * line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using Support;

namespace Ralbevan
{
    /// <summary>
    /// Each instance holds one import job. The constructor fixes source, destination, type and copy
    /// flag and reads the localized texts; Run then carries the job out, reporting through the
    /// form's delegates and answering the stop/stopped event pair.
    /// </summary>
    public class ImportProcess
    {
        #region Enums

        /// <summary>
        /// Selects the branch Run takes. JOB and the two P330 values import a folder of clients,
        /// CLIENT a single client folder, SITE a single site folder and SURVEY a single survey
        /// folder. DEFAULTSITE imports each child node of the tree node given to the constructor.
        /// Run has no case for INVALID or MEDIA, so for these it only writes the closing log lines.
        /// </summary>
        public enum ImportType
        {
            INVALID = 0,
            JOB,
            CLIENT,
            SITE,
            DEFAULTSITE,
            SURVEY,
            P330JOB,
            P330SURVEY,
            MEDIA,
        }

        #endregion

        #region Structs

        /// <summary>
        /// One client folder as found by GetUserInformation or GetTheListOfClients. Name and
        /// Address are both read from the CLIENT/NAME node of Client.info, with an empty and a
        /// LocationPathID third argument to Read, and Path is the full folder path. Source and
        /// destination clients are matched by Name, not by folder name.
        /// </summary>
        public struct Customer
        {
            public string Name;
            public string Address;
            public string Path;
        }

        /// <summary>
        /// One site folder as found by GetListofSitesInClient. Address holds the value read from
        /// SITE/NAME with the SiteName argument. It is used both to match sites between source and
        /// destination and as the folder name a copied site gets, which is why IsPlainFolderName
        /// checks it before a copy.
        /// </summary>
        public struct ClientSite
        {
            public string Address;
            public string Path;
        }

        /// <summary>
        /// One survey folder read by GetListofSurveyDat from its Survey.info. Path is the full
        /// folder path and is the field the copy methods use. The other fields are filled from
        /// SURVEY/NAME with the StartTime, FinishTime, Date, Time and Crew arguments.
        /// </summary>
        public struct SiteSurvey
        {
            public string Start;
            public string Finish;
            public string Path;
            public string sDate;
            public string sTime;
            public string Crew;
        }

        public struct SurveyObservation
        {
            public string Position;
            public string Path;
        }

        #endregion

        #region Private Vars
        /// <summary>		
        ///  Import process file text strings
        /// </summary>		
        private string EstimatedTimeText;
        private string ImportingFilesText;
        private string KeepNewText;
        private string ReplaceText;
        private string KeepDestinationText;
        private string ReplaceText1;
        private string CDDriveFullText;
        private string ImportDataText;
        private string OutOfDriveSpaceText;
        private string HaveYouCopiedText;
        private string NoContinueText;
        private string ToCopyText;
        private string ActualTimeText;
        private string KeepOldText;
        private string CalculatingTimeText;
        private string ReplaceSiteText;
        private string KeepSiteText;
        private string NoSpaceOnDriveText;
        private string ImportText;
        /// <summary>
        /// EstimatedCompleteText, UserCancelText and CancelText get copy or import wording in
        /// SetStrings depending on bCopy, so bCopy has to be set before SetStrings runs.
        /// </summary>
        private string EstimatedCompleteText;
        private string UserCancelText;
        private string CancelText;
        private string MergeBinaryText;
        private string OutputFilesText;
        private string ImportedDirectoriesText;
        private string DirectoryCheckingText;
        private string DriveErrorText;
        private string MsgTitle;
        private string CalculatingDriveText;
        /// <summary>		
        /// Internal variables
        /// </summary>		
        const double cMINIMUMREQUIREDSPACE = 1d;
        private List<string> m_BilFileList;
        /// <summary>		
        /// Local Variables
        /// </summary>		
        private bool bCopy;
        /// <summary>
        /// Supplies the localized texts read in SetStrings and also records the start and end of
        /// that method as messages.
        /// </summary>
        private SettingsManager Strings;
        private CaldeRex m_Calderex;
        private XMLutilities xmlUtils;
        /// <summary>
        /// The controlling thread sets _eventStop to ask for a stop, and CheckForStopEvent only
        /// polls it. _eventStopped is set in reply once the stop has been seen, and also by
        /// CheckDrive when the source size cannot be read.
        /// </summary>
        private ManualResetEvent _eventStop;
        private ManualResetEvent _eventStopped;
        /// <summary>
        /// Receives every status line, every imported survey and client, and the finished signal.
        /// All calls go through its Invoke so that its controls are touched on its own thread.
        /// </summary>
        private ImportForm logForm;
        private ImportType imptrType;
        private string sourcePath;
        /// <summary>
        /// The destination archive folder for this job. It is separate from m_Calderex.BaseFolder,
        /// which is where Run puts the files taken from a removable drive's TM-Data folder.
        /// </summary>
        private string m_baseFolder;
        /// <summary>
        /// Only the TreeNode constructor sets this. It is read by the DEFAULTSITE case of Run,
        /// where the Tags of its child nodes give the survey paths.
        /// </summary>
        private TreeNode importNode;
        /// <summary>
        /// Set when a copy method sees the stop event and returns early. Run reads it to choose
        /// between the cancel line and the completion line.
        /// </summary>
        private bool bCanceled;
        #endregion

        #region Public Methods

        /// <summary>
        /// Takes source and destination from the form's ImportFolder and BaseFolder and always
        /// imports as JOB. bCopy keeps its default of false, so SetStrings picks the import
        /// wording.
        /// </summary>
        public ImportProcess(ManualResetEvent eventStop, ManualResetEvent eventStopped, ImportForm form)
        {
            importNode = null;
            _eventStop = eventStop;
            _eventStopped = eventStopped;
            logForm = form;
            sourcePath = logForm.ImportFolder;
            m_baseFolder = logForm.BaseFolder;
            Strings = new SettingsManager();
            m_Calderex = CaldeRex.Instance;
            xmlUtils = new XMLutilities();
            m_BilFileList = new List<string>();
            SetStrings();
            imptrType = ImportType.JOB;
            bCanceled = false;
        }
        public ImportProcess(ManualResetEvent eventStop, ManualResetEvent eventStopped, ImportForm form, string Source, string Destination, ImportType T_Import, bool bCopy)
        {
            // Assigned before SetStrings is called below, because SetStrings reads bCopy to choose
            // copy or import wording for the closing and cancel texts.
            this.bCopy = bCopy;
            importNode = null;
            imptrType = T_Import;
            sourcePath = Source;
            m_baseFolder = Destination;
            _eventStop = eventStop;
            _eventStopped = eventStopped;
            logForm = form;

            Strings = new SettingsManager();
            m_Calderex = CaldeRex.Instance;
            xmlUtils = new XMLutilities();
            m_BilFileList = new List<string>();
            SetStrings();
            bCanceled = false;

        }
        /// <summary>
        /// Works like the path constructor, but the source path is the node's Tag. The node is kept
        /// so the DEFAULTSITE case can walk its children. A node with a null Tag makes the
        /// Tag.ToString call throw.
        /// </summary>
        public ImportProcess(ManualResetEvent eventStop, ManualResetEvent eventStopped, ImportForm form, TreeNode SourceNode, string Destination, ImportType T_Import, bool bCopy)
        {
            this.bCopy = bCopy;
            importNode = SourceNode;
            imptrType = T_Import;
            sourcePath = SourceNode.Tag.ToString();
            m_baseFolder = Destination;
            _eventStop = eventStop;
            _eventStopped = eventStopped;
            logForm = form;
            Strings = new SettingsManager();
            m_Calderex = CaldeRex.Instance;
            xmlUtils = new XMLutilities();
            m_BilFileList = new List<string>();
            SetStrings();
            bCanceled = false;
        }
        #endregion


        #region Public Methods
        /// <summary>
        /// Runs the whole job on the calling thread and ends by invoking the form's
        /// m_DelegateThreadFinished. That call is also made when the drive check fails and no
        /// import is done.
        /// </summary>
        public void Run()
        {
            // A network share path starting with two backslashes has no drive letter for
            // DriveInfo, so it gets null and skips the removable-drive step. For any other path
            // DriveInfo uses the path's root, so E:\Jobs gives drive E.
            DriveInfo dInfo = sourcePath.StartsWith(@"\\") ? null : new DriveInfo(sourcePath);
            // The files below TM-Data are only taken from removable drives, and each one
            // overwrites the copy in BaseFolder.
            if (dInfo != null && dInfo.DriveType == DriveType.Removable)
            {
                // Get the Bluetooth PIN
                if (System.IO.File.Exists(dInfo.RootDirectory.ToString() + @"TM-Data\BTPIN.txt"))
                {
                    // Each of the three files is copied only if it is present, and the overwrite
                    // flag replaces the copy already in m_Calderex.BaseFolder. None of these
                    // copies touch the destination archive.
                    System.IO.File.Copy(dInfo.RootDirectory.ToString() + @"TM-Data\BTPIN.txt", m_Calderex.BaseFolder + @"\BTPIN.txt", true);
                }

                // Get the Log in password
                if (System.IO.File.Exists(dInfo.RootDirectory.ToString() + @"TM-Data\LIPASS.txt"))
                {
                    System.IO.File.Copy(dInfo.RootDirectory.ToString() + @"TM-Data\LIPASS.txt", m_Calderex.BaseFolder + @"\LIPASS.txt", true);
                }

                // Get the Technician File and overwrite the existing file if present
                if (System.IO.File.Exists(dInfo.RootDirectory.ToString() + @"TM-Data\TechnicianFlexi.ser"))
                {
                    System.IO.File.Copy(dInfo.RootDirectory.ToString() + @"TM-Data\TechnicianFlexi.ser", m_Calderex.BaseFolder + @"\TechnicianFlexi.ser", true);
                }
            }
            // Get the Technician File if it is not present yet
            if (!System.IO.File.Exists(m_Calderex.BaseFolder + @"\TechnicianFlexi.ser"))
            {
                // When BaseFolder still has no TechnicianFlexi.ser after the removable-drive step,
                // the copy in the product folder under My Documents is used. If that file is
                // missing too, File.Copy throws.
                System.IO.File.Copy(m_Calderex.MyDocumentsFolder + "\\" + Application.ProductName + @"\TechnicianFlexi.ser",
                    m_Calderex.BaseFolder + @"\TechnicianFlexi.ser", true);
            }
            // CheckDrive returns false when the source does not fit, when the user declines the
            // low-space warning, or when the source size cannot be read. In those cases no import
            // runs and no closing lines are written, only the finished signal below.
            if (CheckDrive(sourcePath, m_baseFolder))
            {
                switch (imptrType)
                {
                    case ImportType.JOB:
                        // The destination gets a trailing backslash here because ImportUserInfo
                        // and CopyClientInfo append client folder names to it directly. The SITE
                        // and SURVEY methods below add their own separator.
                        ImportUserInfo(sourcePath, m_baseFolder + "\\");
                        break;
                    case ImportType.CLIENT:
                        {
                            bool bRet = CopyClientInfo(sourcePath, m_baseFolder + "\\");
                            break;
                        }
                    case ImportType.SITE:
                        {
                            // For SITE, m_baseFolder is the destination client folder the site
                            // goes into. For SURVEY and DEFAULTSITE it is the destination site
                            // folder.
                            bool bRet = CopySiteInfo(sourcePath, m_baseFolder);
                            break;
                        }
                    case ImportType.DEFAULTSITE:
                        {
                            // Each child node's Tag is one source survey folder, and all of them
                            // are imported into the same destination site. The stop event is not
                            // polled between them. importNode is null unless the TreeNode
                            // constructor was used.
                            for (int iCount = 0; iCount < importNode.GetNodeCount(false); iCount++)
                            {
                                bool bRet = CopySurveyInfo(importNode.Nodes[iCount].Tag.ToString(), m_baseFolder);
                            }
                        }
                        break;
                    case ImportType.SURVEY:
                        {
                            bool bRet = CopySurveyInfo(sourcePath, m_baseFolder);
                            break;
                        }
                    case ImportType.P330JOB:
                    case ImportType.P330SURVEY:
                        { 
                            // P330 data is first run through ProjectImporter with the source path
                            // and then imported as a normal job from the Temp folder under the
                            // product's My Documents folder. The drive check above measured
                            // sourcePath, not that Temp folder.
                            ProjectImporter cvrt = new ProjectImporter(sourcePath, "", imptrType);
                            cvrt.RunImport();
                            bool bRet = ImportUserInfo(m_Calderex.MyDocumentsFolder + "\\" + Application.ProductName + "\\Temp", m_baseFolder + "\\");
                            break;
                        }
                }
                // These closing lines are written for every import type that passed the drive
                // check: a separator, then the cancel text if any copy method saw the stop event
                // or the completion text if none did, then a blank line.
                logForm.Invoke(logForm.m_DelegateAddString, "---------------------------------------------------------");
                if (bCanceled)
                {
                    logForm.Invoke(logForm.m_DelegateAddString, UserCancelText);
                }
                else
                {
                    logForm.Invoke(logForm.m_DelegateAddString, EstimatedCompleteText);

                }
                logForm.Invoke(logForm.m_DelegateAddString, string.Empty);
            }
            // Tells the form the worker has ended. This is the last call Run makes on every path
            // that does not throw.
            object objResult3 = logForm.Invoke(logForm.m_DelegateThreadFinished, null);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Checks for a Stop event from the main thread
        /// </summary>
        /// <returns>true =&gt; stop event has been signaled</returns>
        private bool CheckForStopEvent()
        {
            // WaitOne with a zero timeout only tests the event and does not block. The copy loops
            // can therefore call this once per client or site and carry on when no stop has been
            // asked for.
            if (_eventStop.WaitOne(0, true))
            {
                // Setting _eventStopped acknowledges the stop to whoever waits on it. The caller
                // then sets bCanceled and returns false up the chain.
                bool objResult = _eventStopped.Set();
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Update form with the text string
        /// </summary>
        /// <param name="strResults"></param>
        private void SendStatusString(string strResults)
        {
            // Control.Invoke runs the form's delegate on the form's thread and waits for it.
            // Status lines therefore appear in the order they are sent, and the worker pauses
            // until each one is handled.
            object objResult = logForm.Invoke(logForm.m_DelegateAddString, strResults);
        }

        /// <summary>
        /// Update form with the imported survey folder
        /// </summary>
        /// <param name="strResults"></param>
        private void SendSurveyString(string strResults)
        {
            // strResults must be a destination survey folder with a site folder and a client
            // folder above it. For D:\Archive\ClientA\Site1\S01, Client.info is taken from
            // D:\Archive\ClientA and Site.info from D:\Archive\ClientA\Site1, so each reported
            // survey folder carries copies of both.
            DirectoryInfo TempInfo = new DirectoryInfo(strResults);
            DirectoryInfo ParentInfo = TempInfo.Parent;
            DirectoryInfo Parent2Info = ParentInfo.Parent;
            // Copy the site and client info files
            if (System.IO.File.Exists(Parent2Info.FullName + @"\Client.info"))
            {
                // Copy failures are ignored here, so a locked or unreadable info file does not
                // stop the survey from being reported to the form.
                try
                {
                    System.IO.File.Copy(Parent2Info.FullName + @"\Client.info", TempInfo.FullName + @"\Client.info", true);
                }
                catch
                {
                }
            }
            if (System.IO.File.Exists(ParentInfo.FullName + @"\Site.info"))
            {
                try
                {
                    System.IO.File.Copy(ParentInfo.FullName + @"\Site.info", TempInfo.FullName + @"\Site.info", true);
                }
                catch
                {
                }
            }
            object objResult = logForm.Invoke(logForm.m_DelegateAddSurveyString, strResults);
        }

        /// <summary>
        /// Update form with the imported client folder
        /// </summary>
        /// <param name="strResults"></param>
        private void SendClientString(string strResults)
        {
            // The callers pass the source client folder here, not the destination one.
            object objResult = logForm.Invoke(logForm.m_DelegateAddClientString, strResults);
        }

        /// <summary>
        /// Checks the current drive for enough space
        /// </summary>
        private bool CheckDrive(string SrceFilePath, string DestPath)
        {
            // Despite its name, this holds the destination drive's free space: first in bytes,
            // then in gigabytes after BytesToGigabytes.
            double dSpaceRequired = 0;

            try
            {
                SendStatusString(DirectoryCheckingText);

                string driveRoot = Path.GetPathRoot(DestPath);
                // For D:\Archive the root is D:\ and checkDrive is D:. For a share such as
                // \\host\share\x the root has no drive part, so IndexOf finds the backslash at
                // index 0, checkDrive is empty and the check is skipped. A path with no root makes
                // IndexOf return -1, Substring throws, and the catch below returns true.
                string checkDrive = driveRoot.Substring(0, driveRoot.IndexOf(@"\"));

                if (checkDrive == "")
                {
                    return true;
                }
                else
                {
                    DriveInfo[] drives = DriveInfo.GetDrives();
                    bool Found = false;
                    foreach (DriveInfo d in drives)
                    {
                        // DriveInfo.Name has the form D:\, the same shape as driveRoot. The
                        // comparison is case-sensitive, so a destination written as d:\Archive
                        // finds no drive, and the check is skipped by the Found test.
                        if (d.Name == driveRoot)
                        {
                            dSpaceRequired = d.AvailableFreeSpace;
                            Found = true;
                            break;
                        }
                    }
                    if (Found == false)
                    {
                        return true;
                    }

                    dSpaceRequired = BytesToGigabytes(dSpaceRequired);
                    Folder Folder = new Folder();
                    Exception eFolderError = new Exception();
                    // GetDirSize reports failure through the ref argument, and only an exception
                    // with an InnerException is treated as an error. The returned size is compared
                    // directly with the free space in gigabytes.
                    double SourceSize = Folder.GetDirSize(SrceFilePath, true, ref eFolderError);
                    if (eFolderError.InnerException != null)
                    {
                        String msgError = String.Format("{0}" + Environment.NewLine + "{1}", eFolderError.Message, DriveErrorText);
                        DialogResult dlgError = MessageBox.Show(msgError, MsgTitle,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        SendStatusString(msgError);
                        SendStatusString(CancelText);
                        // Signals stopped here, and Run then sends the finished signal. No import
                        // is attempted.
                        _eventStopped.Set();
                        return false;
                    }
                    else if (dSpaceRequired < SourceSize)
                    {
                        // Reached when the source does not fit, for example with 2.5 GB free and a
                        // 3.1 GB source. The message gives both figures, and the form is told the
                        // worker has finished before false is returned.
                        String strMessage = String.Format(CDDriveFullText + Environment.NewLine + "Drive {0}: {1} GB available, {2}: {3} GB required",
                            driveRoot, dSpaceRequired, SrceFilePath, SourceSize);

                        DialogResult dlgErr = MessageBox.Show(strMessage, ImportDataText,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        object objResult3 = logForm.Invoke(logForm.m_DelegateThreadFinished, null);
                        return false;
                    }
                    // Check space left on drive and warn if only 1Gb left
                    if (dSpaceRequired - SourceSize < cMINIMUMREQUIREDSPACE)
                    {
                        // Reached when the source fits but would leave less than
                        // cMINIMUMREQUIREDSPACE, which is 1 GB, free. With 10.5 GB free and a 9.8
                        // GB source, 0.7 GB would remain, so the user is asked whether to go on.
                        String strQuery = OutOfDriveSpaceText +
                                          Environment.NewLine +
                                          HaveYouCopiedText +
                                          Environment.NewLine +
                                          NoContinueText;

                        // No is the default button, so pressing Enter cancels the import.
                        if (MessageBox.Show(strQuery, "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                            MessageBoxDefaultButton.Button2) == DialogResult.No)
                        {
                            object objResult3 = logForm.Invoke(logForm.m_DelegateThreadFinished, null);
                            return false;
                        }
                    }
                    SendStatusString(CalculatingDriveText);
                    SendStatusString(" ");
                    return true;
                }
            }
            catch
            {
                // Any failure while checking, such as a malformed path or an unreadable drive,
                // lets the import go ahead without a space check.
                return true;
            }
        }

        private double BytesToGigabytes(double _Size)
        {
            // Divides by 1024^3 = 1,073,741,824 and rounds to four decimals. For example,
            // 1,610,612,736 bytes gives 1.5, and 5,000,000 bytes gives 0.0047.
            double Size = _Size / Math.Pow(1024, 3);
            Size = Math.Round(Size, 4);
            return Size;
        }

        /// <summary>
        ///  Imports the users folder into the archive
        /// </summary>
        public bool ImportUserInfo(string source, string Destination)
        {
            // Imports every client folder directly below source into Destination, which must end
            // with a backslash. Returns false when source holds no client folder or when the stop
            // event is seen, and true otherwise. The results of CopyClientSiteInfo do not change
            // this result.
            List<Customer> SrceInformationStructure = new List<Customer>();
            List<Customer> DestInformationStructure = new List<Customer>();

            // When no subfolder of source holds a readable Client.info, there is nothing to
            // import.
            if (!GetTheListOfClients(source, ref SrceInformationStructure))
            {
                return false;
            }
            // GetTheListOfClients also returns false when Destination cannot be listed or holds no
            // client yet. In that case every source client is copied whole, without any
            // comparison.
            if (!GetTheListOfClients(Destination, ref DestInformationStructure))
            {
                foreach (Customer CurCustomer in SrceInformationStructure)
                {
                    if (CheckForStopEvent())
                    {
                        bCanceled = true;
                        return false;
                    }
                    SendStatusString(CurCustomer.Path);
                    // The Substring keeps the separator before the client folder name, so
                    // C:\Card\ClientA copied to D:\Archive\ gives D:\Archive\\ClientA. The folder
                    // name, not the client Name, decides the destination folder.
                    xmlUtils.copyDirectory(CurCustomer.Path, Destination + CurCustomer.Path.Substring(CurCustomer.Path.LastIndexOf(Path.DirectorySeparatorChar)));
                    DirectoryInfo TempInfo = new DirectoryInfo(CurCustomer.Path);
                    DirectoryInfo[] ClntDir = TempInfo.GetDirectories();
                    foreach (DirectoryInfo SiteInfolist in ClntDir)
                    {
                        DirectoryInfo[] SiteDir = SiteInfolist.GetDirectories();
                        foreach (DirectoryInfo SurveyInfo in SiteDir)
                        {
                            // stringToNextFullBar is the client folder name without the separator,
                            // such as ClientA. It is used to build each destination survey path
                            // for the log and for SendSurveyString.
                            string stringToNextFullBar = CurCustomer.Path.Substring(CurCustomer.Path.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                            SendStatusString(ReplaceText1 + " " + Destination + stringToNextFullBar + @"\" + SiteInfolist.Name + @"\" + SurveyInfo.Name);
                            // Each survey is reported after the whole client folder has been
                            // copied, so SendSurveyString finds the destination folders and can
                            // place the client's and site's info files into the destination survey
                            // folder.
                            SendSurveyString(Destination + stringToNextFullBar + @"\" + SiteInfolist.Name + @"\" + SurveyInfo.Name);
                        }
                    }
                    // Reported once per client, after all its surveys.
                    SendClientString(CurCustomer.Path);
                }
                return true;
            }
            else
            {
                foreach (Customer CurCustomer in SrceInformationStructure)
                {
                    if (CheckForStopEvent())
                    {
                        bCanceled = true;
                        return false;
                    }
                    // Destination clients are matched by the Name read from Client.info, not by
                    // folder name. When several destination clients share one Name, FindIndex
                    // takes the first.
                    int ClientIndex = DestInformationStructure.FindIndex(delegate(Customer myCustomer) { return myCustomer.Name == CurCustomer.Name; });
                    if (ClientIndex >= 0)
                    {
                        // Identical Client.info text needs no change to that file, so only the
                        // sites are merged.
                        if (CompareFiles(CurCustomer.Path + @"\Client.info", DestInformationStructure[ClientIndex].Path + @"\Client.info"))
                        {
                            CopyClientSiteInfo(CurCustomer.Path, DestInformationStructure[ClientIndex].Path);
                        }
                        else
                        {
                            // XMLCompare is used only when the texts differ. When its
                            // ContentsIdentical is true, the source Client.info is copied over the
                            // destination one without asking.
                            XMLCompare MyCompare = new XMLCompare(CurCustomer.Path + @"\Client.info", DestInformationStructure[ClientIndex].Path + @"\Client.info");
                            if (MyCompare.ContentsIdentical == true)
                            {
                                System.IO.File.Copy(CurCustomer.Path + @"\Client.info", DestInformationStructure[ClientIndex].Path + @"\Client.info", true);
                                CopyClientSiteInfo(CurCustomer.Path, DestInformationStructure[ClientIndex].Path);
                            }
                            else
                            {
                                Customer ExistCustomer = new Customer();
                                // The Name read again from each Client.info decides whether the
                                // dialog is shown. When the names agree, the user chooses in
                                // MyCompare whether the source Client.info replaces the
                                // destination one, and the sites are merged either way.
                                ExistCustomer.Name = xmlUtils.Read(CurCustomer.Path + @"\Client.info", @"CLIENT/NAME", "");
                                ExistCustomer.Address = xmlUtils.Read(CurCustomer.Path + @"\Client.info", @"CLIENT/NAME", "LocationPathID");


                                Customer New_Customer = new Customer();
                                New_Customer.Name = xmlUtils.Read(DestInformationStructure[ClientIndex].Path + @"\Client.info", @"CLIENT/NAME", "");
                                New_Customer.Address = xmlUtils.Read(DestInformationStructure[ClientIndex].Path + @"\Client.info", @"CLIENT/NAME", "LocationPathID");

                                if (ExistCustomer.Name == New_Customer.Name)
                                {
                                    if (MyCompare.ShowDialog() == DialogResult.OK)
                                    {
                                        System.IO.File.Copy(CurCustomer.Path + @"\Client.info", DestInformationStructure[ClientIndex].Path + @"\Client.info", true);
                                        SendStatusString(ReplaceText + " : " + DestInformationStructure[ClientIndex].Path);
                                        CopyClientSiteInfo(CurCustomer.Path, DestInformationStructure[ClientIndex].Path);
                                    }
                                    else
                                    {
                                        SendStatusString(KeepDestinationText + " " + Destination + CurCustomer.Name);
                                        CopyClientSiteInfo(CurCustomer.Path, DestInformationStructure[ClientIndex].Path);
                                    }
                                }
                                else
                                {
                                    // When the names differ, the destination Client.info is kept
                                    // unchanged and the sites are still merged. The log line
                                    // mentions the source Address only when it is not empty.
                                    if (CurCustomer.Address == string.Empty)
                                        SendStatusString(ReplaceText1 + " " + DestInformationStructure[ClientIndex].Path);
                                    else
                                    {
                                        SendStatusString(ReplaceText1 + " " + DestInformationStructure[ClientIndex].Path + " with data from " + CurCustomer.Address);
                                    }
                                    CopyClientSiteInfo(CurCustomer.Path, DestInformationStructure[ClientIndex].Path);
                                }
                            }
                        }
                    }
                    else
                    {
                        // No destination client has this Name, so the whole client folder is
                        // copied as in the empty-destination case. A site folder without survey
                        // subfolders gets one log line of its own, so empty sites still show up.
                        xmlUtils.copyDirectory(CurCustomer.Path, Destination + CurCustomer.Path.Substring(CurCustomer.Path.LastIndexOf(Path.DirectorySeparatorChar)));
                        DirectoryInfo TempInfo = new DirectoryInfo(CurCustomer.Path);
                        DirectoryInfo[] ClntDir = TempInfo.GetDirectories();

                        foreach (DirectoryInfo SiteInfolist in ClntDir)
                        {
                            DirectoryInfo[] SiteDir = SiteInfolist.GetDirectories();
                            string stringToNextFullBar = CurCustomer.Path.Substring(CurCustomer.Path.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                            if (SiteDir.Length == 0)
                            {
                                SendStatusString(ReplaceText1 + " " + Destination + stringToNextFullBar + @"\" + SiteInfolist.Name);
                            }
                            else
                            {
                                foreach (DirectoryInfo SurveyInfo in SiteDir)
                                {
                                    SendStatusString(ReplaceText1 + " " + Destination + CurCustomer.Name + @"\" + SiteInfolist.Name + @"\" + SurveyInfo.Name);
                                    SendSurveyString(Destination + stringToNextFullBar + @"\" + SiteInfolist.Name + @"\" + SurveyInfo.Name);
                                }
                            }
                        }
                    }
                    // Reached for matched and new clients alike, so every source client processed
                    // is reported to the form.
                    SendClientString(CurCustomer.Path);
                }
            }
            return true;

        }

        /// <summary>
        ///  Imports a single client folder into the archive
        /// </summary>
        public bool CopyClientInfo(string source, string Destination)
        {
            // Follows the same flow as ImportUserInfo, but source is one client folder that holds
            // Client.info itself, so at most one client is processed. Destination must end with a
            // backslash.
            List<Customer> SrceInformationStructure = new List<Customer>();
            List<Customer> DestInformationStructure = new List<Customer>();

            // GetUserInformation reads only source\Client.info. Without that file, or when it
            // cannot be read, nothing is imported.
            if (!GetUserInformation(source, ref SrceInformationStructure))
            {
                return false;
            }
            if (!GetTheListOfClients(Destination, ref DestInformationStructure))
            {
                foreach (Customer CurCustomer in SrceInformationStructure)
                {
                    if (CheckForStopEvent())
                    {
                        bCanceled = true;
                        return false;
                    }
                    SendStatusString(CurCustomer.Path);
                    xmlUtils.copyDirectory(CurCustomer.Path, Destination + CurCustomer.Path.Substring(CurCustomer.Path.LastIndexOf(Path.DirectorySeparatorChar)));
                    DirectoryInfo TempInfo = new DirectoryInfo(CurCustomer.Path);
                    DirectoryInfo[] ClntDir = TempInfo.GetDirectories();
                    foreach (DirectoryInfo SiteInfolist in ClntDir)
                    {
                        DirectoryInfo[] SiteDir = SiteInfolist.GetDirectories();
                        foreach (DirectoryInfo SurveyInfo in SiteDir)
                        {
                            string stringToNextFullBar = CurCustomer.Path.Substring(CurCustomer.Path.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                            SendStatusString(ReplaceText1 + " " + Destination + stringToNextFullBar + @"\" + SiteInfolist.Name + @"\" + SurveyInfo.Name);
                            SendSurveyString(Destination + stringToNextFullBar + @"\" + SiteInfolist.Name + @"\" + SurveyInfo.Name);
                        }
                    }
                    SendClientString(CurCustomer.Path);
                }
                return true;
            }
            else
            {
                // The stop event is checked per client, which with a single source client means
                // once.
                foreach (Customer CurCustomer in SrceInformationStructure)
                {
                    if (CheckForStopEvent())
                    {
                        bCanceled = true;
                        return false;
                    }
                    // Matching by Name, the three-step comparison and the dialog work exactly as
                    // in ImportUserInfo.
                    int ClientIndex = DestInformationStructure.FindIndex(delegate(Customer myCustomer) { return myCustomer.Name == CurCustomer.Name; });
                    if (ClientIndex >= 0)
                    {
                        if (CompareFiles(CurCustomer.Path + @"\Client.info", DestInformationStructure[ClientIndex].Path + @"\Client.info"))
                        {
                            CopyClientSiteInfo(CurCustomer.Path, DestInformationStructure[ClientIndex].Path);
                        }
                        else
                        {
                            XMLCompare MyCompare = new XMLCompare(CurCustomer.Path + @"\Client.info",
                                DestInformationStructure[ClientIndex].Path + @"\Client.info");

                            if (MyCompare.ContentsIdentical == true)
                            {
                                System.IO.File.Copy(CurCustomer.Path + @"\Client.info",
                                    DestInformationStructure[ClientIndex].Path + @"\Client.info", true);
                                CopyClientSiteInfo(CurCustomer.Path, DestInformationStructure[ClientIndex].Path);
                            }
                            else
                            {
                                Customer ExistCustomer = new Customer();
                                ExistCustomer.Name = xmlUtils.Read(CurCustomer.Path + @"\Client.info", @"CLIENT/NAME", "");
                                ExistCustomer.Address = xmlUtils.Read(CurCustomer.Path + @"\Client.info", @"CLIENT/NAME", "LocationPathID");

                                Customer New_Customer = new Customer();
                                New_Customer.Name = xmlUtils.Read(DestInformationStructure[ClientIndex].Path + @"\Client.info", @"CLIENT/NAME", "");
                                New_Customer.Address = xmlUtils.Read(DestInformationStructure[ClientIndex].Path + @"\Client.info", @"CLIENT/NAME", "LocationPathID");

                                if (ExistCustomer.Name == New_Customer.Name)
                                {
                                    if (MyCompare.ShowDialog() == DialogResult.OK)
                                    {
                                        System.IO.File.Copy(CurCustomer.Path + @"\Client.info",
                                            DestInformationStructure[ClientIndex].Path + @"\Client.info", true);
                                        SendStatusString(ReplaceText + " : " + DestInformationStructure[ClientIndex].Path);
                                        CopyClientSiteInfo(CurCustomer.Path, DestInformationStructure[ClientIndex].Path);
                                    }
                                    else
                                    {
                                        SendStatusString(KeepDestinationText + " " + Destination + CurCustomer.Name);
                                        CopyClientSiteInfo(CurCustomer.Path, DestInformationStructure[ClientIndex].Path);
                                    }
                                }
                                else
                                {
                                    if (CurCustomer.Address == string.Empty)
                                        SendStatusString(ReplaceText1 + " " + DestInformationStructure[ClientIndex].Path);
                                    else
                                    {
                                        SendStatusString(ReplaceText1 + " " + DestInformationStructure[ClientIndex].Path + " with data from " + CurCustomer.Address);
                                    }
                                    CopyClientSiteInfo(CurCustomer.Path, DestInformationStructure[ClientIndex].Path);
                                }
                            }
                        }
                    }
                    else
                    {
                        xmlUtils.copyDirectory(CurCustomer.Path, Destination + CurCustomer.Path.Substring(CurCustomer.Path.LastIndexOf(Path.DirectorySeparatorChar)));
                        DirectoryInfo TempInfo = new DirectoryInfo(CurCustomer.Path);
                        DirectoryInfo[] ClntDir = TempInfo.GetDirectories();

                        foreach (DirectoryInfo SiteInfolist in ClntDir)
                        {
                            DirectoryInfo[] SiteDir = SiteInfolist.GetDirectories();
                            string stringToNextFullBar = CurCustomer.Path.Substring(CurCustomer.Path.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                            if (SiteDir.Length == 0)
                            {
                                SendStatusString(ReplaceText1 + " " + Destination + stringToNextFullBar + @"\" + SiteInfolist.Name);
                            }
                            else
                            {
                                foreach (DirectoryInfo SurveyInfo in SiteDir)
                                {
                                    SendStatusString(ReplaceText1 + " " + Destination + CurCustomer.Name
                                                                            + @"\" + SiteInfolist.Name + @"\" + SurveyInfo.Name);
                                    SendSurveyString(Destination + stringToNextFullBar + @"\" + SiteInfolist.Name + @"\" + SurveyInfo.Name);
                                }
                            }
                        }
                    }
                    SendClientString(CurCustomer.Path);
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the client information of a single client folder
        /// </summary>
        private bool GetUserInformation(string stSourceRoot, ref List<Customer> CustomerStructure)
        {
            Customer NewCustomer;
            string TestingPath;

            // Unlike GetTheListOfClients, the root itself is the client folder, and its subfolders
            // are not looked at. The list is appended to, and the result is true only when the
            // list ends up non-empty.
            DirectoryInfo rootDir = new DirectoryInfo(stSourceRoot);

            TestingPath = stSourceRoot + "\\Client.info";
            if (System.IO.File.Exists(TestingPath))
            {
                try
                {
                    NewCustomer = new Customer();
                    NewCustomer.Name = xmlUtils.Read(TestingPath, @"CLIENT/NAME", @"");
                    NewCustomer.Address = xmlUtils.Read(TestingPath, @"CLIENT/NAME", @"LocationPathID");
                    NewCustomer.Path = rootDir.FullName;
                    CustomerStructure.Add(NewCustomer);
                }
                catch
                {
                    // A read failure is only shown to the user. The client is left out, and the
                    // method carries on whichever button is pressed.
                    DialogResult rst = MessageBox.Show(TestingPath, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                }
            }
            if (CustomerStructure.Count == 0)
            {
                return false;
            }
            else return true;
        }

        /// <summary>
        /// Reads the client information of every client folder below the root
        /// </summary>
        private bool GetTheListOfClients(string stSourceRoot, ref List<Customer> CustomerStructure)
        {
            // Any exception outside the per-file try, such as a missing or unreadable root folder,
            // makes the method return false. Callers treat that like an archive with no clients.
            try
            {
                Customer NewCustomer;
                string TestingPath;

                DirectoryInfo rootDir = new DirectoryInfo(stSourceRoot);
                DirectoryInfo[] dirinfo = rootDir.GetDirectories();

                // Looks one level deep only: a subfolder counts as a client when it holds a
                // Client.info.
                for (int i = 0; i <= dirinfo.GetUpperBound(0); i++)
                {
                    TestingPath = dirinfo[i].FullName + "\\Client.info";
                    if (System.IO.File.Exists(TestingPath))
                    {
                        try
                        {
                            NewCustomer = new Customer();
                            NewCustomer.Name = xmlUtils.Read(TestingPath, @"CLIENT/NAME", @"");
                            NewCustomer.Address = xmlUtils.Read(TestingPath, @"CLIENT/NAME", @"LocationPathID");
                            NewCustomer.Path = dirinfo[i].FullName;
                            CustomerStructure.Add(NewCustomer);
                        }
                        catch
                        {
                            DialogResult rst = MessageBox.Show(TestingPath, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                        }
                    }
                }
                // Counts the whole list, which is appended to, so entries the caller added
                // beforehand also count.
                if (CustomerStructure.Count == 0)
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the site information of every site folder of a client
        /// </summary>
        private bool GetListofSitesInClient(string stSourceRoot, ref List<ClientSite> CrntClientSite)
        {
            // The list passed in is replaced, so earlier entries are dropped. Unlike
            // GetTheListOfClients, this method does not catch a missing root folder, so
            // GetDirectories throws.
            CrntClientSite = new List<ClientSite>();
            ClientSite NewSite;
            string TestingPath;

            DirectoryInfo rootDir = new DirectoryInfo(stSourceRoot);
            DirectoryInfo[] dirinfo = rootDir.GetDirectories();

            for (int i = 0; i <= dirinfo.GetUpperBound(0); i++)
            {
                TestingPath = dirinfo[i].FullName + "\\Site.info";
                if (System.IO.File.Exists(TestingPath))
                {
                    try
                    {
                        // NewSite is a struct, and both of its fields are assigned before Add, so
                        // every entry gets its own Address and Path.
                        NewSite.Address = xmlUtils.Read(TestingPath, @"SITE/NAME", @"SiteName");
                        NewSite.Path = dirinfo[i].FullName;
                        CrntClientSite.Add(NewSite);
                    }
                    catch
                    {
                        DialogResult rst = MessageBox.Show(TestingPath, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    // A subfolder without Site.info is no site, and is passed over.
                    continue;
                }
            }
            // False when no subfolder is a site. On the destination side, CopySiteInfo and
            // CopyClientSiteInfo treat that as an empty client and copy sites whole.
            if (CrntClientSite.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts a name only if it can stand as a single folder name: not empty, not . or .., and
        /// free of the characters Path.GetInvalidFileNameChars lists, which on Windows include both
        /// slashes and the colon. So North Yard passes, while A/B, .. and the empty string fail.
        /// </summary>
        private static bool IsPlainFolderName(string name)
        {
            return !string.IsNullOrEmpty(name)
                && name != "." && name != ".."
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// Compares the two files as whole strings with ordinal equality, so any difference in
        /// whitespace or line endings counts as different and sends the caller on to XMLCompare.
        /// File.OpenText throws when either file is missing.
        /// </summary>
        private bool CompareFiles(string SourceFile, string DestinationFile)
        {
            TextReader srceInfoInfo = File.OpenText(SourceFile);
            TextReader destInfoInfo = File.OpenText(DestinationFile);

            string stSource = srceInfoInfo.ReadToEnd();
            string stDstn = destInfoInfo.ReadToEnd();

            bool AreTheSame = false;        // assume files are NOT identical

            if (stSource == stDstn)
            {
                AreTheSame = true;
            }

            srceInfoInfo.Close();
            destInfoInfo.Close();

            // FALSE : files are different
            return (AreTheSame);
        }

        /// <summary>
        /// Imports the single site folder SourceFiles into the destination client folder
        /// Destination. Returns false when the site's parent holds no readable sites, when
        /// SourceFiles is not among them, or when its site name is not a plain folder name.
        /// </summary>
        private bool CopySiteInfo(string SourceFiles, string Destination)
        {
            List<ClientSite> SrceClientSite = new List<ClientSite>();
            List<ClientSite> DestClientSite = new List<ClientSite>();

            DirectoryInfo rootDir = new DirectoryInfo(SourceFiles);
            DirectoryInfo ParentDir = rootDir.Parent;
            // Sites are listed from the parent client folder so that the entry for SourceFiles,
            // with its site name, can be found.
            if (!GetListofSitesInClient(ParentDir.FullName, ref SrceClientSite))
            {
                return false;
            }
            // Paths are matched by exact string equality against DirectoryInfo.FullName, so a
            // SourceFiles with a trailing backslash or different letter case finds nothing. The
            // default struct then has a null Address, and the check below returns false.
            ClientSite CurSite = SrceClientSite.Find(delegate(ClientSite mysite) { return mysite.Path == SourceFiles; });
            if (!IsPlainFolderName(CurSite.Address))
            {
                return false;
            }

            //if site doesn't exists then site and files are copied to the destination
            if (!GetListofSitesInClient(Destination, ref DestClientSite))
            {
                // The site folder is copied under its site name, not its folder name. A source
                // folder S1 whose Site.info names the site North Yard becomes Destination\North
                // Yard.
                xmlUtils.copyDirectory(CurSite.Path, Destination + @"\" + CurSite.Address);
                DirectoryInfo tmpsitedir = new DirectoryInfo(CurSite.Path);
                DirectoryInfo[] sitesurveylist = tmpsitedir.GetDirectories();
                if (sitesurveylist.Length == 0)
                {
                    SendStatusString(ReplaceText1 + " " + Destination + @"\" + CurSite.Address);
                    SendStatusString(Destination + @"\" + CurSite.Address);
                }
                else
                {
                    foreach (DirectoryInfo mysurvey in sitesurveylist)
                    {
                        SendStatusString(ReplaceText1 + " " + Destination + @"\" + CurSite.Address + @"\" + mysurvey.Name);
                        SendSurveyString(Destination + @"\" + CurSite.Address + @"\" + mysurvey.Name);
                    }
                }
                return true;
            }
            // Destination sites are matched by site name, and the first match wins.
            int index = DestClientSite.FindIndex(delegate(ClientSite mysite) { return mysite.Address == CurSite.Address; });

            // if site exists then the matching surveys are copied
            if (index >= 0)
            {
                // Uses the same three steps as for clients. Identical text leaves Site.info alone,
                // XMLCompare's ContentsIdentical copies the source file over without asking, and
                // otherwise the dialog decides. Every branch then merges the surveys with
                // CopySiteSurveys.
                if (CompareFiles(CurSite.Path + @"\Site.info", DestClientSite[index].Path + @"\Site.info"))
                {
                    CopySiteSurveys(CurSite.Path, DestClientSite[index].Path);
                }
                else
                {
                    XMLCompare MyCompare = new XMLCompare(CurSite.Path + @"\Site.info", DestClientSite[index].Path + @"\Site.info");
                    if (MyCompare.ContentsIdentical == true)
                    {
                        System.IO.File.Copy(CurSite.Path + @"\Site.info", DestClientSite[index].Path + @"\Site.info", true);
                        CopySiteSurveys(CurSite.Path, DestClientSite[index].Path);
                    }
                    else if (MyCompare.ShowDialog() == DialogResult.OK)
                    {
                        System.IO.File.Copy(CurSite.Path + @"\Site.info", DestClientSite[index].Path + @"\Site.info", true);
                        string[] mysendstring = { ReplaceSiteText, " : ", DestClientSite[index].Path, @"\", CurSite.Address };
                        SendStatusString(string.Concat(mysendstring));
                        CopySiteSurveys(CurSite.Path, DestClientSite[index].Path);
                    }
                    else
                    {
                        string[] mysendstring = { KeepSiteText, " ", Destination, @"\", CurSite.Address };
                        SendStatusString(string.Concat(mysendstring));
                        CopySiteSurveys(CurSite.Path, DestClientSite[index].Path);
                    }
                }
            }
            else
            {
                // No destination site has this name, so the site is copied whole under its site
                // name, as in the empty-destination case above.
                xmlUtils.copyDirectory(CurSite.Path, Destination + @"\" + CurSite.Address);
                DirectoryInfo tmpsitedir = new DirectoryInfo(CurSite.Path);
                DirectoryInfo[] sitesurveylist = tmpsitedir.GetDirectories();
                if (sitesurveylist.Length == 0)
                {
                    SendStatusString(ReplaceText1 + " " + Destination + @"\" + CurSite.Address);
                }
                else
                {
                    foreach (DirectoryInfo mysurvey in sitesurveylist)
                    {
                        SendStatusString(ReplaceText1 + " " + Destination + @"\" + CurSite.Address + @"\" + mysurvey.Name);
                        SendSurveyString(Destination + @"\" + CurSite.Address + @"\" + mysurvey.Name);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Merges all sites of one source client folder into a destination client folder, after the
        /// client methods have dealt with Client.info. Returns false when the source client has no
        /// sites or when the stop event is seen.
        /// </summary>
        private bool CopyClientSiteInfo(string cSourcePath, string cDestinationPath)
        {
            List<ClientSite> SrceClientSite = new List<ClientSite>();
            List<ClientSite> DestClientSite = new List<ClientSite>();

            if (!GetListofSitesInClient(cSourcePath, ref SrceClientSite))
            {
                return false;
            }
            //if sites don't exist then sites and files are copied to the destination
            if (!GetListofSitesInClient(cDestinationPath, ref DestClientSite))
            {
                // The destination has no sites, so every source site with a plain folder name is
                // copied whole under its site name. The other sites are skipped without a log
                // line.
                foreach (ClientSite mySite in SrceClientSite)
                {
                    if (CheckForStopEvent())
                    {
                        bCanceled = true;
                        return false;
                    }
                    if (!IsPlainFolderName(mySite.Address))
                    {
                        continue;
                    }
                    xmlUtils.copyDirectory(mySite.Path, cDestinationPath + @"\" + mySite.Address);
                    DirectoryInfo tmpsitedir = new DirectoryInfo(mySite.Path);
                    DirectoryInfo[] sitesurveylist = tmpsitedir.GetDirectories();
                    if (sitesurveylist.Length == 0)
                    {
                        string[] mysendstring = { ReplaceText1, " ", cDestinationPath, @"\", mySite.Address };
                        SendStatusString(string.Concat(mysendstring));
                        SendStatusString(cDestinationPath + @"\" + mySite.Address);
                    }
                    else
                    {
                        foreach (DirectoryInfo mysurvey in sitesurveylist)
                        {
                            string[] mysendstring = { ReplaceText1, " ", cDestinationPath, @"\", mySite.Address, @"\", mysurvey.Name };
                            SendStatusString(string.Concat(mysendstring));
                            string[] mysendsstring = { cDestinationPath, @"\", mySite.Address, @"\", mysurvey.Name };
                            SendSurveyString(string.Concat(mysendsstring));
                        }
                    }
                }
                return true;
            }
            // Each source site is matched by site name. A matched site keeps its destination
            // folder whatever that folder is called, and only unmatched sites need a plain name
            // for a new folder.
            foreach (ClientSite mySite in SrceClientSite)
            {
                if (CheckForStopEvent())
                {
                    bCanceled = true;
                    return false;
                }
                int index = DestClientSite.FindIndex(delegate(ClientSite mysite) { return mysite.Address == mySite.Address; });

                // if site exists then the matching surveys are copied
                if (index >= 0)
                {
                    if (CompareFiles(mySite.Path + @"\Site.info", DestClientSite[index].Path + @"\Site.info"))
                    {
                        CopySiteSurveys(mySite.Path, DestClientSite[index].Path);
                    }
                    else
                    {
                        XMLCompare MyCompare = new XMLCompare(mySite.Path + @"\Site.info", DestClientSite[index].Path + @"\Site.info");
                        if (MyCompare.ContentsIdentical == true)
                        {
                            System.IO.File.Copy(mySite.Path + @"\Site.info", DestClientSite[index].Path + @"\Site.info", true);
                            CopySiteSurveys(mySite.Path, DestClientSite[index].Path);
                        }
                        else if (MyCompare.ShowDialog() == DialogResult.OK)
                        {
                            System.IO.File.Copy(mySite.Path + @"\Site.info", DestClientSite[index].Path + @"\Site.info", true);
                            string[] mysendstring = { ReplaceSiteText, " : ", DestClientSite[index].Path, @"\", mySite.Address };
                            SendStatusString(string.Concat(mysendstring));
                            CopySiteSurveys(mySite.Path, DestClientSite[index].Path);
                        }
                        else
                        {
                            string[] mysendstring = { KeepSiteText, " ", cDestinationPath, @"\", mySite.Address };
                            SendStatusString(string.Concat(mysendstring));
                            CopySiteSurveys(mySite.Path, DestClientSite[index].Path);
                        }
                    }
                }
                else
                {
                    if (!IsPlainFolderName(mySite.Address))
                    {
                        continue;
                    }
                    xmlUtils.copyDirectory(mySite.Path, cDestinationPath + @"\" + mySite.Address);
                    DirectoryInfo tmpsitedir = new DirectoryInfo(mySite.Path);
                    DirectoryInfo[] sitesurveylist = tmpsitedir.GetDirectories();
                    if (sitesurveylist.Length == 0)
                    {
                        string[] mysendstring = { ReplaceText1, " ", cDestinationPath, @"\", mySite.Address };
                        SendStatusString(string.Concat(mysendstring));
                    }
                    else
                    {
                        foreach (DirectoryInfo mysurvey in sitesurveylist)
                        {
                            string[] mysendstring = { ReplaceText1, " ", cDestinationPath, @"\", mySite.Address, @"\", mysurvey.Name };
                            SendStatusString(string.Concat(mysendstring));
                            string[] mysendsstring = { cDestinationPath, @"\", mySite.Address, @"\", mysurvey.Name };
                            SendSurveyString(string.Concat(mysendsstring));
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Imports one source survey folder into the destination site folder DestinationSite.
        /// Unlike the methods that handle several clients or sites, it does not poll the stop
        /// event.
        /// </summary>
        private bool CopySurveyInfo(string SrceSurveyPath, string DestinationSite)
        {
            List<SiteSurvey> DestSiteSurvYInfo = new List<SiteSurvey>();
            List<SiteSurvey> SrceSiteSurvYInfo = new List<SiteSurvey>();
            int i; string stu;

            // The p330 folder under the product's My Documents folder is scratch space. It is used
            // below to keep the destination's Survey.info while observation files are merged.
            if (!Directory.Exists(m_Calderex.MyDocumentsFolder + "\\" + Application.ProductName + @"\p330"))
            {
                DirectoryInfo p330_foldr = Directory.CreateDirectory((m_Calderex.MyDocumentsFolder + "\\" + Application.ProductName + @"\p330"));
            }

            DirectoryInfo rootDir = new DirectoryInfo(SrceSurveyPath);
            DirectoryInfo ParentDir = rootDir.Parent;
            // Surveys are listed from the parent site folder so that the entry whose Path equals
            // SrceSurveyPath can be found. A site with no readable surveys returns false.
            if (!GetListofSurveyDat(ParentDir.FullName, ref SrceSiteSurvYInfo))
            {
                return false;
            }
            // Uses an exact path match, as in CopySiteInfo. Without a match, mySiteSurvey.Path is
            // null and the LastIndexOf calls below throw.
            SiteSurvey mySiteSurvey = SrceSiteSurvYInfo.Find(delegate(SiteSurvey Survey) { return Survey.Path == SrceSurveyPath; });
            if (!GetListofSurveyDat(SrceSurveyPath, ref SrceSiteSurvYInfo))
            {
                return false;
            }
            // The destination site has no surveys yet, so the survey folder is copied under its
            // own folder name, the text after the last separator. For example, ...\Site1\S01 gives
            // S01.
            if (!GetListofSurveyDat(DestinationSite, ref DestSiteSurvYInfo))
            {
                i = mySiteSurvey.Path.LastIndexOf(Path.DirectorySeparatorChar);
                stu = mySiteSurvey.Path.Substring(i + 1);
                xmlUtils.copyDirectory(mySiteSurvey.Path, DestinationSite + @"\" + stu);

                string[] mysendstring = { ReplaceText1, " ", DestinationSite, @"\", stu };
                SendStatusString(string.Concat(mysendstring));

                SendSurveyString(DestinationSite + @"\" + stu);
                return true;
            }

            i = mySiteSurvey.Path.LastIndexOf(Path.DirectorySeparatorChar);
            stu = mySiteSurvey.Path.Substring(i + 1);
            // A Survey.info in a folder of the same name marks an existing destination survey.
            // Otherwise the folder is copied whole in the last branch.
            if (System.IO.File.Exists(DestinationSite + @"\" + stu + @"\Survey.info"))
            {
                // When XMLutilities finds the two folder structures identical, nothing is copied,
                // KeepNewText (by default Identical, not copied:) is logged, and the survey is
                // still reported.
                if (xmlUtils.FolderStructureIdentical(mySiteSurvey.Path, DestinationSite + @"\" + stu))
                {
                    string[] mysendstring = { KeepNewText, " ", DestinationSite, @"\", stu };
                    SendStatusString(string.Concat(mysendstring));

                    SendSurveyString(DestinationSite + @"\" + stu);
                    return true;
                }

                // With identical Survey.info text, copySurveyInfo only brings over missing
                // observation files and runs the observation merge.
                if (CompareFiles(mySiteSurvey.Path + @"\Survey.info", DestinationSite + @"\" + stu + @"\Survey.info"))
                {
                    copySurveyInfo(mySiteSurvey.Path, DestinationSite + @"\" + stu);
                }
                else
                {
                    XMLCompare MyCompare = new XMLCompare(mySiteSurvey.Path + @"\Survey.info", DestinationSite + @"\" + stu + @"\Survey.info");
                    if (MyCompare.ContentsIdentical == true)
                    {
                        // Observation files are merged before Survey.info is overwritten, so the
                        // Survey.info left at the end is the source one.
                        copySurveyInfo(mySiteSurvey.Path, DestinationSite + @"\" + stu);
                        System.IO.File.Copy(mySiteSurvey.Path + @"\Survey.info", DestinationSite + @"\" + stu + @"\Survey.info", true);
                    }
                    else if (MyCompare.ShowDialog() == DialogResult.OK)
                    {
                        copySurveyInfo(mySiteSurvey.Path, DestinationSite + @"\" + stu);
                        System.IO.File.Copy(mySiteSurvey.Path + @"\Survey.info", DestinationSite + @"\" + stu + @"\Survey.info", true);
                        string[] mysendstring = { ReplaceText, " ", DestinationSite, @"\", stu };
                        SendStatusString(string.Concat(mysendstring));

                        SendSurveyString(DestinationSite + @"\" + stu);
                    }
                    else
                    {
                        // The user kept the destination, so its Survey.info is saved in the p330
                        // folder, the observation files are merged, and the saved file is written
                        // back. The destination's Survey.info is therefore the one it had before
                        // the merge.
                        System.IO.File.Copy(DestinationSite + @"\" + stu + @"\Survey.info", (m_Calderex.MyDocumentsFolder + "\\" + Application.ProductName + @"\p330\Survey.info"), true);
                        copySurveyInfo(mySiteSurvey.Path, DestinationSite + @"\" + stu);
                        System.IO.File.Copy(m_Calderex.MyDocumentsFolder + "\\" + Application.ProductName + @"\p330\Survey.info", DestinationSite + @"\" + stu + @"\Survey.info", true);

                        string[] mysendstring = { KeepOldText, " ", DestinationSite, @"\", stu };
                        SendStatusString(string.Concat(mysendstring));

                        SendSurveyString(DestinationSite + @"\" + stu);
                    }
                }
            }
            else
            {
                // A destination folder of that name without a Survey.info, or no such folder at
                // all, is treated as a new survey, and the source folder is copied whole.
                xmlUtils.copyDirectory(mySiteSurvey.Path, DestinationSite + @"\" + stu);
                string[] mysendstring = { ReplaceText1, " ", DestinationSite, @"\", stu };
                SendStatusString(string.Concat(mysendstring));
            }
            return true;
        }

        /// <summary>
        /// Merges every survey of one source site folder into the destination site folder, using
        /// the same steps as CopySurveyInfo for each survey. It is called by the site methods after
        /// Site.info has been handled, and it does not poll the stop event.
        /// </summary>
        private bool CopySiteSurveys(string SrceSitePath, string DestinationSite)
        {
            List<SiteSurvey> SrceSiteSurvYInfo = new List<SiteSurvey>();
            List<SiteSurvey> DestSiteSurvYInfo = new List<SiteSurvey>();

            if (!Directory.Exists(m_Calderex.MyDocumentsFolder + "\\" + Application.ProductName + @"\p330"))
            {
                DirectoryInfo p330_foldr = Directory.CreateDirectory((m_Calderex.MyDocumentsFolder + "\\" + Application.ProductName + @"\p330"));
            }
            // A source site without readable surveys returns false with nothing copied.
            if (!GetListofSurveyDat(SrceSitePath, ref SrceSiteSurvYInfo))
            {
                return false;
            }
            int i; string stu;
            // An empty destination site takes each source survey folder whole, under its own
            // folder name.
            if (!GetListofSurveyDat(DestinationSite, ref DestSiteSurvYInfo))
            {
                foreach (SiteSurvey mySrceSiteSurvey in SrceSiteSurvYInfo)
                {
                    i = mySrceSiteSurvey.Path.LastIndexOf(Path.DirectorySeparatorChar);
                    stu = mySrceSiteSurvey.Path.Substring(i + 1);
                    xmlUtils.copyDirectory(mySrceSiteSurvey.Path, DestinationSite + @"\" + stu);
                    string[] mysendstring = { ReplaceText1, " ", DestinationSite, @"\", stu };
                    SendStatusString(string.Concat(mysendstring));

                    SendSurveyString(DestinationSite + @"\" + stu);
                }
                return true;
            }
            foreach (SiteSurvey mySrceSiteSurvey in SrceSiteSurvYInfo)
            {
                i = mySrceSiteSurvey.Path.LastIndexOf(Path.DirectorySeparatorChar);
                stu = mySrceSiteSurvey.Path.Substring(i + 1);
                // Surveys are matched by folder name, such as S01 in both sites, not by any value
                // in Survey.info.
                if (System.IO.File.Exists(DestinationSite + @"\" + stu + @"\Survey.info"))
                {
                    // An identical folder structure is logged and reported, and nothing is copied.
                    // Every later branch ends in copySurveyInfo, so an existing survey only gains
                    // observation files it lacks plus whatever MergeObservationFiles merges.
                    if (xmlUtils.FolderStructureIdentical(mySrceSiteSurvey.Path, DestinationSite + @"\" + stu))
                    {
                        string[] mysendstring = { KeepNewText, " ", DestinationSite, @"\", stu };
                        SendStatusString(string.Concat(mysendstring));

                        SendSurveyString(DestinationSite + @"\" + stu);
                    }
                    else if (CompareFiles(mySrceSiteSurvey.Path + @"\Survey.info", DestinationSite + @"\" + stu + @"\Survey.info"))
                    {
                        copySurveyInfo(mySrceSiteSurvey.Path, DestinationSite + @"\" + stu);
                    }
                    else
                    {
                        XMLCompare MyCompare = new XMLCompare(mySrceSiteSurvey.Path + @"\Survey.info", DestinationSite + @"\" + stu + @"\Survey.info");
                        if (MyCompare.ContentsIdentical == true)
                        {
                            copySurveyInfo(mySrceSiteSurvey.Path, DestinationSite + @"\" + stu);
                            System.IO.File.Copy(mySrceSiteSurvey.Path + @"\Survey.info", DestinationSite + @"\" + stu + @"\Survey.info", true);
                        }
                        else if (MyCompare.ShowDialog() == DialogResult.OK)
                        {
                            copySurveyInfo(mySrceSiteSurvey.Path, DestinationSite + @"\" + stu);
                            System.IO.File.Copy(mySrceSiteSurvey.Path + @"\Survey.info", DestinationSite + @"\" + stu + @"\Survey.info", true);
                            string[] mysendstring = { ReplaceText, " ", DestinationSite, @"\", stu };
                            SendStatusString(string.Concat(mysendstring));

                            SendSurveyString(DestinationSite + @"\" + stu);
                        }
                        else
                        {
                            // This saves and restores the destination's Survey.info around the
                            // merge, as in CopySurveyInfo, because the user chose to keep the
                            // existing details.
                            System.IO.File.Copy(DestinationSite + @"\" + stu + @"\Survey.info", m_Calderex.MyDocumentsFolder + "\\" + Application.ProductName + @"\p330\Survey.info", true);
                            copySurveyInfo(mySrceSiteSurvey.Path, DestinationSite + @"\" + stu);
                            System.IO.File.Copy(m_Calderex.MyDocumentsFolder + "\\" + Application.ProductName + @"\p330\Survey.info", DestinationSite + @"\" + stu + @"\Survey.info", true);

                            string[] mysendstring = { KeepOldText, " ", DestinationSite, @"\", stu };
                            SendStatusString(string.Concat(mysendstring));

                            SendSurveyString(DestinationSite + @"\" + stu);
                        }
                    }
                }
                else
                {
                    xmlUtils.copyDirectory(mySrceSiteSurvey.Path, DestinationSite + @"\" + stu);
                    string[] mysendstring = { ReplaceText1, " ", DestinationSite, @"\", stu };
                    SendStatusString(string.Concat(mysendstring));

                    SendSurveyString(DestinationSite + @"\" + stu);
                }
            }
            return true;
        }

        /// <summary>
        /// Copies from stOldlocation, the source survey, to stNewLocation, the destination survey,
        /// each observation file whose exact name is not yet at the destination, then calls
        /// MergeObservationFiles. Only the listed extensions count as observations, and they are
        /// compared in upper case, so .wav and .WAV both match.
        /// </summary>
        private void copySurveyInfo(string stOldlocation, string stNewLocation)
        {
            DirectoryInfo Sit = new DirectoryInfo(stNewLocation);
            DirectoryInfo St = new DirectoryInfo(stOldlocation);

            // The copy loop never replaces a file that is already at the destination. Example: the
            // destination holds A.wav and B.dat, and the source holds A.wav, C.mp3 and notes.txt.
            // Only C.mp3 is copied: notes.txt is not an observation, and this loop leaves A.wav as
            // it is.
            FileInfo[] myDestFiles = Sit.GetFiles();
            System.Collections.Generic.List<string> DestObservations = new List<string>();

            foreach (FileInfo fi in myDestFiles)  //this loop lists the observations already at the destination
            {
                if (fi.Name != "Site.info")
                {
                    string mystring = Path.GetExtension(fi.Name);
                    mystring = mystring.ToUpper();
                    switch (mystring)
                    {
                        case ".IQ":
                        case ".RAW":
                        case ".CLIP":
                        case ".BPD":
                        case ".FLAC":
                        case ".MIDI":
                        case ".MP2":
                        case ".MP3":
                        case ".WAV":
                        case ".DAT":
                        case ".IFM":
                            DestObservations.Add(fi.Name);
                            break;
                    }
                }
            }
            FileInfo[] surveyFiles = St.GetFiles();

            int index;
            foreach (FileInfo srcfi in surveyFiles)  //this loop copies the missing observations
            {
                if (srcfi.Name.ToLower() != "Site.info")
                {
                    // Names are matched case-sensitively against the destination list.
                    index = DestObservations.FindIndex(delegate(string myObservation) { return myObservation == srcfi.Name; });
                    if (index < 0)
                    {
                        string mystring = Path.GetExtension(srcfi.Name);
                        mystring = mystring.ToUpper();
                        switch(mystring)
                        {
                            case ".IQ":
                            case ".RAW":
                            case ".CLIP":
                            case ".BPD":
                            case ".FLAC":
                            case ".MIDI":
                            case ".MP2":
                            case ".MP3":
                            case ".WAV":
                            case ".DAT":
                            case ".IFM":
                                System.IO.File.Copy(stOldlocation + @"\" + srcfi.Name, stNewLocation + @"\" + srcfi.Name, true);
                                string[] mysendstring = { ReplaceText1, " ", stNewLocation, @"\", srcfi.Name };
                                SendStatusString(string.Concat(mysendstring));
                                break;
                        }
                   }
                }
            }

            // Add merge text for binary observation files
            if (xmlUtils.MergeObservationFiles(stOldlocation, stNewLocation))
            {
                SendStatusString(MergeBinaryText + " " + stNewLocation);
            }
        }

        /// <summary>
        /// Reads the survey information of every survey folder below the root
        /// </summary>
        private bool GetListofSurveyDat(string stSourceRoot, ref List<SiteSurvey> CrntSiteSurvey)
        {
            // Appends one entry for each immediate subfolder that holds a Survey.info. The list is
            // not cleared first, and the result is false only when the whole list is empty.
            // GetDirectories is not caught here, so a missing root folder throws.
            SiteSurvey NewSurvey;
            string TestingPath;

            DirectoryInfo rootDir = new DirectoryInfo(stSourceRoot);
            DirectoryInfo[] dirinfo = rootDir.GetDirectories();

            for (int i = 0; i <= dirinfo.GetUpperBound(0); i++)
            {
                TestingPath = dirinfo[i].FullName + "\\Survey.info";
                if (System.IO.File.Exists(TestingPath))
                {
                    try
                    {
                        // NewSurvey is a struct, and all six fields are assigned before Add. If a
                        // Read throws, the entry is left out and the error box shows the file's
                        // path.
                        NewSurvey.Start = xmlUtils.Read(TestingPath, @"SURVEY/NAME", @"StartTime");
                        NewSurvey.Finish = xmlUtils.Read(TestingPath, @"SURVEY/NAME", @"FinishTime");
                        NewSurvey.Path = dirinfo[i].FullName;
                        NewSurvey.sDate = xmlUtils.Read(TestingPath, @"SURVEY/NAME", @"Date");
                        NewSurvey.sTime = xmlUtils.Read(TestingPath, @"SURVEY/NAME", @"Time");
                        NewSurvey.Crew = xmlUtils.Read(TestingPath, @"SURVEY/NAME", @"Crew");
                        CrntSiteSurvey.Add(NewSurvey);
                    }
                    catch
                    {
                        DialogResult rst = MessageBox.Show(TestingPath, "", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                    }
                }
            }
            if (CrntSiteSurvey.Count == 0)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Internal Properties

        /// <summary>	
        /// This function is used to Set Strings	
        /// </summary>	
        void SetStrings()
        {
            // Each text is looked up by key under a language-specific prefix and paired with the
            // English text passed as the third argument of ReadSetting.
            Strings.RecordMessage(@"ImportProcess.SetStrings - start");
            string strEntryPrefix = null;
            // The prefix is .//mol// followed by the ToString value of the current language, so
            // each language has its own group of entries.
            strEntryPrefix = ".//mol//" + m_Calderex.CurrentLanguage.ToString();

            EstimatedTimeText = Strings.ReadSetting(strEntryPrefix, @"EstimatedTimeText", @"Estimated time to import = ");
            ImportingFilesText = Strings.ReadSetting(strEntryPrefix, @"ImportingFilesText", @"Importing Files...");
            KeepNewText = Strings.ReadSetting(strEntryPrefix, @"KeepNewText", @"Identical, not copied:");
            OutputFilesText = Strings.ReadSetting(strEntryPrefix, @"OutputFilesText", @"Output File Count:");
            ImportedDirectoriesText = Strings.ReadSetting(strEntryPrefix, @"ImportedDirectoriesText", @"Output of imported Directories");
            ReplaceText = Strings.ReadSetting(strEntryPrefix, @"ReplaceText", @"Replaced:");
            KeepDestinationText = Strings.ReadSetting(strEntryPrefix, @"KeepDestinationText", @"Kept destination:");
            ReplaceText1 = Strings.ReadSetting(strEntryPrefix, @"ReplaceText1", @"Copied:");
            ToCopyText = Strings.ReadSetting(strEntryPrefix, @"ToCopyText", @"To copy");
            ActualTimeText = Strings.ReadSetting(strEntryPrefix, @"ActualTimeText", @"Actual time to import: ");
            KeepOldText = Strings.ReadSetting(strEntryPrefix, @"KeepOldText", @"Merged, existing details kept:");
            CalculatingTimeText = Strings.ReadSetting(strEntryPrefix, @"CalculatingTimeText", @"Calculating time to import...");
            ReplaceSiteText = Strings.ReadSetting(strEntryPrefix, @"ReplaceSiteText", @"Site replaced");
            KeepSiteText = Strings.ReadSetting(strEntryPrefix, @"KeepSiteText", @"Site kept:");
            NoSpaceOnDriveText = Strings.ReadSetting(strEntryPrefix, @"NoSpaceOnDriveText", @"ERROR:-\nInsufficient Space on drive no data has been copied");
            ImportText = Strings.ReadSetting(strEntryPrefix, @"ImportText", @"Import");
            CDDriveFullText = Strings.ReadSetting(strEntryPrefix, @"CDDriveFullText", @"Not enough space on the destination drive.");
            ImportDataText = Strings.ReadSetting(strEntryPrefix, @"ImportDataText", @"Import Data");
            OutOfDriveSpaceText = Strings.ReadSetting(strEntryPrefix, @"OutOfDriveSpaceText", @"Less than 1 GB will remain on the destination drive.");
            HaveYouCopiedText = Strings.ReadSetting(strEntryPrefix, @"HaveYouCopiedText", @"Please make sure your data has been backed up.");
            NoContinueText = Strings.ReadSetting(strEntryPrefix, @"NoContinueText", @"Do you want to continue?");
            // bCopy chooses copy or import wording for the completion, user-cancel and cancel
            // texts. The copy keys are CopyCompleteText, CopyUserCancelText and CopyCancelText.
            if (bCopy)
            {
                EstimatedCompleteText = Strings.ReadSetting(strEntryPrefix, @"CopyCompleteText", @"----------------- Estimated Job Completion -----------------");
                UserCancelText = Strings.ReadSetting(strEntryPrefix, @"CopyUserCancelText", @"----------------- User Cancelled Copy -----------------");
                CancelText = Strings.ReadSetting(strEntryPrefix, @"CopyCancelText", @"Copy cancelled");
            }
            else
            {
                EstimatedCompleteText = Strings.ReadSetting(strEntryPrefix, @"EstimatedCompleteText", @"----------------- Estimated Job Completion -----------------");
                UserCancelText = Strings.ReadSetting(strEntryPrefix, @"UserCancelText", @"----------------- User Cancelled Import -----------------");
                CancelText = Strings.ReadSetting(strEntryPrefix, @"CancelText", @"Import cancelled");
            }
            MergeBinaryText = Strings.ReadSetting(strEntryPrefix, @"MergeBinaryText", @"Merged observation files:");
            DirectoryCheckingText = Strings.ReadSetting(strEntryPrefix, @"DirectoryCheckingText", @"Checking directories...");
            DriveErrorText = Strings.ReadSetting(strEntryPrefix, @"DriveErrorText", @"Please check the source drive and try again.");
            MsgTitle = Strings.ReadSetting(strEntryPrefix, @"MsgTitle", @"Import Error");
            CalculatingDriveText = Strings.ReadSetting(strEntryPrefix, @"CalculatingDriveText", @"Drive space check complete");
            Strings.RecordMessage(@"ImportProcess.SetStrings - end");
        }
        #endregion

	}
}
