using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using Fieldbus.Common.Common;
using Fieldbus.CommunicationManager;
using Fieldbus.Configuration.LanguageResource;
using Fieldbus.Configuration.View.CommonControls;
using Fieldbus.ConfigurationManager;
using Fieldbus.DAL;
using Fieldbus.DAL.Constants;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;

namespace Fieldbus.Configuration.ViewModel
{
    /// <summary>
    /// The IO-Link port shown in the IO configuration window: the port's IOLINK object, the
    /// selections derived from it, its process data, the device's IODD with its parameters and
    /// images, and the requests of this page (parameter read and write, more device information,
    /// process data out force). Replies to those requests are dispatched to PortConfigViewModel,
    /// which hands them back here.
    /// </summary>
    public class IOLinkViewModel : ViewModelBase, IViewModel
    {
        #region Fields

        /// <summary>
        /// Time-out of a parameter request of this page; stopped, disposed and set to null when
        /// the IO configuration window closes.
        /// </summary>
        public System.Timers.Timer _timer;

        private const double RequestTimeOut = 10000;

        /// <summary>
        /// Byte counts of the entries of DataSizeValues, in the same order.
        /// </summary>
        private static readonly int[] DataSizes = { 1, 2, 4, 8 };

        private readonly IOConfigManager _ioConfigManager = new IOConfigManager();
        private readonly Queue<IODDParameterRow> _pendingRows = new Queue<IODDParameterRow>();

        private IOLinkDTO _ioLinkData = new IOLinkDTO();
        private IOLinkDTO _ioLinkDataCache = new IOLinkDTO();
        private bool _applyButtonEnabled;
        private bool _ioLinkButtonTimeOutEnabled = true;
        private bool _readAllEnabled;
        private bool _manageIODDEnable = true;
        private bool _dataStorageInspectionLevelEnabled;
        private int _inspectionLevel = -1;
        // -1 none, 0 enable, 1 disable, 2 clear
        private int _dataStorage = -1;
        private Enums.ParameterServer _dataDirection = Enums.ParameterServer.Upload;
        private ObservableCollection<string> _dataSizeValues = new ObservableCollection<string>();
        private string _dataSizeSelectedValue;
        private string _errorTag;
        private bool _pdOutEnable;
        private bool _pdInEnable;
        private string _pdOutTooltip;
        private string _pdInTooltip;
        private string _processInputData;
        private string _processInputDataUI;
        private string _processOutputData;
        private string _processOutputDataUI;
        private string _ioddFileName;
        private string _ioddFileAssociated;
        private string _imageSourceIOLink;
        private string _vendorImageSourceIOLink;
        private ObservableCollection<IODDParameterRow> _parameterContentLst = new ObservableCollection<IODDParameterRow>();
        private int _indexParameter;
        private int _subIndexParameter;
        private string _parameterValue;
        private short _deviceConnectionStatus;
        private string _ioLinkPortNum;
        private bool _isPageActive = true;

        private ICommand _readParamCommand;
        private ICommand _readAllParamCommand;
        private ICommand _writeParamCommand;
        private ICommand _getMoreInfoCommand;
        private ICommand _processDataCommand;
        private ICommand _forcePDOutCommand;
        private ICommand _forceCancelCommand;

        #endregion Fields

        #region Events

        /// <summary>
        /// The IODD description window was closed.
        /// </summary>
        public event EventHandler CloseDeviceDescription;

        /// <summary>
        /// Pause of the IO-Link poll while a request of this page is in flight.
        /// </summary>
        public event EventHandler StopMonitoring;

        /// <summary>
        /// Resumption of the IO-Link poll.
        /// </summary>
        public event EventHandler StartMonitoring;

        #endregion Events

        #region Properties

        public IOLinkDTO IOLinkData
        {
            get { return _ioLinkData; }
            set { _ioLinkData = value; NotifyPropertyChanged("IOLinkData"); }
        }

        /// <summary>
        /// Copy of IOLinkData taken when the port was read, for change detection and cancel.
        /// </summary>
        public IOLinkDTO IOLinkDataCache
        {
            get { return _ioLinkDataCache; }
            set { _ioLinkDataCache = value; NotifyPropertyChanged("IOLinkDataCache"); }
        }

