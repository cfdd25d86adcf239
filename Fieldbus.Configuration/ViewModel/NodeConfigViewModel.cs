/*
 * Node configuration page that saves the device's configuration to a file or writes a chosen file
 * back to the device. Each command first asks for a file, then sends a request through
 * SendRequest, which pauses the keep-alive timer, shows progress and sets the communication
 * manager's action name. The reply comes back through Execute, which picks a branch by comparing
 * the reply topic with the same localized action names. A save reply is written to the path stored
 * by SaveConfiguration, so that path must be set before the request goes out. A load reply is only
 * checked for an acknowledgement, and both branches restart the keep-alive timer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Fieldbus.Common.Common;
using Fieldbus.CommunicationManager;
using Fieldbus.Configuration.LanguageResource;
using Fieldbus.Configuration.View.CommonControls;
using Fieldbus.DAL;
using Fieldbus.DAL.Constants;
using Fieldbus.LogUtility;
using NLog;
using CMDID = Fieldbus.DAL.Constants.Enums.CMDID;

namespace Fieldbus.Configuration.ViewModel
{
    /// <summary>
    /// Node configuration page: shows the module specification and saves the device configuration
    /// to a file, or loads a saved file back into the device.
    /// </summary>
    public class NodeConfigViewModel : ViewModelBase, IViewModel
    {
        #region Fields
        /// <summary>
        /// Standard dialog filter of description and pattern pairs; the .bin pair is listed first,
        /// so it is the default choice.
        /// </summary>
        private const string ConfigFileFilter = "Configuration Files (*.bin)|*.bin|All Files (*.*)|*.*";

        /// <summary>
        /// Starts true.
        /// </summary>
        private bool _isPageActive = true;
        private bool _isConfigEnabled;
        /// <summary>
        /// Starts true, before any connection state has been set.
        /// </summary>
        private bool _nodeConfigEnabled = true;
        private string _modSpecData;
        private ICommand _saveConfigurationCommand;
        private ICommand _loadConfigurationCommand;

        /// <summary>
        /// File chosen for the configuration the device sends back.
        /// </summary>
        private string _saveFilePath;
        #endregion

        #region Properties
        public bool IsPageActive
        {
            get { return _isPageActive; }
            set
            {
                _isPageActive = value;
                NotifyPropertyChanged("IsPageActive");
            }
        }

        /// <summary>
        /// Configuration access is held.
        /// </summary>
        public bool IsConfigEnabled
        {
            get { return _isConfigEnabled; }
            set
            {
                _isConfigEnabled = value;
                NotifyPropertyChanged("IsConfigEnabled");
            }
        }

        /// <summary>
        /// The device is connected and has answered since the last reconnect.
        /// </summary>
        public bool NodeConfigEnabled
        {
            get { return _nodeConfigEnabled; }
            set
            {
                _nodeConfigEnabled = value;
                NotifyPropertyChanged("NodeConfigEnabled");
            }
        }

        public string ModSpecData
        {
            get { return _modSpecData; }
            set
            {
                _modSpecData = value;
                NotifyPropertyChanged("ModSpecData");
            }
        }

        public ICommand SaveConfigurationCommand
        {
            // Created on first access and reused after that.
            get { return _saveConfigurationCommand ?? (_saveConfigurationCommand = new RelayCommand(SaveConfiguration)); }
        }

        public ICommand LoadConfigurationCommand
        {
            get { return _loadConfigurationCommand ?? (_loadConfigurationCommand = new RelayCommand(LoadConfiguration)); }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Asks for the target file, then requests the device configuration; Execute writes it.
        /// </summary>
        private void SaveConfiguration()
        {
            try
            {
                System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog.Filter = ConfigFileFilter;
                saveFileDialog.DefaultExt = "bin";

                // If the dialog is cancelled or the name is empty, nothing is sent, and
                // _saveFilePath keeps the path from the previous save.
                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(saveFileDialog.FileName))
                {
                    // Stored before the request goes out, because the reply handled by
                    // WriteConfigurationFile writes to this path.
                    _saveFilePath = saveFileDialog.FileName;
                    // The save request carries no data bytes of its own.
                    List<byte> lstCommand = new List<byte>();
                    SendRequest("Action_SaveConfiguration", ref lstCommand, CMDID.SAVE_CONFIGURATION);
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Sends the bytes of a file the user picks to the device.
        /// </summary>
        private void LoadConfiguration()
        {
            try
            {
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.Filter = ConfigFileFilter;
                openFileDialog.DefaultExt = "bin";

                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(openFileDialog.FileName))
                {
                    // The whole file is read into memory. If the read fails, the exception goes to
                    // the catch below and nothing is sent.
                    List<byte> lstFileData = File.ReadAllBytes(openFileDialog.FileName).ToList();
                    SendRequest("Action_LoadConfiguration", ref lstFileData, CMDID.LOAD_CONFIGURATION);
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// The list is passed by ref straight on to SendCommand. The timer stopped here is
        /// restarted only in Execute's save and load branches.
        /// </summary>
        private void SendRequest(string actionKey, ref List<byte> lstCommand, CMDID cmdId)
        {
            // The keep-alive poll would take over ActionName, so it waits until the reply.
            MasterViewViewModel.Instance.StopSessionActiveTimer();
            // The progress indicator is shown before the command is sent.
            MasterViewViewModel.Instance.ShowProgress();
            // This localized text is what Execute later compares with args.Topic, so the two must
            // come from the same language resource.
            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue(actionKey);
            SerialComManager.Instance.SendCommand(ref lstCommand, cmdId);
        }
        #endregion

        #region Execute
        public void Execute(ref DataEventArgs args)
        {
            try
            {
                // Module specification replies only update the text. They do not touch the timer,
                // because SendRequest did not stop it for them.
                if (args.Topic == LanguageHandlerService.GetValue("Action_NodeConfig"))
                {
                    // A null or empty specification keeps the text already shown.
                    if (!string.IsNullOrEmpty(args.ModSpecData))
                    {
                        // Removes NUL padding from the text, e.g. "ABC\0\0" becomes "ABC".
                        ModSpecData = args.ModSpecData.Replace("\0", string.Empty);
                    }
                }
                else if (args.Topic == LanguageHandlerService.GetValue("Action_SaveConfiguration"))
                {
                    WriteConfigurationFile(ref args);
                    MasterViewViewModel.Instance.StartSessionActiveTimer();
                }
                else if (args.Topic == LanguageHandlerService.GetValue("Action_LoadConfiguration"))
                {
                    CheckLoadStatus(ref args);
                    MasterViewViewModel.Instance.StartSessionActiveTimer();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        private void WriteConfigurationFile(ref DataEventArgs args)
        {
            // A null or empty list is treated as failure, and the first ACK/NACK entry is reported
            // instead.
            if (args.LstConfigurationData != null && args.LstConfigurationData.Count > 0)
            {
                // A configuration split over several frames arrives as one entry per frame.
                File.WriteAllBytes(_saveFilePath, args.LstConfigurationData.SelectMany(x => x.ConfigurationData).ToArray());
                // The status bar and the message box show the same localized text.
                Constants.StatusBarStatus = LanguageHandlerService.GetValue("msg_SavedSuccessfully");
                CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_SavedSuccessfully"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information);
            }
            else
            {
                ShowNack(args.LstAckNACKPayload.FirstOrDefault());
            }
        }

        private void CheckLoadStatus(ref DataEventArgs args)
        {
            ACKNACKResponseFrame response = args.LstAckNACKPayload.FirstOrDefault();
            // Only an ACK counts as success. A NACK, or a reply with no entries (response is
            // null), goes to ShowNack.
            if (response != null && response.CmdId == CMDID.ACK)
            {
                Constants.StatusBarStatus = LanguageHandlerService.GetValue("msg_SavedSuccessfully");
                CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_SavedSuccessfully"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information);
            }
            else
            {
                ShowNack(response);
            }
        }

        /// <summary>
        /// A reply without a NACK entry reports FRAME_NOT_RECEIVED (error code 0).
        /// </summary>
        private static void ShowNack(ACKNACKResponseFrame response)
        {
            // The code is cast to Enums.ErrorCode. Its description is used as the language key for
            // the text shown.
            var err = (Enums.ErrorCode)(response != null ? response.ErrorCode : 0);
            Constants.StatusBarStatus = LanguageHandlerService.GetValue(Enums.GetEnumDescription(err));
            // The generic save-error message is shown together with the localized text for this
            // code.
            CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_SaveError"), LanguageHandlerService.GetValue(Enums.GetEnumDescription(err)), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Error);
        }

        public bool Clean()
        {
            // Returns true unconditionally.
            return true;
        }
        #endregion
    }
}
