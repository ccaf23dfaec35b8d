/*
 * Shows the signed-in user's details and a grid of that user's features, and keeps both current
 * while two background threads check the internet and the web service. Load adds the grid's button
 * column, fills the language menu and applies localized text. If FeatureManager reports a disk
 * signature, Load also creates the thread events and starts the web service thread through the
 * login click handler; if not, only the red error label is shown. Shown then starts the internet
 * thread. Both worker objects receive their stop events and this form, and
 * InternetConnectionThreadComplete refills or clears the labels and grid depending on the web
 * service status held by the ConnectionManager singleton.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Threading;

using MelvoLin.LanguageData;
using MelvoLin.CommonData;
using MelvoLin.ExceptionLog;
using MelvoLin.FSMRegistry;
using MelvoLin.WebServiceInterface;

using LordeVik.Event;
using FeatureManager = Ralbevan.FeatureManager;
using LordeVik.ConnectionManager;
using LordeVik.DataGridView;

namespace LordeVik
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Grid column indexes. The first three are the designer columns; index 3 is the button
        /// column that MainForm_Load appends after them, so these values must change if a designer
        /// column is added or reordered.
        /// </summary>
        private const int mFeatureGridNameColumn = 0;
        private const int mFeatureGridEnabledColumn = 1;
        private const int mFeatureGridCreditColumn = 2;
        private const int mFeatureGridButtonColumn = 3;

        /// <summary>
        /// Localized window title without the version; SetLanguages fills it and appends the
        /// version to build the form's Text.
        /// </summary>
        private string mTitle;

        private DataTable mFeatureTable;

        /// <summary>
        /// Created and appended in MainForm_Load. SetLanguages sets its header text, so
        /// SetLanguages must not run before Load has created it.
        /// </summary>
        private DataGridViewDisableButtonColumn mDisableButtonColumn;

        /// <summary>
        /// Worker for the internet check. The two events are handed to InternetConnectionThread:
        /// one to ask it to stop and one for it to signal that it has stopped.
        /// </summary>
        private Thread mInternetConnectionThread;
        private ManualResetEvent mEventStopInternetConnectionThread;
        private ManualResetEvent mEventInternetConnectionThreadStopped;
        /// <summary>
        /// Public so that code holding a reference to the form can reach it;
        /// InitializeInternetConnectionThread binds it to InternetConnectionThreadComplete.
        /// </summary>
        public InternetConnectionThreadFinished mInternetConnectionThreadFinished;

        /// <summary>
        /// Worker and events for the web service connection, handed to WebServiceConnectionThread
        /// in the same way as the internet thread's.
        /// </summary>
        private Thread mWebServiceConnectionThread;
        private ManualResetEvent mEventStopWebServiceConnectionThread;
        private ManualResetEvent mEventWebServiceConnectionThreadStopped;

        /// <summary>
        /// Parameterless callback type used for mInternetConnectionThreadFinished.
        /// </summary>
        public delegate void InternetConnectionThreadFinished();

        public MainForm()
        {
            // Creates the designer controls; every other member touches them, so this must come
            // first.
            InitializeComponent();

            mFeatureTable = new DataTable();
            mFeatureTable.TableName = "T_FEATURE";
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            try
            {
                // Appending after the three designer columns puts this column at index 3, which
                // matches mFeatureGridButtonColumn.
                mDisableButtonColumn = new DataGridViewDisableButtonColumn();
                this.mFeatureDataGridView.Columns.Add(mDisableButtonColumn);

                // Fills and checks the language menu before SetLanguages applies the localized
                // texts.
                LoadLanguages();

                SetLanguages(this, new EventArgs());

                // The password is hidden by default: the asterisk label is moved onto the value
                // label's spot and shown in its place until the Password label is pressed.
                mPasswordValueLabel.Visible = false;
                mPasswordBlankLabel.Visible = true;
                mPasswordBlankLabel.Location = mPasswordValueLabel.Location;

                // FeatureManager here is the alias for Ralbevan.FeatureManager, used through its
                // single shared instance.
                FeatureManager ofeatureManager = FeatureManager.Instance;

                //Has an exception occured?
                if (ofeatureManager.GetUniqueIDStatus() != string.Empty)
                {
                    // A non-empty status string is only shown as a warning; loading continues
                    // afterwards.
                    MessageBox.Show(ofeatureManager.GetUniqueIDStatus(), "PITCH PROFILE", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                // The thread events are created only in this branch. Without a disk signature they
                // stay null and the grid area is covered by the error label.
                if (ofeatureManager.DiskSignature == true)
                {
                    InitializeInternetConnectionThread();
                    InitializeWebServiceConnectionThread();

                    // Calls the click handler directly so that connecting to the web service
                    // starts at load without a user click; this also disables the login button
                    // until the connection logic enables it again.
                    mLoginToolStripButton_Click(this, new EventArgs());
                }

                else
                {
                    mlblDiskError.Visible = true;
                }
            }

            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.MainForm_Load", ex);
            }
        }

        /// <summary>
        /// Adds one menu item per language, all sharing LanguageEvent. Each call adds more items,
        /// so a second call would list every language twice.
        /// </summary>
        public void LoadLanguages()
        {
            try
            {
                for (int i = 0; i < LanguageData.Instance.LanguageCount; i++)
                {
                    string languageName = LanguageData.Instance.LanguageAtIndex(i);

                    // The item's text is the language name, and LanguageEvent later reads that
                    // name back from the sender.
                    mLanguageToolStripDropDownButton.DropDownItems.Add(languageName, null, new EventHandler(LanguageEvent));
                }

                //Check the current user language
                CheckCurrentLanguageItem();
            }

            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.LoadLanguages", ex);
            }
        }

        /// <summary>
        /// Handles a choice from the language menu: it saves the choice, relabels the form, moves
        /// the check mark, and rebuilds the feature grid so that the button captions and Tags are
        /// in the new language, which the grid click check depends on. Finally it resets the login
        /// button text according to the web service status.
        /// </summary>
        private void LanguageEvent(object sender, EventArgs e)
        {
            try
            {
                //Save the selected language name in the XML file
                LanguageData.Instance.CurrentLanguage = sender.ToString();
                // Writes the choice to the XML file so the language persists beyond this session.
                LanguageData.Instance.WriteXML();

                //Set the language on the form
                SetLanguages(this, e);

                //Check the menu
                CheckCurrentLanguageItem();

                // The user is read again from the registry. The grid is rebuilt only when
                // GetUserRecord succeeds, and it keeps its old rows otherwise.
                User user = new User();
                user.ReadFromRegistry();

                string feedback = String.Empty;
                if (user.GetUserRecord() == true)
                {
                    CreateFeatureTable(user);
                }

                // The login button text is chosen here as well, because SetLanguages does not
                // touch it.
                if (ConnectionManager.ConnectionManager.Instance.MyWebServiceConnectionStatus == ConnectionManager.ConnectionManager.WebServiceConnectionStatus.Online)

                {
                    mLoginToolStripButton.Text = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.LoginToolStripButton.Text.SignOut", "Sign Out");
                    mLoginToolStripButton.ToolTipText = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.LoginToolStripButton.ToolTipText.SignOut", "Sign Out of your Online Account");
                }

                else
                {
                    mLoginToolStripButton.Text = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.LoginToolStripButton.Text.SignIn", "Sign In");
                    mLoginToolStripButton.ToolTipText = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.LoginToolStripButton.ToolTipText.SignIn", "Sign In to your Online Account");
                }

            }

            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.LanguageEvent", ex);
            }
        }

        /// <summary>
        /// Checks the item whose text equals the current language with a case-sensitive comparison
        /// and unchecks all others; if no item matches, none is checked.
        /// </summary>
        public void CheckCurrentLanguageItem()
        {
            try
            {
                foreach (ToolStripItem item in mLanguageToolStripDropDownButton.DropDownItems)
                {
                    // The cast below assumes every dropdown item is a ToolStripMenuItem. Any other
                    // item type would throw, and the exception is logged, leaving the later items
                    // unchanged.
                    if (String.Compare(LanguageData.Instance.CurrentLanguage, item.Text) == 0)
                    {
                        ((ToolStripMenuItem)item).Checked = true;
                    }

                    else
                    {
                        ((ToolStripMenuItem)item).Checked = false;
                    }
                }
                // The early return leaves the catch block only for exceptions.
                return;
            }


            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.CheckCurrentLanguageItem", ex);
            }
        }

        /// <summary>
        /// Pulls each caption from LanguageData by key, with the second argument as the default
        /// text. It is called at load and after every language change.
        /// </summary>
        private void SetLanguages(object sender, EventArgs e)
        {
            try
            {
                // This value is replaced a few lines below by the title plus version, so the text
                // set here never stays on the form.
                this.Text = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.Text", "VALBEVIK");
                mWelcomeLabel.Text = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.WelcomeLabel.Text", "Welcome");
                mUsernameLabel.Text = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.UsernameLabel.Text", "Username (Email Address)");
                mPasswordLabel.Text = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.PasswordLabel.Text", "Password");
                mCompanyLabel.Text = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.CompanyLabel.Text", "Company");
                mAddressLabel.Text = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.AddressLabel.Text", "Address");
                mTelephoneLabel.Text = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.TelephoneLabel.Text", "Telephone");
                mMobileLabel.Text = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.MobileLabel.Text", "Mobile");
                
                mEditToolStripButton.Text = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.EditToolStripButton.Text", "Edit");
                mLanguageToolStripDropDownButton.Text = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.LanguageToolStripDropDownButton.Text", "Language");

                mFeatureColumn.HeaderText = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.mFeatureColumn.HeaderText", "Feature");
                mEnabledOnPcColumn.HeaderText = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.EnabledOnPcColumn.HeaderText", "Enabled");
                mCreditsAvailableColumn.HeaderText = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.CreditsAvailableColumn.HeaderText", "Credits");
                // Needs mDisableButtonColumn, which only exists after MainForm_Load has added it.
                mDisableButtonColumn.HeaderText = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.DisableButtonColumn.HeaderText", "Status");

                mlblDiskError.Text = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.lblDiskError.Text", "Unable to read Disk Signature");
                
                mTitle = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.mTitle", "User Manager");

                //Get the application version number

                AppInfo.App thisApplication = new AppInfo.App();
                this.Text = mTitle + " V" + thisApplication.Version;

                return;
            }

            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.SetLanguages", ex);
            }
        }

        /// <summary>
        /// The internet check starts only once the form is visible. It needs the events from
        /// InitializeInternetConnectionThread, which MainForm_Load creates only when a disk
        /// signature is present.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            try
            {
                RunInternetConnectionThread();
            }

            catch(Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.MainForm_Shown", ex);
            }
        }

        /// <summary>
        /// Online: the web label and the login button are enabled. Offline: if the web service was
        /// marked Online, it is marked Offline and the details are cleared through
        /// InternetConnectionThreadComplete, and then both controls are disabled.
        /// </summary>
        public void UpdateInternetConnectionStatus()
        {
            try
            {
                if (ConnectionManager.ConnectionManager.Instance.MyInternetConnectionStatus == ConnectionManager.ConnectionManager.InternetConnectionStatus.Online)
                {
                    mWebToolStripLabel.Enabled = true;
                    mLoginToolStripButton.Enabled = true;
                }

                else
                {
                    // The status has to be set to Offline before the call below, because
                    // InternetConnectionThreadComplete decides between filling and clearing from
                    // that status.
                    if (ConnectionManager.ConnectionManager.Instance.MyWebServiceConnectionStatus == ConnectionManager.ConnectionManager.WebServiceConnectionStatus.Online)
                    {
                        //Trigger the Web Service Thread routine to stop

                        ConnectionManager.ConnectionManager.Instance.MyWebServiceConnectionStatus = ConnectionManager.ConnectionManager.WebServiceConnectionStatus.Offline;
                        InternetConnectionThreadComplete();
                    }

                    // These lines come after InternetConnectionThreadComplete, which re-enables
                    // the login button, so the button ends up disabled while there is no internet.
                    mWebToolStripLabel.Enabled = false;
                    mLoginToolStripButton.Enabled = false;
                }
            }

            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.UpdateInternetConnectionStatus", ex);
            }
        }

        /// <summary>
        /// The same button signs in and signs out. Either way it only starts the web service
        /// thread, which takes care of the rest.
        /// </summary>
        private void mLoginToolStripButton_Click(object sender, EventArgs e)
        {
            RunWebServiceConnectionThread();
        }

        /// <summary>
        /// Press and hold reveals the password: MouseDown shows the value label and MouseUp puts
        /// the asterisks back.
        /// </summary>
        private void mPasswordLabel_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                mPasswordValueLabel.Visible = true;
                mPasswordBlankLabel.Visible = false;
            }

            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.mPasswordLabel_MouseDown", ex);
            }
        }

        private void mPasswordLabel_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                mPasswordValueLabel.Visible = false;
                mPasswordBlankLabel.Visible = true;
            }

            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.mPasswordLabel_MouseUp", ex);
            }
        }

        /// <summary>
        /// The handler is registered before ShowDialog, so user updates raised while the modal
        /// dialog is open reach UpdateUserEvent.
        /// </summary>
        private void mEditToolStripButton_Click(object sender, EventArgs e)
        {
            try
            {
                UserDetailsForm.UserDetailsForm userDetailsForm = new UserDetailsForm.UserDetailsForm();
                userDetailsForm.SetUpdateUserEvent(new UpdateUserEventHandler(UpdateUserEvent));
                userDetailsForm.ShowDialog();
            }

            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.mEditToolStripButton_Click", ex);
            }
        }

        /// <summary>
        /// Copies an updated user into the toolbar label and the detail labels.
        /// </summary>
        public void UpdateUserEvent(Object source, UserEventArgs e)
        {
            try
            {
                //Format values for entry into the form
                mUserToolStripLabel.Text = "(" + e.mUser.RealName + ")";
                mRealNameValueLabel.Text = e.mUser.RealName;
                mUsernameValueLabel.Text = e.mUser.UserName;
                mPasswordValueLabel.Text = e.mUser.Password;
                mCompanyValueLabel.Text = e.mUser.Company;
                // Address lines are joined with new lines, and AddressLine2 is skipped when empty.
                // For example, a user with Line1, no Line2, County, Country and PostCode gets four
                // lines, and with a Line2 gets five.
                mAddressValueLabel.Text = e.mUser.AddressLine1 + Environment.NewLine + (String.IsNullOrEmpty(e.mUser.AddressLine2) == true ? "" : e.mUser.AddressLine2 + Environment.NewLine) + e.mUser.County + Environment.NewLine + e.mUser.Country + Environment.NewLine + e.mUser.PostCode;
                mTelephoneValueLabel.Text = e.mUser.Telephone;
                mMobileValueLabel.Text = e.mUser.Mobile;
            }

            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.UpdateUserEvent", ex);
            }
        }

        /// <summary>
        /// Removes only the rows; the columns, including the button column, stay in place.
        /// </summary>
        private void DestroyFeatureTable()
        {
            try
            {
                mFeatureDataGridView.Rows.Clear();
            }

            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.DestroyFeatureTable", ex);
            }
        }

        /// <summary>
        /// One row per feature of the user: its name (with its id as Tag), whether it is enabled
        /// on this PC, its credits, and the button that spends a credit, which is disabled when
        /// there is no credit or the feature is already on.
        /// </summary>
        private void CreateFeatureTable(User user)
        {
            try
            {
                // Clearing first means that repeated rebuilds replace the rows instead of adding
                // to them.
                DestroyFeatureTable();

                string clickToEnable = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.FeatureDataGridView.ClickToEnable", "Click To Enable");
                foreach (UserFeature feature in user.Feature)
                {
                    bool enabled = FeatureManager.Instance.Enabled(feature.Name);
                    // The values go in column order: name, enabled flag, credit count and button
                    // caption, and the call returns the new row's index.
                    int row = mFeatureDataGridView.Rows.Add(feature.Name, enabled, feature.Count, clickToEnable);
                    mFeatureDataGridView[mFeatureGridNameColumn, row].Tag = feature.FeatureID;

                    DataGridViewDisableButtonCell button = (DataGridViewDisableButtonCell)mFeatureDataGridView[mFeatureGridButtonColumn, row];
                    // Example: a count of 2 on a feature that is not yet enabled gives an enabled
                    // button whose Tag is the caption. A count of 0, or a feature already enabled,
                    // gives a disabled button with an empty Tag, which the click handler never
                    // matches.
                    button.Enabled = feature.Count > 0 && !enabled;
                    button.Tag = button.Enabled ? clickToEnable : string.Empty;
                }
            }

            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.CreateFeatureTable", ex);
            }
        }

        private void mFeatureDataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                string clickToEnable = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.FeatureDataGridView.ClickToEnable", "Click To Enable");

                // The button cell's Tag holds the caption in the language the table was built in,
                // and a language switch rebuilds the table, so the check matches in every
                // language. Only an enabled button spends a credit; clicks on any other column or
                // state do nothing.
                if (e.ColumnIndex == mFeatureGridButtonColumn && String.Compare(mFeatureDataGridView[e.ColumnIndex, e.RowIndex].Tag.ToString(), clickToEnable) == 0) //Tag is Used to Compare Original English Values to Find the associated credit entry in the USER_FEATURE table
                {
                    // The user is reloaded from the registry to get its ID and a feature list to
                    // update.
                    User user = new User();
                    user.ReadFromRegistry();

                    string errorMsg = string.Empty;
                    if (user.GetUserRecord() == true)
                    {
                        int userid = Convert.ToInt32(user.ID);
                        // The feature ID comes from the name cell's Tag set in CreateFeatureTable,
                        // and the new count is the shown count minus one: for example, 3 credits
                        // are sent as 2.
                        int featureid = Convert.ToInt32(mFeatureDataGridView[mFeatureGridNameColumn, e.RowIndex].Tag);
                        int noOfcredits = Convert.ToInt32(mFeatureDataGridView[mFeatureGridCreditColumn, e.RowIndex].Value) -1;

                        int returncode = WebServiceInterface.Instance.EditUserFeatureRecord2(userid, featureid, noOfcredits, ref errorMsg);

                        // A return code of -1 shows a warning and stops here, leaving the local
                        // count, FeatureManager and the grid unchanged.
                        if (returncode == -1)
                        {
                            MessageBox.Show("An Error Occurred Updating the USER FEATURE Table", "VALBEVIK", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }

                        // Decrements the first feature whose Name equals the clicked row's name.
                        // FeatureManager.Add then marks the feature enabled, so the rebuilt row
                        // shows it as enabled and its button is disabled.
                        user.Feature.Find(x => x.Name == mFeatureDataGridView[mFeatureGridNameColumn, e.RowIndex].Value.ToString()).Count--;
                        FeatureManager.Instance.Add(mFeatureDataGridView[mFeatureGridNameColumn, e.RowIndex].Value.ToString());

                        //Update table
                        CreateFeatureTable(user);
                    }
                }
            }

            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.mFeatureDataGridView_CellContentClick", ex);
            }
        }

        #region Internet Connection Thread

        /// <summary>
        /// Creates both events in the unsignaled state and binds the completion delegate. This must
        /// run before RunInternetConnectionThread, which resets these events.
        /// </summary>
        private void InitializeInternetConnectionThread()
        {
            try
            {
                mEventStopInternetConnectionThread = new ManualResetEvent(false);
                mEventInternetConnectionThreadStopped = new ManualResetEvent(false);

                mInternetConnectionThreadFinished = new InternetConnectionThreadFinished(InternetConnectionThreadComplete);
            }

            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.InitializeInternetConnectionThread", ex);
            }
        }

        private void RunInternetConnectionThread()
        {
            try
            {
                // Resetting both events makes each new thread start without a pending stop request
                // or a stale stopped signal.
                mEventStopInternetConnectionThread.Reset();
                mEventInternetConnectionThreadStopped.Reset();
                mInternetConnectionThread = new Thread(InternetConnectionThreadFunction);
                mInternetConnectionThread.Name = "Internet Connection";
                // As a background thread, it does not keep the process alive after the form
                // closes.
                mInternetConnectionThread.IsBackground = true;
                mInternetConnectionThread.Start();
            }

            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.RunInternetConnectionThread", ex);
            }
        }

        /// <summary>
        /// Runs on the worker thread. Exceptions are logged here, so a failure in the worker does
        /// not escape the thread.
        /// </summary>
        private void InternetConnectionThreadFunction()
        {
            try
            {
                InternetConnectionThread internetConnectionThread = new InternetConnectionThread(mEventStopInternetConnectionThread, mEventInternetConnectionThreadStopped, this);
                internetConnectionThread.Run();
            }

            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.InternetConnectionThreadFunction", ex);
            }
        }

        /// <summary>
        /// With the web service Online and a user record found, fills every detail label and the
        /// grid from that user. Otherwise it switches the button to Sign In, clears the password
        /// stored in the registry, resets every label to "..." and empties the grid.
        /// </summary>
        private void InternetConnectionThreadComplete()
        {
            try
            {
                if (ConnectionManager.ConnectionManager.Instance.MyWebServiceConnectionStatus == ConnectionManager.ConnectionManager.WebServiceConnectionStatus.Online)
                {
                    User user = new User();
                    user.ReadFromRegistry();

                    string feedback = string.Empty;
                    // If the record cannot be read while Online, nothing is changed except
                    // re-enabling the login button below.
                    if (user.GetUserRecord() == true)
                    {
                        mLoginToolStripButton.Text = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.LoginToolStripButton.Text.SignOut", "Sign Out");
                        mLoginToolStripButton.ToolTipText = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.LoginToolStripButton.ToolTipText.SignOut", "Sign Out of your Online Account");

                        mUserToolStripLabel.Text = "(" + user.RealName + ")";
                        mRealNameValueLabel.Text = user.RealName;
                        mUsernameValueLabel.Text = user.UserName;
                        mPasswordValueLabel.Text = user.Password;
                        mCompanyValueLabel.Text = user.Company;
                        mAddressValueLabel.Text = user.AddressLine1 + Environment.NewLine + (String.IsNullOrEmpty(user.AddressLine2) == true ? "" : user.AddressLine2 + Environment.NewLine) + user.County + Environment.NewLine + user.Country + Environment.NewLine + user.PostCode;
                        mTelephoneValueLabel.Text = user.Telephone;
                        mMobileValueLabel.Text = user.Mobile;

                        CreateFeatureTable(user);
                    }
                }

                else
                {
                    mLoginToolStripButton.Text = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.LoginToolStripButton.Text.SignIn", "Sign In");
                    mLoginToolStripButton.ToolTipText = LanguageData.Instance.GetTagFromName("LordeVik.MainForm.LoginToolStripButton.ToolTipText.SignIn", "Sign In to your Online Account");
                    // Going offline or signing out removes the stored password, so it is not kept
                    // for the next sign-in.
                    FSMRegistry.Instance.SetPassword(string.Empty);

                    mUserToolStripLabel.Text = "...";
                    mRealNameValueLabel.Text = "...";
                    mUsernameValueLabel.Text = "...";
                    mPasswordValueLabel.Text = "...";
                    mCompanyValueLabel.Text = "...";
                    mAddressValueLabel.Text = "...";
                    mTelephoneValueLabel.Text = "...";
                    mMobileValueLabel.Text = "...";

                    DestroyFeatureTable();
                }

                // This re-enables the button in both branches, undoing the disable done by
                // RunWebServiceConnectionThread.
                mLoginToolStripButton.Enabled = true; //Always allow the User to attempt to login or logout
            }

            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("VALBEVIKManagerForm.InternetConnectionThreadComplete", ex);
            }
        }

        #endregion

        #region Web Service Connection Thread

        /// <summary>
        /// Creates both web service events unsignaled. This must run before
        /// RunWebServiceConnectionThread, which resets them.
        /// </summary>
        private void InitializeWebServiceConnectionThread()
        {
            try
            {
                mEventStopWebServiceConnectionThread = new ManualResetEvent(false);
                mEventWebServiceConnectionThreadStopped = new ManualResetEvent(false);
            }

            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.InitializeWebServiceConnectionThread", ex);
            }
        }

        private void RunWebServiceConnectionThread()
        {
            try
            {
                mEventStopWebServiceConnectionThread.Reset();
                mEventWebServiceConnectionThreadStopped.Reset();
                mWebServiceConnectionThread = new Thread(WebServiceConnectionThreadFunction);
                mWebServiceConnectionThread.Name = "Web Service Connection";
                mWebServiceConnectionThread.IsBackground = true;

                // The button stays disabled until InternetConnectionThreadComplete or
                // UpdateInternetConnectionStatus enables it again, which prevents a second thread
                // from starting while one is running.
                mLoginToolStripButton.Enabled = false; //Dont run the Thread again while it is still doing something
                mWebServiceConnectionThread.Start();
            }

            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.RunWebServiceConnectionThread", ex);
            }
        }

        /// <summary>
        /// Runs on the web service worker thread and logs any exception there instead of letting it
        /// end the thread unhandled.
        /// </summary>
        private void WebServiceConnectionThreadFunction()
        {
            try
            {
                WebServiceConnectionThread webServiceThread = new WebServiceConnectionThread(mEventStopWebServiceConnectionThread, mEventWebServiceConnectionThreadStopped, this);
                webServiceThread.Run();
            }

            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("MainForm.WebServiceConnectionThreadFunction", ex);
            }
        }

        private void WebServiceConnectionThreadComplete()
        {
        }

        #endregion
    }
}