        public bool ApplyButtonEnabled
        {
            get { return _applyButtonEnabled; }
            set { _applyButtonEnabled = value; NotifyPropertyChanged("ApplyButtonEnabled"); }
        }

        /// <summary>
        /// False while a parameter request of this page waits for its reply or time-out.
        /// </summary>
        public bool IOLinkButtonTimeOutEnabled
        {
            get { return _ioLinkButtonTimeOutEnabled; }
            set { _ioLinkButtonTimeOutEnabled = value; NotifyPropertyChanged("IOLinkButtonTimeOutEnabled"); }
        }

        public bool ReadAllEnabled
        {
            get { return _readAllEnabled; }
            set { _readAllEnabled = value; NotifyPropertyChanged("ReadAllEnabled"); }
        }

        public bool ManageIODDEnable
        {
            get { return _manageIODDEnable; }
            set { _manageIODDEnable = value; NotifyPropertyChanged("ManageIODDEnable"); }
        }

        /// <summary>
        /// Enables the inspection level and data storage choices.
        /// </summary>
        public bool DataStorageInspectionLevelEnabled
        {
            get { return _dataStorageInspectionLevelEnabled; }
            set { _dataStorageInspectionLevelEnabled = value; NotifyPropertyChanged("DataStorageInspectionLevelEnabled"); }
        }

        // Inspection level radios; the one set true is written to IOLinkData.InsLevel.
        public bool InspectionLevelSelectionNoValidation
        {
            get { return _inspectionLevel == (int)Enums.INSPECTIONLEVEL.NOVALIDATION; }
            set { SelectInspectionLevel(value, Enums.INSPECTIONLEVEL.NOVALIDATION); }
        }

        public bool InspectionLevelSelectionCompatibility
        {
            get { return _inspectionLevel == (int)Enums.INSPECTIONLEVEL.COMPATIBILITY; }
            set { SelectInspectionLevel(value, Enums.INSPECTIONLEVEL.COMPATIBILITY); }
        }

        public bool InspectionLevelSelectionIdentical
        {
            get { return _inspectionLevel == (int)Enums.INSPECTIONLEVEL.IDENTICAL; }
            set { SelectInspectionLevel(value, Enums.INSPECTIONLEVEL.IDENTICAL); }
        }

        // Data storage radios and, under "enable", the upload/download radios; together they
        // give IOLinkData.ParamServer.
        public bool DataStorageSelectionEnable
        {
            get { return _dataStorage == (int)Enums.DataStorage.ENABLE; }
            set { SelectDataStorage(value, Enums.DataStorage.ENABLE); }
        }

        public bool DataStorageSelectionDisable
        {
            get { return _dataStorage == (int)Enums.DataStorage.DISABLE; }
            set { SelectDataStorage(value, Enums.DataStorage.DISABLE); }
        }

        public bool DataStorageSelectionClear
        {
            get { return _dataStorage == (int)Enums.DataStorage.CLEAR; }
            set { SelectDataStorage(value, Enums.DataStorage.CLEAR); }
        }

        public bool DataEnableSelectionUpload
        {
            get { return _dataDirection == Enums.ParameterServer.Upload; }
            set { SelectDataDirection(value, Enums.ParameterServer.Upload); }
        }

        public bool DataEnableSelectionDownload
        {
            get { return _dataDirection == Enums.ParameterServer.Download; }
            set { SelectDataDirection(value, Enums.ParameterServer.Download); }
        }

        public bool DataEnableSelectionUploadDownLoad
        {
            get { return _dataDirection == Enums.ParameterServer.UploadAndDownload; }
            set { SelectDataDirection(value, Enums.ParameterServer.UploadAndDownload); }
        }

        /// <summary>
        /// Data size choices of a parameter write: one, two, four or eight bytes.
        /// </summary>
        public ObservableCollection<string> DataSizeValues
        {
            get { return _dataSizeValues; }
            set { _dataSizeValues = value; NotifyPropertyChanged("DataSizeValues"); }
        }

        public string DataSizeSelectedValue
        {
            get { return _dataSizeSelectedValue; }
            set { _dataSizeSelectedValue = value; NotifyPropertyChanged("DataSizeSelectedValue"); }
        }

        /// <summary>
        /// IOLinkData.ErrorTag as text; "1" means the device failed validation.
        /// </summary>
        public string ErrorTag
        {
            get { return _errorTag; }
            set { _errorTag = value; NotifyPropertyChanged("ErrorTag"); }
        }

