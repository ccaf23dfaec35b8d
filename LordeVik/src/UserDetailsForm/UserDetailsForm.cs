/*
 * Shows an account form that either registers a new user or edits the user whose credentials are
 * stored in the registry. The constructor reads those credentials, asks the web service whether
 * they are valid and, if so, fetches the full record and passes it to SetUser. SetUser fills the
 * boxes and keeps the loaded username, password and access level as the key for later edits. Save
 * validates each field and lowercases the username. It checks that the email is free when the
 * username is new or changed, then calls EditUserRecord2 or AddUserRecord, depending on whether
 * the web service still finds the original credentials. On success it writes the user to the
 * registry, raises the update event if SetUpdateUserEvent was called, and closes the form.
 */
namespace LordeVik.UserDetailsForm
{
    /// <summary>
    /// The constructor contacts the web service before the form is shown, so creating an instance
    /// can block on the network and may show a message box.
    /// </summary>
    public class UserDetailsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Holds the username and password the record had when loaded, not what is typed now. On
        /// save they identify the existing server record, so they must not be overwritten with
        /// edited values before the edit call.
        /// </summary>
        private string mszUsername;
        /// <summary>
        /// For a new user this stays empty, as does mszUsername, so the save-time UserExists call
        /// is made with two empty strings.
        /// </summary>
        private string mszPassword;
        /// <summary>
        /// Access level sent with every save. It starts as "STANDARD" for a new user and is
        /// otherwise taken from the loaded record, because the form has no field to edit it.
        /// </summary>
        private string mszAccess;
        /// <summary>
        /// Set only by SetUpdateUserEvent. Save raises mUpdateUserEvent only when this is true.
        /// </summary>
        private bool mbCallback;
        /// <summary>
        /// Chooses the save path. It stays true unless the constructor finds the registry user on
        /// the server and loads the full record.
        /// </summary>
        private bool mNewUser;

        /// <summary>
        /// Owns the ToolTip created in InitializeComponent, and Dispose releases it through this
        /// container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// A TextBox, unlike the RichTextBox inputs, because only TextBox has
        /// UseSystemPasswordChar, which the constructor and the label mouse handlers switch on and
        /// off.
        /// </summary>
        private System.Windows.Forms.TextBox mPasswordTextBox;
        private System.Windows.Forms.LinkLabel mPrivacyStatementLinkLabel;
        private System.Windows.Forms.Label mCompulsoryLabel;
        private System.Windows.Forms.Label mMobileLabel;
        private System.Windows.Forms.Label mTelephoneLabel;
        /// <summary>
        /// Holds every label and input in a two-column grid. Labels are in column 0 and inputs in
        /// column 1, one field per row, with row 6 holding only the second address line.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel mTableLayoutPanel;
        private System.Windows.Forms.Label mCountryRegionLabel;
        private System.Windows.Forms.Label mCountyStateLabel;
        private System.Windows.Forms.RichTextBox mMobileRichTextBox;
        private System.Windows.Forms.Label mPostZipLabel;
        private System.Windows.Forms.Label mAddressLabel;
        private System.Windows.Forms.Label mCompanyLabel;
        private System.Windows.Forms.Label mRealNameLabel;
        private System.Windows.Forms.Label mConfirmPasswordLabel;
        private System.Windows.Forms.Label mPasswordLabel;
        private System.Windows.Forms.Label mUsernameLabel;
        private System.Windows.Forms.RichTextBox mTelephoneRichTextBox;
        private System.Windows.Forms.RichTextBox mUsernameRichTextBox;
        private System.Windows.Forms.RichTextBox mCountryRichTextBox;
        private System.Windows.Forms.RichTextBox mRealNameRichTextBox;
        private System.Windows.Forms.RichTextBox mAddressLine2RichTextBox;
        private System.Windows.Forms.RichTextBox mCompanyRichTextBox;
        private System.Windows.Forms.RichTextBox mCountyRichTextBox;
        private System.Windows.Forms.RichTextBox mAddressLine1RichTextBox;
        private System.Windows.Forms.RichTextBox mPostCodeRichTextBox;
        /// <summary>
        /// Also a TextBox, so it can be masked together with mPasswordTextBox.
        /// </summary>
        private System.Windows.Forms.TextBox mConfirmPasswordTextBox;
        /// <summary>
        /// Created with the components container, so it is disposed with the form.
        /// </summary>
        private System.Windows.Forms.ToolTip mToolTip;
        /// <summary>
        /// Despite its name, this is the Save button for both new and existing users.
        /// </summary>
        private System.Windows.Forms.Button mRegisterButton;
        private System.Windows.Forms.Button mExitButton;

