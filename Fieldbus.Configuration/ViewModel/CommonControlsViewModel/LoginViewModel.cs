/*
 * Backs a login window that checks a typed password against the shared Constants.Password and also
 * offers a change-password section. The view binds to the properties and commands, and
 * IDataErrorInfo validation runs per field through Validator, with localized messages from
 * LanguageHandlerService. Login, cancel and a successful password change all finish in
 * LoginCallBack, which raises LoginEvent and closes the window passed as the command parameter.
 * Listeners read BlnIsLoggedIn and LoginScreenStatus after the event to learn the outcome.
 * Exceptions in every command are logged rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows;
using System.Windows.Input;
using Fieldbus.Common.Common;
using Fieldbus.Configuration.View.CommonControls;
using Fieldbus.ConfigurationManager;
using Fieldbus.DAL;
using Fieldbus.DAL.Constants;
using Fieldbus.LogUtility;
using Fieldbus.Configuration.View;
using Fieldbus.Configuration.LanguageResource;
using System.ComponentModel;
using Fieldbus.DAL.DTO;


namespace Fieldbus.Configuration.ViewModel.CommonControlsViewModel
{
    public class LoginViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// The login section starts shown and the change-password section hidden; ForgotPassword
        /// and CancelPasswordChange swap the two.
        /// </summary>
        bool _passwordSectionVisibility = true;
        string _newPassword = string.Empty;
        string _confirmNewPassword = string.Empty;
        string _passwordError = string.Empty, _newPasswordError = string.Empty, _confirmNewPasswordError = string.Empty;

        public event EventHandler LoginEvent;
        ICommand _loginCommand, _cancelCommand, _forgotPasswordCommand;
        ICommand _saveNewPasswordCommand, _cancelPasswordChangeCommand;
        /// <summary>
        /// Outcome flags read by LoginEvent subscribers: ForceLogin sets both true, Cancel sets
        /// only LoginScreenStatus true, and SaveNewPassword sets LoginScreenStatus false and leaves
        /// BlnIsLoggedIn as it was.
        /// </summary>
        public bool BlnIsLoggedIn = false;
        public bool LoginScreenStatus = false;
        private bool _changePasswordSectionVisibility;
        public bool PasswordSectionVisibility
        {
            get { return _passwordSectionVisibility; }
            set
            {
                _passwordSectionVisibility = value;
                NotifyPropertyChanged("PasswordSectionVisibility");
            }
        }
        public bool ChangePasswordSectionVisibility
        {
            get { return _changePasswordSectionVisibility; }
            set
            {
                _changePasswordSectionVisibility = value;
                NotifyPropertyChanged("ChangePasswordSectionVisibility");
            }
        }

        private string _password;

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                NotifyPropertyChanged("Password");
            }
        }

        public string NewPassword
        {
            get { return _newPassword; }
            set
            {
                _newPassword = value;
                NotifyPropertyChanged("NewPassword");
                // ConfirmNewPassword is validated against NewPassword, so it is re-raised here to
                // make the view re-query its error when only NewPassword changes.
                NotifyPropertyChanged("ConfirmNewPassword");
            }
        }
        public string ConfirmNewPassword
        {
            get { return _confirmNewPassword; }
            set
            {
                _confirmNewPassword = value;
                NotifyPropertyChanged("ConfirmNewPassword");
            }
        }
        public ICommand LoginCommand
        {
            get
            {
                // Each command is created on first read and cached, so the view always binds to
                // the same instance.
                return _loginCommand ?? (_loginCommand = new RelayCommand(ForceLogin));
            }
        }
        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(Cancel));
            }
        }
        public ICommand ForgotPasswordCommand
        {
            get
            {
                return _forgotPasswordCommand ?? (_forgotPasswordCommand = new RelayCommand(ForgotPassword));
            }
        }
        public ICommand SaveNewPasswordCommand
        {
            get
            {
                return _saveNewPasswordCommand ?? (_saveNewPasswordCommand = new RelayCommand(SaveNewPassword));
            }
        }
        public ICommand CancelPasswordChangeCommand
        {
            get
            {
                return _cancelPasswordChangeCommand ?? (_cancelPasswordChangeCommand = new RelayCommand(CancelPasswordChange));
            }
        }
        public string Error
        {
            // No case matches the empty name, so the object-level error is always empty; only
            // per-field errors are reported.
            get { return this[string.Empty]; }
        }

        public string this[string columnName]
        {
            get
            {
                // Each case stores its message in a backing field and returns it; names other than
                // the three password properties get no error.
                switch (columnName)
                {
                    case "Password":
                        // A status of 2 from the check against the stored password selects the
                        // invalid-password message; any other status clears it.
                        if (Validator.IsCheckPassword(Password, Constants.Password) == 2)
                        {
                            _passwordError = LanguageHandlerService.GetValue("err_Msg_InvalidPassword");
                        }
                        else
                        {
                            _passwordError = string.Empty;
                        }
                        return _passwordError;
                    case "NewPassword":
                        // The new password is checked against the current stored password: status
                        // 2 selects err_Msg_Pwdvalidation, 3 selects err_Msg_PwdAvailable, and
                        // anything else clears the error.
                        int newpwdstatus = Validator.IsCheckNewPassword(NewPassword, Constants.Password);
                        if (newpwdstatus == 2)
                        {
                            _newPasswordError = LanguageHandlerService.GetValue("err_Msg_Pwdvalidation");
                        }
                        else if (newpwdstatus == 3)
                        {
                            _newPasswordError = LanguageHandlerService.GetValue("err_Msg_PwdAvailable");
                        }
                        else
                        {
                            _newPasswordError = string.Empty;
                        }
                        return _newPasswordError;
                    case "ConfirmNewPassword":
                        // Here the comparison value is NewPassword rather than the stored
                        // password, and status 4 selects the mismatch message.
                        int confirmpwdstatus = Validator.IsCheckNewPassword(ConfirmNewPassword, NewPassword);
                        if (confirmpwdstatus == 2)
                        {
                            _confirmNewPasswordError = LanguageHandlerService.GetValue("err_Msg_Pwdvalidation");

                        }
                        else if (confirmpwdstatus == 4)
                        {
                            _confirmNewPasswordError = LanguageHandlerService.GetValue("err_Msg_PwdMisMatch");
                        }
                        else
                        {
                            _confirmNewPasswordError = string.Empty;
                        }
                        return _confirmNewPasswordError;
                    default:
                        return string.Empty;
                }
                
            }
        }

        /// <summary>
        /// Logs in only when Password equals Constants.Password exactly; otherwise it shows an
        /// empty-field or wrong-password message, clears the field and leaves the window open.
        /// </summary>
        void ForceLogin(object param)
        {
            try
            {
                if (Password == Constants.Password)
                {
                    BlnIsLoggedIn = true;
                    LoginScreenStatus = true;
                    LoginCallBack(ref param);
                }
                else if (string.IsNullOrEmpty(Password))
                {
                    CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_PwdFields_Empty"));
                    Password = string.Empty;
                }
                else
                {
                    CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_PasswordValidation"));
                    Password = string.Empty;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }

        }

        /// <summary>
        /// LoginEvent subscribers run before the window closes, so they see the flags the caller
        /// just set. param must be a Window; any other value makes the cast throw after the
        /// handlers have run, and the caller's catch logs it.
        /// </summary>
        void LoginCallBack(ref object param)
        {
            EventHandler handler = LoginEvent;
            if (handler != null)
            {
                handler(this, null);
            }
            ((Window)param).Close();
        }

        /// <summary>
        /// Closing without a password still goes through LoginCallBack, with BlnIsLoggedIn false
        /// telling subscribers the login did not happen.
        /// </summary>
        void Cancel(object param)
        {
            try
            {
                BlnIsLoggedIn = false;
                LoginScreenStatus = true;
                LoginCallBack(ref param);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        void ForgotPassword(object param)
        {
            try
            {
                // Only swaps which section is visible; no password is reset here.
                PasswordSectionVisibility = false;
                ChangePasswordSectionVisibility = true;
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        void SaveNewPassword(object param)
        {
            try
            {
                // Checks run in order, and the first failure shows its message and returns without
                // writing anything.
                if (string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(NewPassword) || string.IsNullOrEmpty(ConfirmNewPassword))
                {
                    CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_PwdFields_Empty"));
                    return;
                }
                else if (Password != Constants.Password)
                {
                    CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_InvalidPassword"));
                    return;
                }
                else if (NewPassword.Length < 6 || NewPassword.Length > 12)
                {
                    CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_Pwdvalidation"));
                    return;
                }
                else if (ConfirmNewPassword.Length < 6 || ConfirmNewPassword.Length > 12)
                {
                    CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_Pwdvalidation"));
                    return;
                }
                else if (NewPassword != ConfirmNewPassword)
                {
                    CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_PwdMisMatch"));
                    return;
                }
                else if (Password==NewPassword)
                {
                    CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_PwdAvailable"));
                    return;
                }
                // The session timer is stopped and the new password is sent as a parameter write
                // before any field changes; if building or writing throws, the catch logs it and
                // Constants.Password, the fields and the open window stay as they were.
                MasterViewViewModel.Instance.StopSessionActiveTimer();
                List<byte> writebytes = new List<byte>();
                writebytes.AddRange(CommandsManager.CreateTRCForWriteParams(46, 1, NewPassword, Fieldbus.DAL.Constants.Enums.ConfigurationObject.SYSTEM, 21));
                CommandsManager.WriteModifiedData(ref writebytes);
                Password = NewPassword;
                // Updating the shared constant makes later ForceLogin calls and field validation
                // compare against the new password.
                Constants.Password = NewPassword;
                NewPassword = string.Empty;
                ConfirmNewPassword = string.Empty;
                LoginScreenStatus = false;
                LoginCallBack(ref param);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Returns to the login section; values typed into the change-password fields are kept.
        /// </summary>
        void CancelPasswordChange(object param)
        {
            try
            {
                PasswordSectionVisibility = true;
                ChangePasswordSectionVisibility = false;
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }
    }
}