        public bool PDOutEnable
        {
            get { return _pdOutEnable; }
            set { _pdOutEnable = value; NotifyPropertyChanged("PDOutEnable"); }
        }

        public bool PDInEnable
        {
            get { return _pdInEnable; }
            set { _pdInEnable = value; NotifyPropertyChanged("PDInEnable"); }
        }

        public string PDOutTooltip
        {
            get { return _pdOutTooltip; }
            set { _pdOutTooltip = value; NotifyPropertyChanged("PDOutTooltip"); }
        }

        public string PDInTooltip
        {
            get { return _pdInTooltip; }
            set { _pdInTooltip = value; NotifyPropertyChanged("PDInTooltip"); }
        }

        /// <summary>
        /// Process data in as last read.
        /// </summary>
        public string ProcessInputData
        {
            get { return _processInputData; }
            set { _processInputData = value; NotifyPropertyChanged("ProcessInputData"); }
        }

        /// <summary>
        /// Process data in as shown in the process data window.
        /// </summary>
        public string ProcessInputDataUI
        {
            get { return _processInputDataUI; }
            set { _processInputDataUI = value; NotifyPropertyChanged("ProcessInputDataUI"); }
        }

        /// <summary>
        /// Process data out as last read or forced.
        /// </summary>
        public string ProcessOutputData
        {
            get { return _processOutputData; }
            set { _processOutputData = value; NotifyPropertyChanged("ProcessOutputData"); }
        }

        /// <summary>
        /// Process data out as edited in the process data window.
        /// </summary>
        public string ProcessOutputDataUI
        {
            get { return _processOutputDataUI; }
            set { _processOutputDataUI = value; NotifyPropertyChanged("ProcessOutputDataUI"); }
        }

        /// <summary>
        /// Path of the IODD read from the device, empty when it has none.
        /// </summary>
        public string IODDFileName
        {
            get { return _ioddFileName; }
            set { _ioddFileName = value; NotifyPropertyChanged("IODDFileName"); }
        }

        /// <summary>
        /// Name of the IODD file the device associates with the port.
        /// </summary>
        public string IODDFileAssociated
        {
            get { return _ioddFileAssociated; }
            set { _ioddFileAssociated = value; NotifyPropertyChanged("IODDFileAssociated"); }
        }

        /// <summary>
        /// Path of the device image read from the device.
        /// </summary>
        public string ImageSourceIOLink
        {
            get { return _imageSourceIOLink; }
            set { _imageSourceIOLink = value; NotifyPropertyChanged("ImageSourceIOLink"); }
        }

        /// <summary>
        /// Path of the vendor logo read from the device.
        /// </summary>
        public string VendorImageSourceIOLink
        {
            get { return _vendorImageSourceIOLink; }
            set { _vendorImageSourceIOLink = value; NotifyPropertyChanged("VendorImageSourceIOLink"); }
        }

        /// <summary>
        /// Parameters of the device's IODD; values are filled by read replies.
        /// </summary>
        public ObservableCollection<IODDParameterRow> ParameterContentLst
        {
            get { return _parameterContentLst; }
            set { _parameterContentLst = value; NotifyPropertyChanged("ParameterContentLst"); }
        }

        public int IndexParameter
        {
            get { return _indexParameter; }
            set { _indexParameter = value; NotifyPropertyChanged("IndexParameter"); }
        }

        public int SubIndexParameter
        {
            get { return _subIndexParameter; }
            set { _subIndexParameter = value; NotifyPropertyChanged("SubIndexParameter"); }
        }

        /// <summary>
        /// Value of the single parameter read or written: text for string parameters, hex digits
        /// for the others.
        /// </summary>
        public string ParameterValue
        {
            get { return _parameterValue; }
            set { _parameterValue = value; NotifyPropertyChanged("ParameterValue"); }
        }

        /// <summary>
        /// IOLinkData.IOLinkStatus shown as connection state.
        /// </summary>
        public short DeviceConnectionStatus
        {
            get { return _deviceConnectionStatus; }
            set { _deviceConnectionStatus = value; NotifyPropertyChanged("DeviceConnectionStatus"); }
        }