        /// <summary>
        /// Builds the form, then tries to load the user stored in the registry. The fields are
        /// filled only when the server confirms that username and password pair. Otherwise the form
        /// opens blank as a new registration.
        /// </summary>
        public UserDetailsForm()
        {
            // The whole set-up is inside one try. If InitializeComponent throws, the control
            // fields stay null and later handlers will fail too.
            try
            {
                // Must run first, because every following line reads or writes a control that it
                // creates.
                InitializeComponent();

                // These defaults describe a blank new registration. They are replaced only if
                // SetUser runs further down.
                mszUsername = string.Empty;
                mszPassword = string.Empty;
                mszAccess = "STANDARD";
                mbCallback = false;
                mNewUser = true;
                // The designer already sets masking. Setting it again keeps the boxes masked
                // whatever the designer holds.
                mPasswordTextBox.UseSystemPasswordChar = true;
                mConfirmPasswordTextBox.UseSystemPasswordChar = true;

                //Attempt to find existing user details in the registry ...
                MelvoLin.CommonData.User user = new MelvoLin.CommonData.User();
                // Gives the stored credentials that the following UserExists call checks.
                user.ReadFromRegistry();

                //Local variables ...
                bool bExists = false;
                // Receives the web service's message text through the ref argument of UserExists.
                string sz = string.Empty;

                //Check if the user exists on the server ...
                MelvoLin.WebServiceInterface.WebServiceInterface.Instance.UserExists(user.UserName, user.Password, ref bExists, ref sz);
                // If the server does not confirm the user, mNewUser stays true, and save will
                // check that the email is free before adding a record.
                if (bExists == true)
                {
                    //Get the full user record from the webservice ...
                    sz = string.Empty;

                    // The existence check returns only a yes or no. The full record, with name,
                    // address and phones, has to be fetched before SetUser can fill the fields.
                    if (user.GetUserRecord() == false)
                    {
                        //Show an error message ...
                        System.Windows.Forms.MessageBox.Show(sz);
                        // Leaves the constructor with mNewUser still true and the boxes empty, so
                        // the form opens as a registration.
                        return;
                    }

                    //Only populate user information if the user exists ...
                    mNewUser = false;
                    // Passing the loaded record sets the original credentials and access level, so
                    // a later save edits this record instead of adding a new one.
                    SetUser(ref user);
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged and not rethrown, so the form still opens, possibly half
                // filled.
                MelvoLin.ExceptionLog.ExceptionLog.Instance.Write("UserDetailsForm.UserDetailsForm", ex);
            }
        }

        /// <summary>
        /// Runs when the form is first shown, after the constructor, so any values SetUser put into
        /// the boxes are already there. SetLanguages changes only captions and tooltips, not field
        /// text.
        /// </summary>
        private void UserDetailsForm_Load(object sender, System.EventArgs e)
        {
            // A failure here is only logged, and the designer captions stay in place.
            try
            {
                //Set languages ...
                SetLanguages(this, new System.EventArgs());
            }
            catch (System.Exception ex)
            {
                // The method name is passed as text so the log entry shows where the exception
                // came from.
                MelvoLin.ExceptionLog.ExceptionLog.Instance.Write("UserDetailsForm.UserDetailsForm_Load", ex);
            }
        }

        /// <summary>
        /// Replaces the designer texts and tooltips with localised strings. Each call passes an
        /// English default, which is used when the language data has no tag.
        /// </summary>
        private void SetLanguages(object sender, System.EventArgs e)
        {
            // A failure partway through leaves the earlier controls translated and the rest
            // showing designer text.
            try
            {
                // Fetched once into a local and reused for every lookup below.
                MelvoLin.LanguageData.LanguageData language = MelvoLin.LanguageData.LanguageData.Instance;
                // Replaces the designer title "User Details ..." with the localised title.
                this.Text = language.GetTagFromName("LordeVik.UserDetailsForm.Text", "Account Details");
                mExitButton.Text = language.GetTagFromName("LordeVik.UserDetailsForm.ExitButton.Text", "Quit");
                mRegisterButton.Text = language.GetTagFromName("LordeVik.UserDetailsForm.RegisterButton.Text", "Save");
                // The asterisks in the default label texts match mCompulsoryLabel and mark fields
                // that mRegisterButton_Click requires.
                mUsernameLabel.Text = language.GetTagFromName("LordeVik.UserDetailsForm.UsernameLabel.Text", "*Username (email address)");
                mPasswordLabel.Text = language.GetTagFromName("LordeVik.UserDetailsForm.PasswordLabel.Text", "*Password");
                mConfirmPasswordLabel.Text = language.GetTagFromName("LordeVik.UserDetailsForm.ConfirmPasswordLabel.Text", "*Confirm Password");
                mRealNameLabel.Text = language.GetTagFromName("LordeVik.UserDetailsForm.RealNameLabel.Text", "*Real Name");
                mCompanyLabel.Text = language.GetTagFromName("LordeVik.UserDetailsForm.CompanyLabel.Text", "*Company");
                mAddressLabel.Text = language.GetTagFromName("LordeVik.UserDetailsForm.AddressLabel.Text", "*Address");
                mPostZipLabel.Text = language.GetTagFromName("LordeVik.UserDetailsForm.PostZipLabel.Text", "*Post Code/Zip Code");
                mCountyStateLabel.Text = language.GetTagFromName("LordeVik.UserDetailsForm.CountyStateLabel.Text", "*County/State");
                mCountryRegionLabel.Text = language.GetTagFromName("LordeVik.UserDetailsForm.CountryRegionLabel.Text", "*Country/Region");
                mTelephoneLabel.Text = language.GetTagFromName("LordeVik.UserDetailsForm.TelephoneLabel.Text", "Telephone");
                mMobileLabel.Text = language.GetTagFromName("LordeVik.UserDetailsForm.MobileLabel.Text", "Mobile");
                // Explains the asterisk convention used in the label texts above.
                mCompulsoryLabel.Text = language.GetTagFromName("LordeVik.UserDetailsForm.CompulsoryLabel.Text", "* denotes compulsory fields");
                mPrivacyStatementLinkLabel.Text = language.GetTagFromName("LordeVik.UserDetailsForm.PrivacyStatementLinkLabel.Text", "Privacy Statement (PDF)");
                // Each tooltip is looked up under the control's own name with a ToolTipText
                // suffix, parallel to the .Text keys used for captions.
                mToolTip.SetToolTip(mUsernameRichTextBox, language.GetTagFromName("LordeVik.UserDetailsForm.UsernameRichTextBox.ToolTipText", "Enter Username (Your Email Address)"));
                mToolTip.SetToolTip(mPasswordTextBox, language.GetTagFromName("LordeVik.UserDetailsForm.PasswordTextBox.ToolTipText", "Enter Password"));
                mToolTip.SetToolTip(mConfirmPasswordTextBox, language.GetTagFromName("LordeVik.UserDetailsForm.ConfirmPasswordTextBox.ToolTipText", "Enter Password Again"));
                mToolTip.SetToolTip(mRealNameRichTextBox, language.GetTagFromName("LordeVik.UserDetailsForm.RealNameRichTextBox.ToolTipText", "Enter Real Name"));
                mToolTip.SetToolTip(mCompanyRichTextBox, language.GetTagFromName("LordeVik.UserDetailsForm.CompanyRichTextBox.ToolTipText", "Enter Company Name"));
                mToolTip.SetToolTip(mAddressLine1RichTextBox, language.GetTagFromName("LordeVik.UserDetailsForm.AddressLine1RichTextBox.ToolTipText", "Enter First Line of Address"));
                mToolTip.SetToolTip(mAddressLine2RichTextBox, language.GetTagFromName("LordeVik.UserDetailsForm.AddressLine2RichTextBox.ToolTipText", "Enter Second Line of Address"));
                mToolTip.SetToolTip(mPostCodeRichTextBox, language.GetTagFromName("LordeVik.UserDetailsForm.PostCodeRichTextBox.ToolTipText", "Enter Post Code / Zip Code"));
                mToolTip.SetToolTip(mCountyRichTextBox, language.GetTagFromName("LordeVik.UserDetailsForm.CountyRichTextBox.ToolTipText", "Enter County / State"));
                mToolTip.SetToolTip(mCountryRichTextBox, language.GetTagFromName("LordeVik.UserDetailsForm.CountryRichTextBox.ToolTipText", "Enter Country / Region"));
                mToolTip.SetToolTip(mTelephoneRichTextBox, language.GetTagFromName("LordeVik.UserDetailsForm.TelephoneRichTextBox.ToolTipText", "Enter Telephone Number"));
                mToolTip.SetToolTip(mMobileRichTextBox, language.GetTagFromName("LordeVik.UserDetailsForm.MobileRichTextBox.ToolTipText", "Enter Mobile / Cell Phone Number"));
                mToolTip.SetToolTip(mPrivacyStatementLinkLabel, language.GetTagFromName("LordeVik.UserDetailsForm.PrivacyStatementLinkLabel.ToolTipText", "View Customer Privacy Policy"));
                // These two tooltips describe the buttons: Save closes only after a successful
                // save, and Quit closes without saving.
                mToolTip.SetToolTip(mRegisterButton, language.GetTagFromName("LordeVik.UserDetailsForm.RegisterButton.ToolTipText", "Close Window and Save Changes"));
                mToolTip.SetToolTip(mExitButton, language.GetTagFromName("LordeVik.UserDetailsForm.ExitButton.ToolTipText", "Close Window and Discard Changes"));
            }
            catch (System.Exception ex)
            {
                // Logged only. The form stays usable with whatever texts were set before the
                // failure.
                MelvoLin.ExceptionLog.ExceptionLog.Instance.Write("UserDetailsForm.SetLanguages", ex);
            }
        }

        /// <summary>
        /// Fills the fields from a record and also sets it as the original, so the record is saved
        /// as an edit. This is public, so a caller can load a user other than the registry one.
        /// </summary>
        public void SetUser(ref MelvoLin.CommonData.User user)
        {
            // A failure while filling the boxes is logged. The three original values may already
            // be set by then, so a later save can still be treated as an edit.
            try
            {
                // These three values are the key for EditUserRecord2. Setting them here and not
                // from the text boxes means that renaming the email still updates the same server
                // record.
                mszUsername = user.UserName;
                // Kept separately from mPasswordTextBox, so changing the password on screen does
                // not change which record is edited.
                mszPassword = user.Password;
                // Access has no box on the form, so this field is the only way the loaded level
                // reaches the save.
                mszAccess = user.Access;

                // Shows the username as stored. Save lowercases it, so a stored name with capitals
                // is sent as a changed username.
                mUsernameRichTextBox.Text = user.UserName;
                // The real password is put into a masked box, and holding the mouse on the
                // password label reveals it.
                mPasswordTextBox.Text = user.Password;
                // The confirm box gets the stored password too, so a loaded user can save without
                // typing it again.
                mConfirmPasswordTextBox.Text = user.Password;
                // Optional fields such as AddressLine2, Telephone and Mobile are copied just like
                // the required ones.
                mRealNameRichTextBox.Text = user.RealName;
                mCompanyRichTextBox.Text = user.Company;
                mAddressLine1RichTextBox.Text = user.AddressLine1;
                mAddressLine2RichTextBox.Text = user.AddressLine2;
                mPostCodeRichTextBox.Text = user.PostCode;
                mCountyRichTextBox.Text = user.County;
                mCountryRichTextBox.Text = user.Country;
                mTelephoneRichTextBox.Text = user.Telephone;
                mMobileRichTextBox.Text = user.Mobile;
            }
            catch (System.Exception ex)
            {
                // Logged, not rethrown, so the constructor carries on as if SetUser had completed.
                MelvoLin.ExceptionLog.ExceptionLog.Instance.Write("UserDetailsForm.SetUser", ex);
            }
        }

        /// <summary>
        /// Registers a handler that gets the saved user after a successful save. Calling this more
        /// than once adds more handlers, and each one is called on save.
        /// </summary>
        public void SetUpdateUserEvent(LordeVik.Event.UpdateUserEventHandler updateUserEvent)
        {
            // Exceptions here are logged, so the caller is not told when subscribing fails.
            try
            {
                // Set before the subscription. If the += below throws, the flag is already true.
                mbCallback = true;

                //Subscribe to the external event handler ...
                mUpdateUserEvent += updateUserEvent.Invoke;
            }
            catch (System.Exception ex)
            {
                // Logged under the method name, like the other handlers.
                MelvoLin.ExceptionLog.ExceptionLog.Instance.Write("UserDetailsForm.SetUpdateUserEvent", ex);
            }
        }

        /// <summary>
        /// Checks the fields in screen order and stops at the first failure with one message. The
        /// server is contacted only after every check passes.
        /// </summary>
        private void mRegisterButton_Click(object sender, System.EventArgs e)
        {
            // One try covers validation, the web service calls, the registry write and the
            // callback. Any exception is logged and leaves the form open.
            try
            {
                //Create a temporary user object ...
                MelvoLin.CommonData.User user = new MelvoLin.CommonData.User();

                //Check supplied data ...
                string sz = string.Empty;
                // The rules for a valid username and password belong to DataValidation, not to
                // this form.
                if (MelvoLin.DataValidation.DataValidation.IsUsernameValid(mUsernameRichTextBox.Text) == false)
                {
                    // Each failed check shows one localised message and returns, so the user sees
                    // only the first problem in screen order.
                    sz = MelvoLin.LanguageData.LanguageData.Instance.GetTagFromName("LordeVik.UserDetailsForm.UsernameNotSpecified", "Username Not Specified");
                    System.Windows.Forms.MessageBox.Show(sz);
                    return;
                }

                if (MelvoLin.DataValidation.DataValidation.IsPasswordValid(mPasswordTextBox.Text) == false)
                {
                    sz = MelvoLin.LanguageData.LanguageData.Instance.GetTagFromName("LordeVik.UserDetailsForm.PasswordNotSpecified", "Password Not Specified");
                    System.Windows.Forms.MessageBox.Show(sz);
                    return;
                }

                // The confirm box is validated on its own first, so an empty confirmation gets its
                // own message before the match check.
                if (MelvoLin.DataValidation.DataValidation.IsPasswordValid(mConfirmPasswordTextBox.Text) == false)
                {
                    sz = MelvoLin.LanguageData.LanguageData.Instance.GetTagFromName("LordeVik.UserDetailsForm.PasswordConfirmationNotSpecified", "Password Conformation Not Specified");
                    System.Windows.Forms.MessageBox.Show(sz);
                    return;
                }

                // This is a case-sensitive, ordinal-style comparison, so "Abc" and "abc" do not
                // match.
                if (string.Compare(mPasswordTextBox.Text, mConfirmPasswordTextBox.Text, false) != 0)
                {
                    sz = MelvoLin.LanguageData.LanguageData.Instance.GetTagFromName("LordeVik.UserDetailsForm.PasswordConfirmationNotMatch", "Password Confirmation Does Not Match");
                    System.Windows.Forms.MessageBox.Show(sz);
                    return;
                }

                // Address line 2, telephone and mobile are optional and have no check.
                if (string.IsNullOrEmpty(mRealNameRichTextBox.Text))
                {
                    sz = MelvoLin.LanguageData.LanguageData.Instance.GetTagFromName("LordeVik.UserDetailsForm.RealNameNotSpecified", "Real Name Not Specifed");
                    System.Windows.Forms.MessageBox.Show(sz);
                    return;
                }

                // IsNullOrEmpty does not trim, so a company of only spaces, such as " ", passes
                // this check and is saved as it is.
                if (string.IsNullOrEmpty(mCompanyRichTextBox.Text))
                {
                    sz = MelvoLin.LanguageData.LanguageData.Instance.GetTagFromName("LordeVik.UserDetailsForm.CompanyNotSpecified", "Company Not Specified");
                    System.Windows.Forms.MessageBox.Show(sz);
                    return;
                }

                if (string.IsNullOrEmpty(mAddressLine1RichTextBox.Text))
                {
                    sz = MelvoLin.LanguageData.LanguageData.Instance.GetTagFromName("LordeVik.UserDetailsForm.AddressLine1NotSpecified", "Address Not Specifed");
                    System.Windows.Forms.MessageBox.Show(sz);
                    return;
                }

                // Post code is required here, and like the other required fields it has no format
                // check.
                if (string.IsNullOrEmpty(mPostCodeRichTextBox.Text))
                {
                    sz = MelvoLin.LanguageData.LanguageData.Instance.GetTagFromName("LordeVik.UserDetailsForm.PostCodeNotSpecified", "Post Code/Zip Code Not Specified");
                    System.Windows.Forms.MessageBox.Show(sz);
                    return;
                }

                if (string.IsNullOrEmpty(mCountyRichTextBox.Text))
                {
                    sz = MelvoLin.LanguageData.LanguageData.Instance.GetTagFromName("LordeVik.UserDetailsForm.CountyNotSpecified", "County Not Specified");
                    System.Windows.Forms.MessageBox.Show(sz);
                    return;
                }

                if (string.IsNullOrEmpty(mCountryRichTextBox.Text))
                {
                    sz = MelvoLin.LanguageData.LanguageData.Instance.GetTagFromName("LordeVik.UserDetailsForm.CountryNotSpecified", "Country Not Specified");
                    System.Windows.Forms.MessageBox.Show(sz);
                    return;
                }

                //Populate user object ...
                user.UserName = mUsernameRichTextBox.Text.ToLower();
                // Only the username is lowercased. The password is sent exactly as typed, because
                // the match check above is case-sensitive.
                user.Password = mPasswordTextBox.Text;
                user.RealName = mRealNameRichTextBox.Text;
                // Taken from mszAccess, so a new user saves as "STANDARD" and a loaded user keeps
                // the access level loaded from the server.
                user.Access = mszAccess;
                user.Company = mCompanyRichTextBox.Text;
                user.AddressLine1 = mAddressLine1RichTextBox.Text;
                // Optional values are passed through even when empty.
                user.AddressLine2 = mAddressLine2RichTextBox.Text;
                user.PostCode = mPostCodeRichTextBox.Text;
                user.County = mCountyRichTextBox.Text;
                user.Country = mCountryRichTextBox.Text;
                user.Telephone = mTelephoneRichTextBox.Text;
                user.Mobile = mMobileRichTextBox.Text;

                //Local variables ...
                bool bExists = false;
                // Cleared so that a message left by an earlier step cannot be shown by a later
                // failure.
                sz = string.Empty;

                // This is a new registration, so the email must not belong to any account yet.
                if (mNewUser == true)
                {
                    //Check if there is already a user with this username (email address) ...
                    MelvoLin.WebServiceInterface.WebServiceInterface.Instance.UserNameExists(user.UserName, ref bExists);
                    if (bExists == true)
                    {
                        sz = MelvoLin.LanguageData.LanguageData.Instance.GetTagFromName("LordeVik.UserDetailsForm.EmailAddressExists", "Email Address Already Exists in Database");
                        System.Windows.Forms.MessageBox.Show(sz);
                        return;
                    }
                }

                //Check if the user exists on the server ...
                MelvoLin.WebServiceInterface.WebServiceInterface.Instance.UserExists(mszUsername, mszPassword, ref bExists, ref sz);
                // The original credentials decide between edit and add. A loaded user whose server
                // record no longer matches falls through to AddUserRecord.
                if (bExists == true)
                {
                    // The free-email check is needed only when the username has changed. An
                    // unchanged email always exists, because it is this user's own record. Since
                    // the entered value was lowercased, a stored username with capitals counts as
                    // changed.
                    if (string.Compare(user.UserName, mszUsername) != 0)
                    {
                        //Check if there is already a user with this username (email address) ...
                        MelvoLin.WebServiceInterface.WebServiceInterface.Instance.UserNameExists(user.UserName, ref bExists);
                        // Stops an edit from taking over an email address that belongs to another
                        // account.
                        if (bExists == true)
                        {
                            sz = MelvoLin.LanguageData.LanguageData.Instance.GetTagFromName("LordeVik.UserDetailsForm.EmailAddressExists", "Email Address Already Exists in Database");
                            System.Windows.Forms.MessageBox.Show(sz);
                            return;
                        }
                    }

                    //Update existing user information ...
                    sz = string.Empty;
                    // The first two arguments identify the record by its old credentials. The
                    // remaining arguments are the new values. -1 means failure, and sz then holds
                    // the server message.
                    if (MelvoLin.WebServiceInterface.WebServiceInterface.Instance.EditUserRecord2(mszUsername, mszPassword,
                        user.mszUserName, user.mszPassword, user.mszRealName, user.mszAccess, user.mszCompany,
                        user.mszAddressLine1, user.mszAddressLine2, user.mszPostCode, user.mszCounty, user.mszCountry, user.mszTelephone, user.mszMobile,
                        ref sz) == -1)
                    {
                        // Returns without writing the registry or closing, so the user can correct
                        // the data and press Save again.
                        System.Windows.Forms.MessageBox.Show(sz);
                        return;
                    }
                }
                else
                {
                    //Add a new user to the system ...
                    sz = string.Empty;
                    // Adds the record using the entered values, including the access level held in
                    // mszAccess. -1 means failure, with the message in sz.
                    if (MelvoLin.WebServiceInterface.WebServiceInterface.Instance.AddUserRecord(
                        user.mszUserName, user.mszPassword, user.mszRealName, user.mszAccess, user.mszCompany,
                        user.mszAddressLine1, user.mszAddressLine2, user.mszPostCode, user.mszCounty, user.mszCountry,
                        user.mszTelephone, user.mszMobile, ref sz) == -1)
                    {
                        // As with an edit failure, the form stays open and the registry is not
                        // written.
                        System.Windows.Forms.MessageBox.Show(sz);
                        return;
                    }
                }

                //Update the registry ...
                user.WriteToRegistry();

                //Inform the callback of the user change (if any) ...
                if (mbCallback == true)
                {
                    // Built only after the server call and the registry write have both run, so
                    // subscribers hear only about saved data.
                    LordeVik.Event.UserEventArgs args = new LordeVik.Event.UserEventArgs(user);
                    // This passes the object that was just saved, so the subscriber sees the
                    // lowercased username.
                    mUpdateUserEvent.Invoke(this, args);
                }

                //Exit the form ...
                this.Close();
            }
            catch (System.Exception ex)
            {
                MelvoLin.ExceptionLog.ExceptionLog.Instance.Write("UserDetailsForm.mRegisterButton_Click", ex);
            }
        }

        /// <summary>
        /// Closes without saving. The designer also gives this button DialogResult.Cancel, which a
        /// caller using ShowDialog receives.
        /// </summary>
        private void mExitButton_Click(object sender, System.EventArgs e)
        {
            //Exit this form ...
            this.Close();
        }

        /// <summary>
        /// Holding the mouse down on the password label shows both password boxes as plain text.
        /// MouseUp hides them again.
        /// </summary>
        private void mPasswordLabel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Called on MouseDown of the password label only. MouseUp on the same label masks the
            // boxes again.
            try
            {
                // Reveals both boxes together, so the user can compare them by eye.
                mPasswordTextBox.UseSystemPasswordChar = false;
                mConfirmPasswordTextBox.UseSystemPasswordChar = false;
            }
            catch (System.Exception ex)
            {
                MelvoLin.ExceptionLog.ExceptionLog.Instance.Write("UserDetailsForm.mPasswordLabel_MouseDown", ex);
            }
        }