        public string IOLinkPortNum
        {
            get { return _ioLinkPortNum; }
            set { _ioLinkPortNum = value; NotifyPropertyChanged("IOLinkPortNum"); }
        }

        /// <summary>
        /// Answer of the last PDOutCancel: true lets the process data window close.
        /// </summary>
        public bool ClickedYes { get; set; }

        public bool IsPageActive
        {
            get { return _isPageActive; }
            set { _isPageActive = value; NotifyPropertyChanged("IsPageActive"); }
        }

        public ICommand ReadParamCommand
        {
            get { return _readParamCommand ?? (_readParamCommand = new RelayCommand(ReadParameter)); }
        }

        public ICommand ReadAllParamCommand
        {
            get { return _readAllParamCommand ?? (_readAllParamCommand = new RelayCommand(ReadAllParameters)); }
        }

        public ICommand WriteParamCommand
        {
            get { return _writeParamCommand ?? (_writeParamCommand = new RelayCommand(WriteParameter)); }
        }

        public ICommand GetMoreInfoCommand
        {
            get { return _getMoreInfoCommand ?? (_getMoreInfoCommand = new RelayCommand(GetMoreInfo)); }
        }

        /// <summary>
        /// Opens the process data window; parameter "In" or "Out".
        /// </summary>
        public ICommand ProcessDataCommand
        {
            get { return _processDataCommand ?? (_processDataCommand = new RelayCommand(OpenProcessData)); }
        }

        public ICommand ForcePDOutCommand
        {
            get { return _forcePDOutCommand ?? (_forcePDOutCommand = new RelayCommand(() => WriteForce("Action_IOLinkForceSave", Enums.USERMODE.FORCE, ProcessOutputDataUI))); }
        }

        public ICommand ForceCancelCommand
        {
            get { return _forceCancelCommand ?? (_forceCancelCommand = new RelayCommand(() => WriteForce("Action_IOLinkForceCancel", Enums.USERMODE.LIVE, null))); }
        }

        #endregion Properties

        #region IViewModel

        /// <summary>
        /// Action_IOPasswordSave: reports the write of the SYSTEM object.
        /// </summary>
        public void Execute(ref DataEventArgs args)
        {
            try
            {
                if (args.Topic == LanguageHandlerService.GetValue("Action_IOPasswordSave") && args.LstAckPayload.Count > 0)
                {
                    WriteDataResponseFrame frame = args.LstAckPayload.First(x => x.ObjCode == (int)Enums.ConfigurationObject.SYSTEM);
                    if (frame.AckOrNack == (int)Enums.ACKNACK.ACK)
                    {
                        StatusViewModel.SaveStatusAck();
                    }
                    else
                    {
                        StatusViewModel.SaveStatusNack(frame);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        public bool Clean()
        {
            return true;
        }

        #endregion IViewModel

        #region Public Methods

        /// <summary>
        /// The inspection level and data storage choices need configuration access and a
        /// connected device.
        /// </summary>
        public void EnableDisableDataStorageInspectionLevel()
        {
            DataStorageInspectionLevelEnabled = MasterViewViewModel.Instance.IsConfigEnabled && IOLinkData.DeviceConnectionStatus == 1;
        }

        public void GetErrorTag()
        {
            ErrorTag = IOLinkData.ErrorTag.ToString();
        }

        public void ClearParameterText()
        {
            ParameterValue = string.Empty;
        }

        /// <summary>
        /// Closing of the IODD description window is cancelled and reported instead.
        /// </summary>
        public void CancelIODD(object sender)
        {
            Raise(CloseDeviceDescription);
        }

        /// <summary>
        /// On closing the process data out view: unsaved edits are discarded only if the user
        /// agrees, and ClickedYes tells the window whether to close.
        /// </summary>
        public void PDOutCancel(object sender)
        {
            if (ProcessOutputDataUI != ProcessOutputData)
            {
                ClickedYes = CustomMessageBox.Show(string.Empty, LanguageHandlerService.GetValue("err_Msg_ChangesNotSaved"),
                    MessageBoxButton.YesNo, CustomMessageBox.MessageBoxImage.Question,
                    CustomMessageBox.MessageBoxAlignment.Center, LanguageHandlerService.GetValue("wng_Msg_Force")) == MessageBoxResult.Yes;
                if (ClickedYes)
                {
                    ProcessOutputDataUI = ProcessOutputData;
                }
            }
            else
            {
                ClickedYes = true;
            }
        }

        /// <summary>
        /// Saves the IODD bytes of a Read_IODD reply and builds the parameter list from it.
        /// Returns the parsed document, or null when the device holds no IODD for the port.
        /// </summary>
        public XmlDocument LoadIODD(List<IODDFileData> files)
        {
            ParameterContentLst.Clear();
            IODDFileName = string.Empty;
            byte[] bytes = JoinFileData(files);
            if (bytes.Length == 0)
            {
                return null;
            }
            try
            {
                string path = Path.Combine(Constants.IODDFilepath, "IOLink_" + PortConfigViewModel.IOLinkInstance + ".xml");
                File.WriteAllBytes(path, bytes);
                var xDoc = new XmlDocument { XmlResolver = null };
                xDoc.Load(path);
                IODDFileName = path;

                var parser = new XMLParser();
                XmlNodeList dataTypes = xDoc.GetElementsByTagName("Datatype");
                string name, description, dataType, subIndexAccess, bitLength;
                foreach (XmlElement variable in xDoc.GetElementsByTagName("Variable"))
                {
                    int index = Convert.ToInt32(variable.GetAttribute("index"));
                    string access = variable.GetAttribute("accessRights");
                    parser.GetParamValueForIndex(out name, out description, out dataType, out subIndexAccess, "-", xDoc, dataTypes, variable, out bitLength);
                    ParameterContentLst.Add(new IODDParameterRow { Index = index, SubIndex = 0, Name = name, Description = description, DataType = dataType, Access = access });

                    // Record items of a RecordT variable are addressed by their subindex.
                    for (int child = 0; child < variable.ChildNodes.Count; child++)
                    {
                        for (int item = 0; item < variable.ChildNodes[child].ChildNodes.Count; item++)
                        {
                            var recordItem = variable.ChildNodes[child].ChildNodes[item] as XmlElement;
                            if (recordItem != null && recordItem.Name == "RecordItem")
                            {
                                parser.GetParamValueForSubIndex(out name, out description, out dataType, "-", xDoc, variable, child, item, out bitLength);
                                ParameterContentLst.Add(new IODDParameterRow { Index = index, SubIndex = Convert.ToInt32(recordItem.GetAttribute("subindex")), Name = name, Description = description, DataType = dataType, Access = access });
                            }
                        }
                    }
                }
                return xDoc;
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Writes the bytes of an image reply to a file and returns its path, or an empty string
        /// when the reply carries no image. Earlier files of the same kind and port are removed
        /// where no view holds them.
        /// </summary>
        public static string SaveImage(List<IODDFileData> files, string kind)
        {
            byte[] bytes = JoinFileData(files);
            string prefix = kind + "_" + PortConfigViewModel.IOLinkInstance + "_";
            try
            {
                foreach (string oldFile in Directory.GetFiles(Constants.IODDFilepath, prefix + "*.img"))
                {
                    try
                    {
                        File.Delete(oldFile);
                    }
                    catch (IOException ex)
                    {
                        Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
                    }
                }
                if (bytes.Length == 0)
                {
                    return string.Empty;
                }
                string path = Path.Combine(Constants.IODDFilepath, prefix + DateTime.Now.Ticks + ".img");
                File.WriteAllBytes(path, bytes);
                return path;
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Shows the values of a parameter read reply in the parameter list and, for a single
        /// read, in ParameterValue.
        /// </summary>
        public void ShowParameterValues(List<ReadIODDParamDataResponseFrame> frames, bool single)
        {
            foreach (var frame in frames)
            {
                var row = FindRow(frame.RowNo, frame.ColNo);
                string text = FormatValue(frame.Data, row == null ? null : row.DataType);
                if (row != null)
                {
                    row.Value = text;
                }
                if (single)
                {
                    ParameterValue = text;
                }
            }
        }

        /// <summary>
        /// Sends the read of the next parameter of a read-all, one per request. Returns false
        /// when all have been read.
        /// </summary>
        public bool ReadNextParameters()
        {
            if (_pendingRows.Count == 0)
            {
                ReadAllEnabled = true;
                return false;
            }
            var row = _pendingRows.Dequeue();
            SendParameterRequest("Action_IODDReadAllParam",
                CommandsManager.CreateTRCForReadIndexParams(row.Index, row.SubIndex, PortConfigViewModel.IOLinkInstance, Enums.ConfigurationObject.IOLINK),
                Enums.CMDID.READ_IODD_PARAM);
            return true;
        }

        /// <summary>
        /// A request of this page was answered: the time-out is dropped and the buttons come
        /// back.
        /// </summary>
        public void EndParameterRequest()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
            IOLinkButtonTimeOutEnabled = true;
        }

        #endregion Public Methods

        #region Private Methods

        private void SelectInspectionLevel(bool isChecked, Enums.INSPECTIONLEVEL level)
        {
            if (!isChecked)
            {
                return;
            }
            _inspectionLevel = (int)level;
            IOLinkData.InsLevel = (byte)level;
            NotifyPropertyChanged("InspectionLevelSelectionNoValidation");
            NotifyPropertyChanged("InspectionLevelSelectionCompatibility");
            NotifyPropertyChanged("InspectionLevelSelectionIdentical");
        }

        private void SelectDataStorage(bool isChecked, Enums.DataStorage storage)
        {
            if (!isChecked)
            {
                return;
            }
            _dataStorage = (int)storage;
            WriteParamServer();
            NotifyPropertyChanged("DataStorageSelectionEnable");
            NotifyPropertyChanged("DataStorageSelectionDisable");
            NotifyPropertyChanged("DataStorageSelectionClear");
        }

        private void SelectDataDirection(bool isChecked, Enums.ParameterServer direction)
        {
            if (!isChecked)
            {
                return;
            }
            _dataDirection = direction;
            WriteParamServer();
            NotifyPropertyChanged("DataEnableSelectionUpload");
            NotifyPropertyChanged("DataEnableSelectionDownload");
            NotifyPropertyChanged("DataEnableSelectionUploadDownLoad");
        }

        private void WriteParamServer()
        {
            if (_dataStorage >= 0)
            {
                IOLinkData.ParamServer = (short)(_dataStorage == (int)Enums.DataStorage.DISABLE ? Enums.ParameterServer.Disable
                    : _dataStorage == (int)Enums.DataStorage.CLEAR ? Enums.ParameterServer.Clear : _dataDirection);
            }
        }

        private void ReadParameter()
        {
            SendParameterRequest("Action_IODDReadParam",
                CommandsManager.CreateTRCForReadIndexParams(IndexParameter, SubIndexParameter, PortConfigViewModel.IOLinkInstance, Enums.ConfigurationObject.IOLINK),
                Enums.CMDID.READ_IODD_PARAM);
        }

        private void ReadAllParameters()
        {
            _pendingRows.Clear();
            foreach (var row in ParameterContentLst)
            {
                _pendingRows.Enqueue(row);
            }
            ReadAllEnabled = false;
            ReadNextParameters();
        }

        /// <summary>
        /// Writes ParameterValue at IndexParameter/SubIndexParameter with the chosen data size:
        /// as text for a string parameter of the IODD, else as hex digits.
        /// </summary>
        private void WriteParameter()
        {
            try
            {
                int index = DataSizeValues.IndexOf(DataSizeSelectedValue);
                int size = DataSizes[index < 0 ? (int)Enums.DATASIZEBYTES.FourBytes : index];
                var row = FindRow(IndexParameter, SubIndexParameter);
                bool isText = row != null && row.DataType.StartsWith("String");
                string value = ParameterValue ?? string.Empty;
                if (isText ? value.Length > size : value.Length == 0 || value.Length > size * 2 || !value.All(Uri.IsHexDigit))
                {
                    CustomMessageBox.Show(LanguageHandlerService.GetValue(isText ? "wng_NotSupportedDataSize" : "wng_Msg_HexStringFormatMismatch"),
                        MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Warning);
                    return;
                }
                SendParameterRequest("Action_IODDWriteParam",
                    CommandsManager.CreateTRCForWriteIndexParams(IndexParameter, SubIndexParameter, PortConfigViewModel.IOLinkInstance,
                        isText ? value : value.PadLeft(size * 2, '0'), Enums.ConfigurationObject.IOLINK, size,
                        isText ? Enums.ParameterType.CHAR : Enums.ParameterType.Integer),
                    Enums.CMDID.WRITE_IODD_PARAM);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        private void GetMoreInfo()
        {
            StartRequest("Action_GetMoreInfo");
            _ioConfigManager.GetIOLinkParameters(PortConfigViewModel.IOLinkInstance);
        }

        private void SendParameterRequest(string action, List<byte> trcs, Enums.CMDID cmdId)
        {
            StartRequest(action);
            SerialComManager.Instance.SendCommand(ref trcs, cmdId);
        }

        /// <summary>
        /// Pauses the IO-Link poll, shows progress and starts the time-out before a request of
        /// this page goes out under the given action.
        /// </summary>
        private void StartRequest(string action)
        {
            Raise(StopMonitoring);
            MasterViewViewModel.Instance.ShowProgress();
            EndParameterRequest();
            IOLinkButtonTimeOutEnabled = false;
            _timer = new System.Timers.Timer(RequestTimeOut) { AutoReset = false };
            _timer.Elapsed += (sender, e) => Application.Current.Dispatcher.BeginInvoke(new Action(RequestTimedOut));
            _timer.Start();
            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue(action);
        }

        private void RequestTimedOut()
        {
            _pendingRows.Clear();
            ReadAllEnabled = true;
            EndParameterRequest();
            MasterViewViewModel.Instance.CloseProgress();
            Raise(StartMonitoring);
        }

        /// <summary>
        /// Opens the process data window on its input or output view. The IO-Link poll pauses
        /// while the output view is open, so edits are not overwritten.
        /// </summary>
        private void OpenProcessData(object param)
        {
            bool isOut = Convert.ToString(param) == "Out";
            var window = new IOLinkProcessData { DataContext = this };
            window.grdPDIn.Visibility = isOut ? Visibility.Collapsed : Visibility.Visible;
            window.grdPDOut.Visibility = isOut ? Visibility.Visible : Visibility.Collapsed;
            if (isOut)
            {
                Raise(StopMonitoring);
                window.Closed += (sender, e) => Raise(StartMonitoring);
            }
            window.ShowDialog();
        }

        /// <summary>
        /// Writes the port's user mode and, when forcing, the forced process data out.
        /// </summary>
        private void WriteForce(string action, Enums.USERMODE mode, string output)
        {
            try
            {
                var trcs = new List<byte[]> { ForceTrc("UserMode", (short)mode) };
                if (output != null)
                {
                    // The process data text holds one character a byte.
                    trcs.Add(ForceTrc("OutputData_Force_32", Encoding.GetEncoding(28591).GetBytes(output)));
                }
                MasterViewViewModel.Instance.ShowProgress();
                SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue(action);
                SerialComManager.Instance.SendWriteCommand(ref trcs, Enums.CMDID.PARAM_WRITE_REQUEST);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        private static byte[] ForceTrc(string property, object value)
        {
            var row = (RowNumberAttribute)typeof(IOLinkDTO).GetProperty(property).GetCustomAttributes(typeof(RowNumberAttribute), false)[0];
            return CommandsManager.CreateTRCForWriteParams(row.RowNum, PortConfigViewModel.IOLinkInstance, value, Enums.ConfigurationObject.IOLINK, row.DataTypeLength).ToArray();
        }

        private IODDParameterRow FindRow(int index, int subIndex)
        {
            return ParameterContentLst.FirstOrDefault(x => x.Index == index && x.SubIndex == subIndex);
        }

        private static string FormatValue(byte[] data, string dataType)
        {
            data = data ?? new byte[0];
            return dataType != null && dataType.StartsWith("String")
                ? Encoding.UTF8.GetString(data).TrimEnd('\0')
                : BitConverter.ToString(data).Replace("-", string.Empty);
        }

        private static byte[] JoinFileData(List<IODDFileData> files)
        {
            return files.Where(x => x.IODDData != null).SelectMany(x => x.IODDData).ToArray();
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion Private Methods
    }

    /// <summary>
    /// One parameter of the device's IODD as listed in the parameter view.
    /// </summary>
    public class IODDParameterRow : ViewModelBase
    {
        private string _value;

        public int Index { get; set; }

        public int SubIndex { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string DataType { get; set; }

        public string Access { get; set; }

        public string Value
        {
            get { return _value; }
            set { _value = value; NotifyPropertyChanged("Value"); }
        }
    }
}