        /// <summary>
        /// Restores masking on both boxes whatever state MouseDown left them in.
        /// </summary>
        private void mPasswordLabel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                mPasswordTextBox.UseSystemPasswordChar = true;
                mConfirmPasswordTextBox.UseSystemPasswordChar = true;
            }
            catch (System.Exception ex)
            {
                MelvoLin.ExceptionLog.ExceptionLog.Instance.Write("UserDetailsForm.mPasswordLabel_MouseUp", ex);
            }
        }

        /// <summary>
        /// Only letters, digits and backspace can be typed. Pasted text does not raise KeyPress, so
        /// this filter does not apply to it.
        /// </summary>
        private void mPasswordTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            //Only allow alphanumeric characters ...
            if ((char.IsLetterOrDigit(e.KeyChar) == false) && (e.KeyChar != '\b'))
            {
                // Marking the key handled stops the character from reaching the box. For example,
                // "!" is blocked, while "é" passes, because IsLetterOrDigit accepts letters beyond
                // ASCII.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Uses the same filter as the password box, so that both boxes can hold the same
        /// characters.
        /// </summary>
        private void mConfirmPasswordTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            //Only allow alphanumeric characters ...
            if ((char.IsLetterOrDigit(e.KeyChar) == false) && (e.KeyChar != '\b'))
            {
                // Same rule as the password box. Without it, a typed symbol could reach only one
                // box and cause a confirmation mismatch.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Opens PrivacyStatement.pdf from the data folder with the shell's default handler for
        /// PDF. If the file or a viewer is missing, Start throws, and the user is shown the error
        /// message.
        /// </summary>
        private void mPrivacyStatementLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                //Get and construct shortcut path ...
                string szDataFolder = string.Empty;
                // Fills szDataFolder through its ref argument. If it stays empty, the path becomes
                // "\PrivacyStatement.pdf".
                MelvoLin.FSMRegistry.FSMRegistry.Instance.GetDataFolder(ref szDataFolder);
                // The path is built by plain concatenation. For example, a data folder of C:\Data
                // gives C:\Data\PrivacyStatement.pdf. A folder that already ends in a backslash
                // would give a doubled separator.
                string szShortcutPath = szDataFolder + @"\" + "PrivacyStatement.pdf";

                //Load the privacy statement file ..
                System.Diagnostics.Process proc = new System.Diagnostics.Process();
                // The PDF path itself is the file to start, so no viewer program is named here.
                proc.StartInfo.FileName = szShortcutPath;
                // The Process object is not kept or waited on, and the form stays open while the
                // document opens.
                proc.Start();
            }
            catch (System.Exception ex)
            {
                MelvoLin.ExceptionLog.ExceptionLog.Instance.Write("UserDetailsForm.mPrivacyStatementLinkLabel_LinkClicked", ex);
                // Shown after logging, so the user learns the statement could not be opened.
                string sz = MelvoLin.LanguageData.LanguageData.Instance.GetTagFromName("LordeVik.UserDetailsForm.ErrorReadingPrivacyStatement", "Error Reading Privacy Statement");
                System.Windows.Forms.MessageBox.Show(sz);
            }
        }

        /// <summary>
        /// This event is raised only when mbCallback is true, and that flag is set only after a
        /// handler has been added.
        /// </summary>
        private event LordeVik.Event.UpdateUserEventHandler mUpdateUserEvent;

        /// <summary>
        /// Disposing the components container also disposes the ToolTip. Child controls are
        /// disposed by base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is null only if InitializeComponent failed before creating it, which is
            // why it is checked.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Always called, so the Form releases its own controls and handle even when components
            // is null.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, sets the tab order from 1 to 12 for the inputs and limits input
        /// length (45 for the username, 30 for the other boxes). It wires the KeyPress, MouseDown,
        /// MouseUp, LinkClicked, Click and Load handlers. Renaming a handler method means changing
        /// its subscription here as well. Layout is suspended while controls are added and resumed
        /// at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mPasswordTextBox = new System.Windows.Forms.TextBox();
            this.mPrivacyStatementLinkLabel = new System.Windows.Forms.LinkLabel();
            this.mCompulsoryLabel = new System.Windows.Forms.Label();
            this.mMobileLabel = new System.Windows.Forms.Label();
            this.mTelephoneLabel = new System.Windows.Forms.Label();
            this.mTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.mCountryRegionLabel = new System.Windows.Forms.Label();
            this.mCountyStateLabel = new System.Windows.Forms.Label();
            this.mMobileRichTextBox = new System.Windows.Forms.RichTextBox();
            this.mPostZipLabel = new System.Windows.Forms.Label();
            this.mAddressLabel = new System.Windows.Forms.Label();
            this.mCompanyLabel = new System.Windows.Forms.Label();
            this.mRealNameLabel = new System.Windows.Forms.Label();
            this.mConfirmPasswordLabel = new System.Windows.Forms.Label();
            this.mPasswordLabel = new System.Windows.Forms.Label();
            this.mUsernameLabel = new System.Windows.Forms.Label();
            this.mTelephoneRichTextBox = new System.Windows.Forms.RichTextBox();
            this.mUsernameRichTextBox = new System.Windows.Forms.RichTextBox();
            this.mCountryRichTextBox = new System.Windows.Forms.RichTextBox();
            this.mRealNameRichTextBox = new System.Windows.Forms.RichTextBox();
            this.mAddressLine2RichTextBox = new System.Windows.Forms.RichTextBox();
            this.mCompanyRichTextBox = new System.Windows.Forms.RichTextBox();
            this.mCountyRichTextBox = new System.Windows.Forms.RichTextBox();
            this.mAddressLine1RichTextBox = new System.Windows.Forms.RichTextBox();
            this.mPostCodeRichTextBox = new System.Windows.Forms.RichTextBox();
            this.mConfirmPasswordTextBox = new System.Windows.Forms.TextBox();
            this.mToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.mRegisterButton = new System.Windows.Forms.Button();
            this.mExitButton = new System.Windows.Forms.Button();
            this.mTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mPasswordTextBox
            // 
            this.mPasswordTextBox.AcceptsReturn = true;
            this.mPasswordTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mPasswordTextBox.Location = new System.Drawing.Point(195, 35);
            this.mPasswordTextBox.MaxLength = 30;
            this.mPasswordTextBox.Name = "mPasswordTextBox";
            this.mPasswordTextBox.Size = new System.Drawing.Size(355, 21);
            this.mPasswordTextBox.TabIndex = 2;
            this.mPasswordTextBox.UseSystemPasswordChar = true;
            this.mPasswordTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mPasswordTextBox_KeyPress);
            // 
            // mPrivacyStatementLinkLabel
            // 
            this.mPrivacyStatementLinkLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.mPrivacyStatementLinkLabel.AutoSize = true;
            this.mPrivacyStatementLinkLabel.ForeColor = System.Drawing.Color.RoyalBlue;
            this.mPrivacyStatementLinkLabel.LinkColor = System.Drawing.Color.RoyalBlue;
            this.mPrivacyStatementLinkLabel.Location = new System.Drawing.Point(11, 425);
            this.mPrivacyStatementLinkLabel.Name = "mPrivacyStatementLinkLabel";
            this.mPrivacyStatementLinkLabel.Size = new System.Drawing.Size(123, 13);
            this.mPrivacyStatementLinkLabel.TabIndex = 39;
            this.mPrivacyStatementLinkLabel.TabStop = true;
            this.mPrivacyStatementLinkLabel.Text = "Privacy Statement (PDF)";
            this.mPrivacyStatementLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mPrivacyStatementLinkLabel_LinkClicked);
            // 
            // mCompulsoryLabel
            // 
            this.mCompulsoryLabel.AutoSize = true;
            this.mCompulsoryLabel.ForeColor = System.Drawing.Color.Navy;
            this.mCompulsoryLabel.Location = new System.Drawing.Point(18, 14);
            this.mCompulsoryLabel.Name = "mCompulsoryLabel";
            this.mCompulsoryLabel.Size = new System.Drawing.Size(135, 13);
            this.mCompulsoryLabel.TabIndex = 37;
            this.mCompulsoryLabel.Text = "* denotes compulsory fields";
            // 
            // mMobileLabel
            // 
            this.mMobileLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mMobileLabel.AutoSize = true;
            this.mMobileLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mMobileLabel.Location = new System.Drawing.Point(4, 349);
            this.mMobileLabel.Name = "mMobileLabel";
            this.mMobileLabel.Size = new System.Drawing.Size(45, 15);
            this.mMobileLabel.TabIndex = 0;
            this.mMobileLabel.Text = "Mobile";
            // 
            // mTelephoneLabel
            // 
            this.mTelephoneLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mTelephoneLabel.AutoSize = true;
            this.mTelephoneLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mTelephoneLabel.Location = new System.Drawing.Point(4, 318);
            this.mTelephoneLabel.Name = "mTelephoneLabel";
            this.mTelephoneLabel.Size = new System.Drawing.Size(66, 15);
            this.mTelephoneLabel.TabIndex = 0;
            this.mTelephoneLabel.Text = "Telephone";
            // 
            // mTableLayoutPanel
            // 
            this.mTableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.mTableLayoutPanel.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.mTableLayoutPanel.ColumnCount = 2;
            this.mTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 34.51493F));
            this.mTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65.48507F));
            this.mTableLayoutPanel.Controls.Add(this.mPasswordTextBox, 1, 1);
            this.mTableLayoutPanel.Controls.Add(this.mMobileLabel, 0, 11);
            this.mTableLayoutPanel.Controls.Add(this.mTelephoneLabel, 0, 10);
            this.mTableLayoutPanel.Controls.Add(this.mCountryRegionLabel, 0, 9);
            this.mTableLayoutPanel.Controls.Add(this.mCountyStateLabel, 0, 8);
            this.mTableLayoutPanel.Controls.Add(this.mMobileRichTextBox, 1, 11);
            this.mTableLayoutPanel.Controls.Add(this.mPostZipLabel, 0, 7);
            this.mTableLayoutPanel.Controls.Add(this.mAddressLabel, 0, 5);
            this.mTableLayoutPanel.Controls.Add(this.mCompanyLabel, 0, 4);
            this.mTableLayoutPanel.Controls.Add(this.mRealNameLabel, 0, 3);
            this.mTableLayoutPanel.Controls.Add(this.mConfirmPasswordLabel, 0, 2);
            this.mTableLayoutPanel.Controls.Add(this.mPasswordLabel, 0, 1);
            this.mTableLayoutPanel.Controls.Add(this.mUsernameLabel, 0, 0);
            this.mTableLayoutPanel.Controls.Add(this.mTelephoneRichTextBox, 1, 10);
            this.mTableLayoutPanel.Controls.Add(this.mUsernameRichTextBox, 1, 0);
            this.mTableLayoutPanel.Controls.Add(this.mCountryRichTextBox, 1, 9);
            this.mTableLayoutPanel.Controls.Add(this.mRealNameRichTextBox, 1, 3);
            this.mTableLayoutPanel.Controls.Add(this.mAddressLine2RichTextBox, 1, 6);
            this.mTableLayoutPanel.Controls.Add(this.mCompanyRichTextBox, 1, 4);
            this.mTableLayoutPanel.Controls.Add(this.mCountyRichTextBox, 1, 8);
            this.mTableLayoutPanel.Controls.Add(this.mAddressLine1RichTextBox, 1, 5);
            this.mTableLayoutPanel.Controls.Add(this.mPostCodeRichTextBox, 1, 7);
            this.mTableLayoutPanel.Controls.Add(this.mConfirmPasswordTextBox, 1, 2);
            this.mTableLayoutPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mTableLayoutPanel.Location = new System.Drawing.Point(14, 34);
            this.mTableLayoutPanel.Name = "mTableLayoutPanel";
            this.mTableLayoutPanel.RowCount = 12;
            this.mTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.mTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.mTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.mTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.mTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.mTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.mTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.mTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.mTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.mTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.mTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.mTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.mTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.mTableLayoutPanel.Size = new System.Drawing.Size(554, 373);
            this.mTableLayoutPanel.TabIndex = 36;
            // 
            // mCountryRegionLabel
            // 
            this.mCountryRegionLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mCountryRegionLabel.AutoSize = true;
            this.mCountryRegionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mCountryRegionLabel.ForeColor = System.Drawing.Color.Navy;
            this.mCountryRegionLabel.Location = new System.Drawing.Point(4, 287);
            this.mCountryRegionLabel.Name = "mCountryRegionLabel";
            this.mCountryRegionLabel.Size = new System.Drawing.Size(102, 15);
            this.mCountryRegionLabel.TabIndex = 0;
            this.mCountryRegionLabel.Text = "*Country / Region";
            // 
            // mCountyStateLabel
            // 
            this.mCountyStateLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mCountyStateLabel.AutoSize = true;
            this.mCountyStateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mCountyStateLabel.ForeColor = System.Drawing.Color.Navy;
            this.mCountyStateLabel.Location = new System.Drawing.Point(4, 256);
            this.mCountyStateLabel.Name = "mCountyStateLabel";
            this.mCountyStateLabel.Size = new System.Drawing.Size(86, 15);
            this.mCountyStateLabel.TabIndex = 0;
            this.mCountyStateLabel.Text = "*County / State";
            // 
            // mMobileRichTextBox
            // 
            this.mMobileRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.mMobileRichTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mMobileRichTextBox.Location = new System.Drawing.Point(195, 345);
            this.mMobileRichTextBox.MaxLength = 30;
            this.mMobileRichTextBox.Multiline = false;
            this.mMobileRichTextBox.Name = "mMobileRichTextBox";
            this.mMobileRichTextBox.Size = new System.Drawing.Size(355, 24);
            this.mMobileRichTextBox.TabIndex = 12;
            this.mMobileRichTextBox.Text = "";
            // 
            // mPostZipLabel
            // 
            this.mPostZipLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mPostZipLabel.AutoSize = true;
            this.mPostZipLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mPostZipLabel.ForeColor = System.Drawing.Color.Navy;
            this.mPostZipLabel.Location = new System.Drawing.Point(4, 225);
            this.mPostZipLabel.Name = "mPostZipLabel";
            this.mPostZipLabel.Size = new System.Drawing.Size(126, 15);
            this.mPostZipLabel.TabIndex = 0;
            this.mPostZipLabel.Text = "*Post Code / Zip Code";
            // 
            // mAddressLabel
            // 
            this.mAddressLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mAddressLabel.AutoSize = true;
            this.mAddressLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mAddressLabel.ForeColor = System.Drawing.Color.Navy;
            this.mAddressLabel.Location = new System.Drawing.Point(4, 163);
            this.mAddressLabel.Name = "mAddressLabel";
            this.mAddressLabel.Size = new System.Drawing.Size(56, 15);
            this.mAddressLabel.TabIndex = 0;
            this.mAddressLabel.Text = "*Address";
            // 
            // mCompanyLabel
            // 
            this.mCompanyLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mCompanyLabel.AutoSize = true;
            this.mCompanyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mCompanyLabel.ForeColor = System.Drawing.Color.Navy;
            this.mCompanyLabel.Location = new System.Drawing.Point(4, 132);
            this.mCompanyLabel.Name = "mCompanyLabel";
            this.mCompanyLabel.Size = new System.Drawing.Size(64, 15);
            this.mCompanyLabel.TabIndex = 0;
            this.mCompanyLabel.Text = "*Company";
            // 
            // mRealNameLabel
            // 
            this.mRealNameLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mRealNameLabel.AutoSize = true;
            this.mRealNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mRealNameLabel.ForeColor = System.Drawing.Color.Navy;
            this.mRealNameLabel.Location = new System.Drawing.Point(4, 101);
            this.mRealNameLabel.Name = "mRealNameLabel";
            this.mRealNameLabel.Size = new System.Drawing.Size(75, 15);
            this.mRealNameLabel.TabIndex = 0;
            this.mRealNameLabel.Text = "*Real Name";
            // 
            // mConfirmPasswordLabel
            // 
            this.mConfirmPasswordLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mConfirmPasswordLabel.AutoSize = true;
            this.mConfirmPasswordLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mConfirmPasswordLabel.ForeColor = System.Drawing.Color.Navy;
            this.mConfirmPasswordLabel.Location = new System.Drawing.Point(4, 70);
            this.mConfirmPasswordLabel.Name = "mConfirmPasswordLabel";
            this.mConfirmPasswordLabel.Size = new System.Drawing.Size(112, 15);
            this.mConfirmPasswordLabel.TabIndex = 0;
            this.mConfirmPasswordLabel.Text = "*Confirm Password";
            // 
            // mPasswordLabel
            // 
            this.mPasswordLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mPasswordLabel.AutoSize = true;
            this.mPasswordLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mPasswordLabel.ForeColor = System.Drawing.Color.RoyalBlue;
            this.mPasswordLabel.Location = new System.Drawing.Point(4, 39);
            this.mPasswordLabel.Name = "mPasswordLabel";
            this.mPasswordLabel.Size = new System.Drawing.Size(66, 15);
            this.mPasswordLabel.TabIndex = 0;
            this.mPasswordLabel.Text = "*Password";
            this.mPasswordLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mPasswordLabel_MouseDown);
            this.mPasswordLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mPasswordLabel_MouseUp);
            // 
            // mUsernameLabel
            // 
            this.mUsernameLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.mUsernameLabel.AutoSize = true;
            this.mUsernameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mUsernameLabel.ForeColor = System.Drawing.Color.Navy;
            this.mUsernameLabel.Location = new System.Drawing.Point(4, 8);
            this.mUsernameLabel.Name = "mUsernameLabel";
            this.mUsernameLabel.Size = new System.Drawing.Size(160, 15);
            this.mUsernameLabel.TabIndex = 0;
            this.mUsernameLabel.Text = "*Username (Email Address)";
            // 
            // mTelephoneRichTextBox
            // 
            this.mTelephoneRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.mTelephoneRichTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mTelephoneRichTextBox.Location = new System.Drawing.Point(195, 314);
            this.mTelephoneRichTextBox.MaxLength = 30;
            this.mTelephoneRichTextBox.Multiline = false;
            this.mTelephoneRichTextBox.Name = "mTelephoneRichTextBox";
            this.mTelephoneRichTextBox.Size = new System.Drawing.Size(355, 24);
            this.mTelephoneRichTextBox.TabIndex = 11;
            this.mTelephoneRichTextBox.Text = "";
            // 
            // mUsernameRichTextBox
            // 
            this.mUsernameRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.mUsernameRichTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mUsernameRichTextBox.Location = new System.Drawing.Point(195, 4);
            this.mUsernameRichTextBox.MaxLength = 45;
            this.mUsernameRichTextBox.Multiline = false;
            this.mUsernameRichTextBox.Name = "mUsernameRichTextBox";
            this.mUsernameRichTextBox.Size = new System.Drawing.Size(355, 24);
            this.mUsernameRichTextBox.TabIndex = 1;
            this.mUsernameRichTextBox.Text = "";
            // 
            // mCountryRichTextBox
            // 
            this.mCountryRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.mCountryRichTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mCountryRichTextBox.Location = new System.Drawing.Point(195, 283);
            this.mCountryRichTextBox.MaxLength = 30;
            this.mCountryRichTextBox.Multiline = false;
            this.mCountryRichTextBox.Name = "mCountryRichTextBox";
            this.mCountryRichTextBox.Size = new System.Drawing.Size(355, 24);
            this.mCountryRichTextBox.TabIndex = 10;
            this.mCountryRichTextBox.Text = "";
            // 
            // mRealNameRichTextBox
            // 
            this.mRealNameRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.mRealNameRichTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mRealNameRichTextBox.Location = new System.Drawing.Point(195, 97);
            this.mRealNameRichTextBox.MaxLength = 30;
            this.mRealNameRichTextBox.Multiline = false;
            this.mRealNameRichTextBox.Name = "mRealNameRichTextBox";
            this.mRealNameRichTextBox.Size = new System.Drawing.Size(355, 24);
            this.mRealNameRichTextBox.TabIndex = 4;
            this.mRealNameRichTextBox.Text = "";
            // 
            // mAddressLine2RichTextBox
            // 
            this.mAddressLine2RichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.mAddressLine2RichTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mAddressLine2RichTextBox.Location = new System.Drawing.Point(195, 190);
            this.mAddressLine2RichTextBox.MaxLength = 30;
            this.mAddressLine2RichTextBox.Multiline = false;
            this.mAddressLine2RichTextBox.Name = "mAddressLine2RichTextBox";
            this.mAddressLine2RichTextBox.Size = new System.Drawing.Size(355, 24);
            this.mAddressLine2RichTextBox.TabIndex = 7;
            this.mAddressLine2RichTextBox.Text = "";
            // 
            // mCompanyRichTextBox
            // 
            this.mCompanyRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.mCompanyRichTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mCompanyRichTextBox.Location = new System.Drawing.Point(195, 128);
            this.mCompanyRichTextBox.MaxLength = 30;
            this.mCompanyRichTextBox.Multiline = false;
            this.mCompanyRichTextBox.Name = "mCompanyRichTextBox";
            this.mCompanyRichTextBox.Size = new System.Drawing.Size(355, 24);
            this.mCompanyRichTextBox.TabIndex = 5;
            this.mCompanyRichTextBox.Text = "";
            // 
            // mCountyRichTextBox
            // 
            this.mCountyRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.mCountyRichTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mCountyRichTextBox.Location = new System.Drawing.Point(195, 252);
            this.mCountyRichTextBox.MaxLength = 30;
            this.mCountyRichTextBox.Multiline = false;
            this.mCountyRichTextBox.Name = "mCountyRichTextBox";
            this.mCountyRichTextBox.Size = new System.Drawing.Size(355, 24);
            this.mCountyRichTextBox.TabIndex = 9;
            this.mCountyRichTextBox.Text = "";
            // 
            // mAddressLine1RichTextBox
            // 
            this.mAddressLine1RichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.mAddressLine1RichTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mAddressLine1RichTextBox.Location = new System.Drawing.Point(195, 159);
            this.mAddressLine1RichTextBox.MaxLength = 30;
            this.mAddressLine1RichTextBox.Multiline = false;
            this.mAddressLine1RichTextBox.Name = "mAddressLine1RichTextBox";
            this.mAddressLine1RichTextBox.Size = new System.Drawing.Size(355, 24);
            this.mAddressLine1RichTextBox.TabIndex = 6;
            this.mAddressLine1RichTextBox.Text = "";
            // 
            // mPostCodeRichTextBox
            // 
            this.mPostCodeRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.mPostCodeRichTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mPostCodeRichTextBox.Location = new System.Drawing.Point(195, 221);
            this.mPostCodeRichTextBox.MaxLength = 30;
            this.mPostCodeRichTextBox.Multiline = false;
            this.mPostCodeRichTextBox.Name = "mPostCodeRichTextBox";
            this.mPostCodeRichTextBox.Size = new System.Drawing.Size(355, 24);
            this.mPostCodeRichTextBox.TabIndex = 8;
            this.mPostCodeRichTextBox.Text = "";
            // 
            // mConfirmPasswordTextBox
            // 
            this.mConfirmPasswordTextBox.AcceptsReturn = true;
            this.mConfirmPasswordTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mConfirmPasswordTextBox.Location = new System.Drawing.Point(195, 66);
            this.mConfirmPasswordTextBox.MaxLength = 30;
            this.mConfirmPasswordTextBox.Name = "mConfirmPasswordTextBox";
            this.mConfirmPasswordTextBox.Size = new System.Drawing.Size(355, 21);
            this.mConfirmPasswordTextBox.TabIndex = 3;
            this.mConfirmPasswordTextBox.UseSystemPasswordChar = true;
            this.mConfirmPasswordTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.mConfirmPasswordTextBox_KeyPress);
            // 
            // mRegisterButton
            // 
            this.mRegisterButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.mRegisterButton.Location = new System.Drawing.Point(357, 420);
            this.mRegisterButton.Name = "mRegisterButton";
            this.mRegisterButton.Size = new System.Drawing.Size(100, 23);
            this.mRegisterButton.TabIndex = 34;
            this.mRegisterButton.Text = "Save";
            this.mRegisterButton.UseVisualStyleBackColor = true;
            this.mRegisterButton.Click += new System.EventHandler(this.mRegisterButton_Click);
            // 
            // mExitButton
            // 
            this.mExitButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.mExitButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mExitButton.Location = new System.Drawing.Point(468, 420);
            this.mExitButton.Name = "mExitButton";
            this.mExitButton.Size = new System.Drawing.Size(100, 23);
            this.mExitButton.TabIndex = 35;
            this.mExitButton.Text = "Quit";
            this.mExitButton.UseVisualStyleBackColor = true;
            this.mExitButton.Click += new System.EventHandler(this.mExitButton_Click);
            // 
            // UserDetailsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.MintCream;
            this.ClientSize = new System.Drawing.Size(580, 458);
            this.Controls.Add(this.mPrivacyStatementLinkLabel);
            this.Controls.Add(this.mCompulsoryLabel);
            this.Controls.Add(this.mTableLayoutPanel);
            this.Controls.Add(this.mRegisterButton);
            this.Controls.Add(this.mExitButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "UserDetailsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "User Details ...";
            this.Load += new System.EventHandler(this.UserDetailsForm_Load);
            this.mTableLayoutPanel.ResumeLayout(false);
            this.mTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
