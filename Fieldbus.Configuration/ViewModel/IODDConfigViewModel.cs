/*
 * Drives a page that picks an IODD XML file, checks its embedded checksum, shows its identity,
 * sends it with its vendor logo and device icon to a device through SerialComManager, and deletes
 * files from the device's library of at most 12. Browsing runs ValidateIODDFileCRC and then
 * XMLParserDisplayManageIODD, which fills the display properties and builds three byte frames: the
 * IODD frame in LstFileData and the two image frames in the static lists. Upload is a chain of
 * replies: UploadIODD sends the IODD frame, Execute routes each reply by its topic, the vendor
 * logo follows an ACK, then the device graphic, and a final success clears the form and re-reads
 * the file list. Before each send, SerialComManager.Instance.ActionName is set to the same
 * localized text that Execute compares args.Topic with. The session timer is stopped before an
 * operation and restarted when it ends.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using Fieldbus.Common.Common;
using Fieldbus.Configuration.LanguageResource;
using Fieldbus.Configuration.Utils;
using Fieldbus.Configuration.View.CommonControls;
using Fieldbus.CommunicationManager;
using Fieldbus.DAL;
using Fieldbus.DAL.Constants;
using Fieldbus.LogUtility;
using Path = System.IO.Path;
using CMDID = Fieldbus.DAL.Constants.Enums.CMDID;
 using Fieldbus.DAL.DTO;

using System.Drawing;
using System.IO;

using System.Xml.Linq;


namespace Fieldbus.Configuration.ViewModel
{
    /// <summary>
    /// Holds the page state the view binds to; each property setter raises NotifyPropertyChanged so
    /// bindings refresh.
    /// </summary>
    public class IODDConfigViewModel : ViewModelBase, IViewModel
    {
        #region private
        private bool _isPageActive = true;

        /// <summary>
        /// Browse starts enabled; ClearItems and AssignFileLibData turn it off once the library
        /// holds 12 or more files.
        /// </summary>
        private bool _browseIsEnabled = true;
        /// <summary>
        /// Stays false until a parsed file yields a non-empty IODD frame; UploadIODD and
        /// SetNACKInfo also toggle it.
        /// </summary>
        private bool _uploadIsEnabled;
        private bool _deleteIODDIsEnabled;
        /// <summary>
        /// The modal progress control created by UploadIODD or DeleteIODD; the reply handlers
        /// reached through Execute close it when the operation ends, and it stays open between the
        /// steps of an upload.
        /// </summary>
        private LoadingUserControl loadingControl;
        /// <summary>
        /// File name read from the DeviceIdentity's VendorLogo child; it names the vendor image
        /// beside the IODD and goes into the vendor logo frame.
        /// </summary>
        private string VendorImageFileName;
        #endregion
        /// <summary>
        /// Device-icon frame built during parsing and sent by UploadGraphics; being static, it is
        /// shared by every instance of this view model and holds what the last parse produced.
        /// </summary>
        private static List<byte> LstImageFileData = new List<byte>();
        /// <summary>
        /// Vendor-logo frame, also static, sent by UploadVendorGraphics once the IODD frame is
        /// acknowledged.
        /// </summary>
        private static List<byte> LstVendorImageFileData = new List<byte>();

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
        public bool BrowseIsEnabled
        {
            get { return _browseIsEnabled; }
            set
            {
                _browseIsEnabled = value;
                NotifyPropertyChanged("BrowseIsEnabled");
            }
        }
        public bool UploadIsEnabled
        {
            get { return _uploadIsEnabled; }
            set
            {
                _uploadIsEnabled = value;
                NotifyPropertyChanged("UploadIsEnabled");
            }
        }

        public bool DeleteIODDIsEnabled
        {
            get { return _deleteIODDIsEnabled; }
            set
            {
                _deleteIODDIsEnabled = value;
                NotifyPropertyChanged("DeleteIODDIsEnabled");
            }
        }
        string _selectedFile;
        public string SelectedFile
        {
            get
            {
                return _selectedFile;
            }
            set
            {
                _selectedFile = value;
                NotifyPropertyChanged("SelectedFile");
            }
        }

        FileHeaderInfo _selectedIODD;
        public FileHeaderInfo SelectedIODD
        {
            get
            {
                return _selectedIODD;
            }
            set
            {
                _selectedIODD = value;
                // Delete is offered only with a selection and a non-empty library, so clearing the
                // selection disables it.
                DeleteIODDIsEnabled = _selectedIODD != null && IODDLibraryCollection.Count > 0;
                NotifyPropertyChanged("SelectedIODD");
            }
        }

        private string _vendorID;
        public string VendorID
        {
            get
            {
                return _vendorID;
            }
            set
            {
                _vendorID = value;
                NotifyPropertyChanged("VendorID");
            }
        }
        private string _deviceID;
        public string DeviceID
        {
            get
            {
                return _deviceID;
            }
            set
            {
                _deviceID = value;
                NotifyPropertyChanged("DeviceID");
            }
        }

        private string _fileSize;
        public string FileSize
        {
            get
            {
                return _fileSize;
            }
            set
            {
                _fileSize = value;
                NotifyPropertyChanged("FileSize");
            }
        }

        private string _fileName;
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
                NotifyPropertyChanged("FileName");
            }
        }
        private string _vendorName;
        public string VendorName
        {
            get
            {
                return _vendorName;
            }
            set
            {
                _vendorName = value;
                NotifyPropertyChanged("VendorName");
            }
        }

        private ObservableCollection<IOLinkDescriptionModel> _fileDetails = new ObservableCollection<IOLinkDescriptionModel>();
        public  ObservableCollection<IOLinkDescriptionModel> LstFileDetails
        {
            get
            {
                return _fileDetails;
            }
            set
            {
                _fileDetails = value;
                NotifyPropertyChanged("LstFileDetails");
                NotifyPropertyChanged("VendorName");
            }
        }

        /// <summary>
        /// The IODD frame from GenerateIODDFileHeader; its count decides UploadIsEnabled, it is
        /// passed by reference to SendCommand, and ClearItems empties it.
        /// </summary>
        List<byte> LstFileData = new List<byte>();

        private ObservableCollection<FileHeaderInfo> _ioddLibraryCollection = new ObservableCollection<FileHeaderInfo>();
        /// <summary>
        /// Files reported by the device; rebuilt on each file-name read and used for the 12-file
        /// limit, the duplicate check and the 1-based delete index.
        /// </summary>
        public ObservableCollection<FileHeaderInfo> IODDLibraryCollection
        {
            get
            {
                return _ioddLibraryCollection;
            }
            set
            {
                _ioddLibraryCollection = value;
                NotifyPropertyChanged("IODDLibraryCollection");

            }
        }

        public IODDConfigViewModel()
        {
        }
        #endregion

        #region Command Implementation
        private ICommand _browseCommand;
        public ICommand BrowseCommand
        {
            // Each command is created on first read and reused afterwards; Browse runs AddIODD.
            get { return _browseCommand ?? (_browseCommand = new RelayCommand(AddIODD)); }

        }

        private ICommand _uploadIODDCommand;
        public ICommand UploadCommand
        {
            get { return _uploadIODDCommand ?? (_uploadIODDCommand = new RelayCommand(UploadIODD)); }

        }
        private ICommand _deleteIODDCommand;
        public ICommand DeleteCommand
        {
            get { return _deleteIODDCommand ?? (_deleteIODDCommand = new RelayCommand(DeleteIODD)); }

        }
        #endregion

        #region Methods

        #region Add IODD

        /// <summary>
        /// Runs when the user browses: shows a WinForms file dialog, rejects names without an .xml
        /// extension (case is ignored, so FILE.XML passes), verifies the checksum, then parses the
        /// file to fill the page. Any exception is logged and not rethrown.
        /// </summary>
        public void AddIODD(object param)
        {

            try
            {
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.Filter = "XML Files (*.xml)|*.xml";
                openFileDialog.FilterIndex = 0;
                openFileDialog.DefaultExt = "xml";

                // A cancelled dialog or an empty file name does nothing.
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(openFileDialog.FileName))
                {
                    // The filter does not stop a typed name with another extension, so the
                    // extension is checked again here.
                    if (!String.Equals(Path.GetExtension(openFileDialog.FileName), ".xml", StringComparison.OrdinalIgnoreCase))
                    {
                        CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_FileValidation"));
                        return;
                    }
                    // Parsing only follows a matching checksum; a mismatch clears the form so
                    // nothing stale can be uploaded.
                    if (ValidateIODDFileCRC(openFileDialog.FileName))
                    {
                        SelectedFile = openFileDialog.FileName;
                        XMLParserDisplayManageIODD(SelectedFile);
                        // Upload is offered only when parsing built the file's frame.
                        UploadIsEnabled = LstFileData.Count > 0;
                    }
                    else
                    {
                        CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_Invalid_CRC"));
                        ClearItems();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// Resets the displayed identity and the IODD frame. Browse is re-enabled only while the
        /// library has fewer than 12 files: 11 files enables it, 12 disables it. The two static
        /// image frames are not touched here.
        /// </summary>
        public void ClearItems()
        {
            VendorID = string.Empty;
            VendorName = string.Empty;
            DeviceID = string.Empty;
            FileName = string.Empty;
            FileSize = string.Empty;
            SelectedFile = string.Empty;
            BrowseIsEnabled = IODDLibraryCollection.Count() < 12;
            UploadIsEnabled = false;
            LstFileData.Clear();
        }

        /// <summary>
        /// Checks the Stamp crc attribute against Crc32.Get over the raw file bytes with the digits
        /// of that value cut out, so the checksum covers the file as if the value were empty. The
        /// comparison is on decimal text. A file with no crc attribute leaves an empty value, which
        /// never equals the number's text, and any exception returns false.
        /// </summary>
        private bool ValidateIODDFileCRC(string name)
        {

            string crcvalue = string.Empty;
            try
            {

                var doc = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while loading.
                doc.XmlResolver = null;
                doc.Load(name);
                // The raw bytes are read separately because the checksum is over the exact file
                // bytes, not over the parsed document.
                FileStream fileStream = new FileStream(name, FileMode.Open);
                byte[] fileContents = ReadWholeArray(fileStream);
                fileStream.Close();

                // If there are several Stamp elements or crc attributes, the last one read wins.
                foreach (XmlNode stampNode in doc.GetElementsByTagName("Stamp"))
                {


                    foreach (XmlAttribute attr in stampNode.Attributes)
                    {

                        if (attr.Name == "crc")
                        {
                            crcvalue = attr.Value;

                        }

                    }
                }

                // This is the byte offset of the first "crc" after the start of the Stamp element,
                // so the letters crc earlier in the file are passed over. The cut below assumes
                // that match is the attribute name itself.
                long pos;
                using (FileStream stampStream = File.OpenRead(name))
                {
                    Seek(stampStream, "<Stamp");
                    pos = Seek(stampStream, "crc");
                }

                var iodd = new List<byte>(fileContents);
                // Adding 5 to pos skips the three letters of crc and the two
                // characters =" to land on the first digit of the value. For example, "crc" at
                // offset 100 with a 10-digit value removes bytes 105 to 114.
                int crcValueStart = (int)pos + 5;
                // With an empty crc value the length is 0 and nothing is removed.
                iodd.RemoveRange(crcValueStart, crcvalue.Length);
                uint crc = Crc32.Get(iodd);

                if (crcvalue == crc.ToString())
                {
                    return true;
                }

            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);

            }
            return false;
        }

        /// <summary>
        /// Opens the file, searches it from the start and closes it again, returning the byte
        /// offset of the first match or -1.
        /// </summary>
        public static long Seek(string file, string searchString)
        {
            using (System.IO.FileStream stream = System.IO.File.OpenRead(file))
            {
                return Seek(stream, searchString);
            }
        }
        /// <summary>
        /// Scans forward byte by byte from the stream's current position for searchString. On a hit
        /// it returns the start offset of the match and leaves the stream there, so a second Seek
        /// on the same stream continues from the first match; for example, &lt;Stamp found at 500
        /// leaves position 500, and the crc search starts there. With no match it restores the
        /// starting position and returns -1. Exceptions are logged, not thrown.
        /// </summary>
        public static long Seek(FileStream fs, string searchString)
        {
            var search = searchString.ToCharArray();
            long found = -1;
            long matchCount = 0;
            long reStartOffset = -1;

            long originalPos = fs.Position;
            try
            {
                int readbyte;
                while ((readbyte = fs.ReadByte()) != -1)
                {
                    // A byte is compared with the character's code, so only characters below 256
                    // can match.
                    if (readbyte == search[matchCount])
                    {
                        // While a match is under way, this records where a byte equal to search[0]
                        // was seen, so a later mismatch can resume near it instead of dropping the
                        // partial match entirely.
                        if (reStartOffset == -1 && matchCount > 0 && readbyte == search[0])
                            reStartOffset = fs.Position;

                        if (matchCount + 1 == search.Length)
                        {
                            // Position is just past the last matched byte, so subtracting the
                            // length gives the start: a crc match ending at position 603 gives
                            // 600.
                            found = fs.Position - search.Length;
                            fs.Position = found;
                            break;
                        }
                        matchCount++;
                    }
                    else if (reStartOffset > -1)
                    {
                        fs.Position = reStartOffset + 1;
                        matchCount = 1;
                        reStartOffset = -1;
                    }
                    else
                    {
                        matchCount = 0;
                    }
                }
                // Restoring the position keeps a failed search from leaving the stream at its end.
                if (found == -1)
                    fs.Position = originalPos;
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }

            return found;
        }

        /// <summary>
        /// Allocates a buffer of the stream's full length and loops because Read may return fewer
        /// bytes than asked. A stream that ends early throws EndOfStreamException, which is logged,
        /// and the partly filled array is returned with zeros in the unread tail. Reading starts at
        /// the stream's current position.
        /// </summary>
        public byte[] ReadWholeArray(System.IO.Stream stream)
        {
            byte[] data = new byte[stream.Length];
            try
            {

                int offset = 0;
                int remaining = data.Length;
                while (remaining > 0)
                {
                    int read = stream.Read(data, offset, remaining);
                    if (read <= 0)
                        throw new System.IO.EndOfStreamException
                            (string.Format("End of stream reached with {0} bytes left to read", remaining));
                    remaining -= read;
                    offset += read;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
            return data;
        }

        #endregion

        #region Upload IODD

        /// <summary>
        /// Starts the upload chain unless FileAvailable finds the file already in the library. The
        /// session timer is stopped, and the action name is set so the reply reaches
        /// CheckIODDUploadStatus. The IODD frame is then sent and upload disabled against a second
        /// press. The progress dialog is shown last and is closed by the reply handlers.
        /// </summary>
        public void UploadIODD(object param)
        {

            try
            {
                if (!FileAvailable())
                {
                    MasterViewViewModel.Instance.StopSessionActiveTimer();
                    loadingControl = new LoadingUserControl();
                    SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_UploadIODD");
                    SerialComManager.Instance.SendCommand(ref LstFileData, CMDID.ADD_IODD_FILE);
                    UploadIsEnabled = false;
                    loadingControl.ShowDialog();
                }
                else
                {
                    CustomMessageBox.Show(LanguageHandlerService.GetValue("msg_IODDFileExist"));
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// Treats the file as present if any library entry has the same file name, or the same
        /// vendor and device IDs compared as text. Numeric IDs print without leading zeros, so an
        /// attribute such as 0042 would not equal a stored 42.
        /// </summary>
        private bool FileAvailable()
        {
            return IODDLibraryCollection.Where(x => x.FileName == FileName || (x.VendorID.ToString() == VendorID && x.DeviceID.ToString() == DeviceID)).Any();
        }
        #endregion

        #region Delete IODD

        /// <summary>
        /// After a Yes confirmation, asks the device to delete the selected file by its 1-based
        /// position in the library: the third listed file is sent as 3. IsIODDDelete is set and the
        /// retry limit raised to 30 for the operation; CheckDeleteIODDStatus puts them back to
        /// false and 3 when the reply arrives.
        /// </summary>
        public void DeleteIODD(object param)
        {
            try
            {
                if (CustomMessageBox.Show(LanguageHandlerService.GetValue("wng_Msg_ConfirmDelete"), MessageBoxButton.YesNo, CustomMessageBox.MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    if (SelectedIODD != null)
                    {
                        MasterViewViewModel.Instance.StopSessionActiveTimer();
                        // IndexOf is -1 for an entry not in the collection, which gives 0.
                        fileSeqNum = IODDLibraryCollection.IndexOf(_selectedIODD) + 1;
                        loadingControl = new LoadingUserControl();

                        Constants.IsIODDDelete = true;
                        Constants._retryMaxCount = 30;
                        SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_DeleteIODD");

                        SerialComManager.Instance.SendIODDInformationCommand((short)fileSeqNum, CMDID.DELETE_IODD_FILE);

                        loadingControl.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        #endregion

        #region Clean IODD

        /// <summary>
        /// Resets the form and the library and stops the session timer; it returns true in every
        /// case.
        /// </summary>
        public bool Clean()
        {
            ClearItems();
            IODDLibraryCollection.Clear();
            MasterViewViewModel.Instance.StopSessionActiveTimer();
            return true;
        }

        #endregion

        #region Execute

        /// <summary>
        /// Routes a reply by comparing args.Topic with the localized action names set before each
        /// send. The loading control is closed here after the device-graphic and delete replies.
        /// The IODD and vendor-logo handlers close it themselves only on failure, so it stays up
        /// across the chain. A topic matching none of the names is ignored.
        /// </summary>
        public void Execute(ref DataEventArgs args)
        {
          
            if (args.Topic == LanguageHandlerService.GetValue("Action_ReadAllFileNames"))
            {
                AssignFileLibData(ref args);
                // A file-list read ends every successful upload or delete, so the session timer
                // restarts here.
                MasterViewViewModel.Instance.StartSessionActiveTimer();
            }
            else if (args.Topic == LanguageHandlerService.GetValue("Action_UploadIODD"))
            {
                CheckIODDUploadStatus(ref args);

            }
            else if (args.Topic == LanguageHandlerService.GetValue("Action_UploadGraphic"))
            {
                CheckUploadGraphicStatus(ref args);
                if (loadingControl != null)
                {
                    loadingControl.Close();
                }
            }
            else if (args.Topic == LanguageHandlerService.GetValue("Action_UploadVendorGraphic"))
            {
                UploadGraphics(ref args);
            }
            else if (args.Topic == LanguageHandlerService.GetValue("Action_DeleteIODD"))
            {
                CheckDeleteIODDStatus(ref args);
                if (loadingControl != null)
                {
                    loadingControl.Close();
                }
            }
        }

        /// <summary>
        /// Replaces the library with the entries the device marks FileAvailable. At 12 or more
        /// entries, browse and upload are turned off; below that, browse is turned back on.
        /// </summary>
        private void AssignFileLibData(ref DataEventArgs args)
        {
            IODDLibraryCollection.Clear();
            foreach (FileHeaderInfo file in args.LstIODDFileHeaderInfo)
            {
                if (IODDLibraryCollection.Count <= 12)
                {
                    if (file.FileAvailable)
                        IODDLibraryCollection.Add(file);
                }
            }

            if (IODDLibraryCollection.Count() >= 12)
            {
                BrowseIsEnabled = false;
                UploadIsEnabled = false;
            }
            else BrowseIsEnabled = true;
        }
        /// <summary>
        /// Delete index last sent by DeleteIODD; it is 0 when the selection was not found in the
        /// library.
        /// </summary>
        public int fileSeqNum;
        /// <summary>
        /// Handles the vendor-logo reply. Any NACK in the payload ends the upload as a failure: the
        /// timer restarts, the buttons are re-enabled, the selection is cleared and the dialog
        /// closed. Otherwise the device-icon frame is sent under the Action_UploadGraphic name,
        /// which leads to CheckUploadGraphicStatus. A null or empty payload sends nothing.
        /// </summary>
        public void UploadGraphics(ref DataEventArgs args)
        {
            try
            {
                if (args.LstAckNACKPayload != null && args.LstAckNACKPayload.Count > 0)
                {

                    if (args.LstAckNACKPayload.Where(x => x.CmdId == CMDID.NACK).Any())
                    {
                        MasterViewViewModel.Instance.StartSessionActiveTimer();
                        CustomMessageBox.Show(" ", LanguageHandlerService.GetValue("msg_UploadFailed"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information);
                        UploadIsEnabled = true;
                        DeleteIODDIsEnabled = true;
                        SelectedIODD = null;
                        if (loadingControl != null)
                        {
                            loadingControl.Close();
                        }
                        return;
                    }

                    SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_UploadGraphic");
                    SerialComManager.Instance.SendCommand(ref LstImageFileData, CMDID.ADD_GRAPHIC_FILE);
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// Puts the delete flag and retry limit back before looking at the reply, so they are reset
        /// even for an empty payload. Only the first payload entry is checked. ACK clears the
        /// selection, reports success and re-reads the file list, whose reply restarts the timer.
        /// Anything else reports failure and restarts the timer directly.
        /// </summary>
        private void CheckDeleteIODDStatus(ref DataEventArgs args)
        {
            Constants.IsIODDDelete = false;
            Constants._retryMaxCount = 3;


            if (args.LstAckNACKPayload != null && args.LstAckNACKPayload.Count > 0)
            {
                if (args.LstAckNACKPayload.First().CmdId == CMDID.ACK)
                {
                    SelectedIODD = null;
                    CustomMessageBox.Show(" ", LanguageHandlerService.GetValue("msg_DeleteIODDSuccess"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information);
                    GetIODDFileInfo();
                    return;
                }
                CustomMessageBox.Show(" ", LanguageHandlerService.GetValue("wng_Msg_Deletefail"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information);
                MasterViewViewModel.Instance.StartSessionActiveTimer();

            }
        }

        /// <summary>
        /// Handles the IODD-frame reply. Any NACK ends the upload through SetNACKInfo, closes the
        /// dialog and restarts the timer; otherwise the vendor logo is sent next. A null or empty
        /// payload takes neither path.
        /// </summary>
        private void CheckIODDUploadStatus(ref DataEventArgs args)
        {
            if (args.LstAckNACKPayload != null && args.LstAckNACKPayload.Count > 0)
            {
                if (args.LstAckNACKPayload.Where(x => x.CmdId == CMDID.NACK).Any())
                {
                    SetNACKInfo();

                    if (loadingControl != null)
                    {
                        loadingControl.Close();
                    }
                    MasterViewViewModel.Instance.StartSessionActiveTimer();
                    return;
                }
                UploadVendorGraphics();
            }

        }

        private void UpdateIODDLibrary()
        {
            if (IODDLibraryCollection.Count < 12)
            {
                IODDLibraryCollection.Add(new FileHeaderInfo { FileName = SelectedFile, FileAvailable = true, DeviceID = Convert.ToUInt32(DeviceID), VendorID = Convert.ToUInt32(VendorID) });
            }
        }


        /// <summary>
        /// Sends the static vendor-logo frame; its reply comes back under
        /// Action_UploadVendorGraphic and goes to UploadGraphics.
        /// </summary>
        public void UploadVendorGraphics()
        {
            try
            {
                SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_UploadVendorGraphic");
                SerialComManager.Instance.SendCommand(ref LstVendorImageFileData, CMDID.ADD_VENDOR_LOGO);

            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// Last step of the upload. Any reply re-enables browse. A NACK reports failure and
        /// restarts the timer. Success clears the form and re-reads the library so the new file
        /// appears, and the reply to that read restarts the timer.
        /// </summary>
        private void CheckUploadGraphicStatus(ref DataEventArgs args)
        {
            try
            {
                if (args.LstAckNACKPayload != null && args.LstAckNACKPayload.Count > 0)
                {
                    BrowseIsEnabled = true;
                    if (args.LstAckNACKPayload.Where(x => x.CmdId == CMDID.NACK).Any())
                    {
                        SetNACKInfo();
                        MasterViewViewModel.Instance.StartSessionActiveTimer();
                        return;
                    }

                    CustomMessageBox.Show(" ", LanguageHandlerService.GetValue("msg_UploadedSuccessfully"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information);
                    ClearItems();
                    GetIODDFileInfo();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// Requests the device's file list; Execute hands the reply to AssignFileLibData.
        /// </summary>
        private void GetIODDFileInfo()
        {
            SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_ReadAllFileNames");
            SerialComManager.Instance.SendModelSpecCommand(CMDID.Read_AllFileNames);
        }

        /// <summary>
        /// Shows the failure and re-enables upload so the same parsed frames can be sent again.
        /// </summary>
        private void SetNACKInfo()
        {
            CustomMessageBox.Show(" ", LanguageHandlerService.GetValue("msg_UploadFailed"), MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information);
            UploadIsEnabled = true;
            DeleteIODDIsEnabled = true;
            SelectedIODD = null;
        }


        /// <summary>
        /// Fills the page from an IODD and builds the three frames. The document is loaded, every
        /// text node is trimmed, and the result is saved without formatting as IODDfile.xml under
        /// Constants.IODDFilepath. The IODD frame carries the bytes of that copy, while identity
        /// values are read from the original file. FileSize shows the original length, so it can
        /// differ from the size in the frame. Any missing or malformed value that throws ends in
        /// the catch, which clears the form.
        /// </summary>
        private void XMLParserDisplayManageIODD(string filename)
        {
            FileStream fileStream = null;
            try
            {
                byte[] fileContents = null;
                string profileRev = string.Empty;
              string devname = string.Empty;
                byte pdinlength = 0;
                byte pdoutlength = 0;
                int MinCycleTime = 0;
                string productId = string.Empty;
                XMLParser xmlParser = new XMLParser();
                string vendorImagePath = string.Empty;
                var loadedData = XDocument.Load(filename);
                var textNodes = loadedData.Elements().DescendantNodes().OfType<XText>();
                foreach (var textNode in textNodes)
                {

                    // Trimming removes leading and trailing whitespace inside elements, so "
                    // Sensor " becomes "Sensor"; this changes the bytes that are uploaded.
                    textNode.Value = textNode.Value.Trim();
                }

                loadedData.Save(System.IO.Path.Combine(Constants.IODDFilepath, "IODDfile.xml"), SaveOptions.DisableFormatting);

                // Opened after the save, so it reads the trimmed copy, not the chosen file.
                fileStream = new FileStream(Constants.IODDFilepath + @"/IODDfile.xml", FileMode.Open);
                XmlDocument iolink = new XmlDocument();
                iolink.XmlResolver = null;
                // The original file, not the copy, supplies every value read below.
                iolink.Load(filename);

                XmlNodeList deviceIdentities = iolink.GetElementsByTagName("DeviceIdentity");
                XmlNodeList deviceVariants = iolink.GetElementsByTagName("DeviceVariant");
                XmlNodeList processDataList = iolink.GetElementsByTagName("ProcessData");
                XmlNodeList physicalLayer = iolink.GetElementsByTagName("PhysicalLayer");
                XmlNodeList profileRevision = iolink.GetElementsByTagName("ProfileRevision");
                // The previous file's values and frame are cleared before the new ones are read.
                ClearItems();
                foreach (XmlElement deviceIdentity in deviceIdentities)
                {

                   // GetAttribute gives an empty string for a missing attribute, which the
                   // empty-identity check at the end relies on.
                   VendorID = deviceIdentity.GetAttribute("vendorId");
                    VendorName = deviceIdentity.GetAttribute("vendorName");
                    DeviceID = deviceIdentity.GetAttribute("deviceId");
                    // SelectedFile becomes the bare file name here, replacing the full path set by
                    // AddIODD.
                    SelectedFile = FileName = System.IO.Path.GetFileName(filename);
                    long length = new System.IO.FileInfo(filename).Length;
                    FileSize = length.ToString();
                    fileContents = ReadWholeArray(fileStream);
                    // A file without a VendorLogo element has no logo, not the previous file's.
                    VendorImageFileName = string.Empty;
                    for (int j = 0; j < deviceIdentity.ChildNodes.Count; j++)
                    {
                        if (deviceIdentity.ChildNodes[j].Name == "VendorLogo")
                        {
                            // The first attribute of VendorLogo is taken as the image's file name.
                            VendorImageFileName = deviceIdentity.ChildNodes[j].Attributes[0].Value;
                        }
                    }
                    // The logo is looked up beside the IODD. With no VendorLogo the name is empty
                    // and the path is the folder itself; File.Exists reports false for a folder,
                    // so an empty logo frame is built.
                    vendorImagePath = Path.Combine(Path.GetDirectoryName(filename), VendorImageFileName);
                }



                // Both branches at the end of the loop body break, so only the first DeviceVariant
                // supplies the name, the product ID and the images.
                foreach (XmlElement deviceVariant in deviceVariants)
                {

                    for (int i = 0; i < deviceVariant.ChildNodes.Count; i++)
                    {
                        if (deviceVariant.ChildNodes[i].Name == "ProductName" || deviceVariant.ChildNodes[i].Name == "Name")
                        {
                            // The child's first attribute is resolved against the whole document
                            // by xmlParser.IODDName; a later ProductName or Name child overwrites
                            // an earlier one.
                            devname = xmlParser.IODDName(deviceVariant.ChildNodes[i].Attributes[0].Value, iolink);
                        }
                    }
                    productId = deviceVariant.GetAttribute("productId");
                    // A missing deviceIcon gives an empty name, so the combined path is the folder
                    // and the empty graphic frame is built.
                    string deviceImgdata = deviceVariant.GetAttribute("deviceIcon");

                    string deviceImg = Path.Combine(Path.GetDirectoryName(filename), deviceImgdata);
                    if (File.Exists(deviceImg))
                    {
                        byte[] imgBytearr;
                        // The image is disposed once its bytes are taken, so its file is not
                        // left locked.
                        using (Image image = Image.FromFile(deviceImg))
                        {
                            // imgToByteArray re-encodes the image, so the frame carries those
                            // bytes rather than the file's own.
                            imgBytearr = imgToByteArray(image);
                        }

                        LstImageFileData = GenerateGraphicFileHeader(deviceImgdata, (int)new System.IO.FileInfo(deviceImg).Length, imgBytearr, PortConfigViewModel.IOLinkInstance);

                    }
                    else
                    {
                        byte[] imgBytearr = new byte[0];
                        // An empty frame still has its 268-byte header with a zero name and zero
                        // size, so there is still a frame to send.
                        LstImageFileData = GenerateGraphicFileHeader("", 0, imgBytearr, PortConfigViewModel.IOLinkInstance);
                    }
                    if (File.Exists(vendorImagePath))
                    {

                        byte[] imgBytearr;
                        using (Image image = Image.FromFile(vendorImagePath))
                        {
                            imgBytearr = imgToByteArray(image);
                        }
                        LstVendorImageFileData = GenerateVendorImageFileHeader(VendorImageFileName, (int)new System.IO.FileInfo(vendorImagePath).Length, imgBytearr, PortConfigViewModel.IOLinkInstance);
                        break;
                    }
                    else
                    {
                        byte[] imgBytearr = new byte[0];
                        LstVendorImageFileData = GenerateVendorImageFileHeader("", 0, imgBytearr, PortConfigViewModel.IOLinkInstance);
                        break;
                    }
                }
                // Across all ProcessData elements, the last ProcessDataIn and ProcessDataOut win;
                // an element without bitLength throws and ends in the catch.
                foreach (XmlElement elem in processDataList)
                {

                    for (int i = 0; i < elem.ChildNodes.Count; i++)
                    {
                        if (elem.ChildNodes[i].Name == "ProcessDataIn")
                        {
                            // Bit lengths become the whole bytes that hold them: 20 bits gives 3, 7
                            // gives 1. Convert.ToByte throws above 2040 bits.
                            pdinlength = Convert.ToByte((Convert.ToInt32(elem.ChildNodes[i].Attributes["bitLength"].Value) + 7) / 8);
                        }
                        if (elem.ChildNodes[i].Name == "ProcessDataOut")
                        {
                            pdoutlength = Convert.ToByte((Convert.ToInt32(elem.ChildNodes[i].Attributes["bitLength"].Value) + 7) / 8);
                        }
                    }
                }

                foreach (XmlElement layer in physicalLayer)
                {
                    // A missing minCycleTime gives an empty string, which Convert.ToInt32 rejects
                    // by throwing, so the attribute is required; the last PhysicalLayer wins.
                    MinCycleTime = Convert.ToInt32(layer.GetAttribute("minCycleTime"));
                }
                foreach (XmlElement revision in profileRevision)
                {
                    // The revision text goes into a 4-byte field of the IODD frame.
                    profileRev = revision.InnerText;
                }
                // fileContents is null when there is no DeviceIdentity, so its Length throws here
                // and the file is rejected through the catch.
                LstFileData = GenerateIODDFileHeader(FileName, fileContents.Length, fileContents, PortConfigViewModel.IOLinkInstance, VendorName, DeviceID, VendorID, pdinlength, pdoutlength, profileRev, MinCycleTime, productId, devname);

                fileStream.Close();

                // A DeviceIdentity with none of the three attributes is rejected after the frame
                // is built, and ClearItems then empties that frame.
                if (VendorID == string.Empty && VendorName == string.Empty && DeviceID == string.Empty)
                {
                    CustomMessageBox.Show(LanguageHandlerService.GetValue("err_Msg_FileValidation"));
                    ClearItems();
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
                // A file that cannot be parsed leaves nothing to upload.
                ClearItems();
            }
            finally
            {
                // The copy is released even when parsing fails, so the next browse can save it.
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }


        /// <summary>
        /// Builds the vendor-logo frame: 4 CRC bytes, a 256-byte zero-padded ASCII name, the Base64
        /// text length, the ioLinkInstance value, then the Base64 text. A 300-byte image becomes
        /// 400 characters, so the frame is 268 + 400 = 668 bytes. A name over 256 bytes throws; the
        /// error is logged and the partly built list returned. Non-ASCII characters in the name
        /// become '?'.
        /// </summary>
        public List<byte> GenerateVendorImageFileHeader(string name, int size, byte[] fileContents, int ioLinkInstance)
        {
            var result = new List<byte>();
            try
            {
                string base64String = Convert.ToBase64String(fileContents);
               
                byte[] base64Bytes = System.Text.Encoding.ASCII.GetBytes(base64String);
              
                byte[] crc = new byte[4];
                result.AddRange(crc);

                byte[] filename = new byte[256];
                System.Text.Encoding.ASCII.GetBytes(name).CopyTo(filename, 0);
                result.AddRange(filename);

                // The size field is the Base64 length, not the image's byte count, and
                // BitConverter writes it in the machine's byte order.
                byte[] filesize = BitConverter.GetBytes(base64String.Length);
                result.AddRange(filesize);

                byte[] loopnumber = BitConverter.GetBytes(ioLinkInstance);
                result.AddRange(loopnumber);

                result.AddRange(base64Bytes);

                // The CRC from HALCRC.Calculate covers everything after the first four bytes, so
                // it must be computed after the last field is added and then written over the
                // placeholder.
                crc = BitConverter.GetBytes(HALCRC.Calculate(result.Skip(4).ToArray()));
                result[0] = crc[0];
                result[1] = crc[1];
                result[2] = crc[2];
                result[3] = crc[3];
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }

            return result;
        }

        /// <summary>
        /// Builds the device-icon frame with the same field order and CRC rule as the vendor-logo
        /// frame. An empty image gives empty Base64 text and a 268-byte frame with size 0.
        /// </summary>
        public List<byte> GenerateGraphicFileHeader(string name, int size, byte[] fileContents, int ioLinkInstance)
        {
            var result = new List<byte>();
            try
            {
                string base64String = Convert.ToBase64String(fileContents);

                byte[] base64Bytes = System.Text.Encoding.ASCII.GetBytes(base64String);

                byte[] crc = new byte[4];
                result.AddRange(crc);

                byte[] filename = new byte[256];
                System.Text.Encoding.ASCII.GetBytes(name).CopyTo(filename, 0);
                result.AddRange(filename);

                byte[] filesize = BitConverter.GetBytes(base64String.Length);
                result.AddRange(filesize);

                byte[] loopnumber = BitConverter.GetBytes(ioLinkInstance);
                result.AddRange(loopnumber);

                result.AddRange(base64Bytes);

                crc = BitConverter.GetBytes(HALCRC.Calculate(result.Skip(4).ToArray()));
                result[0] = crc[0];
                result[1] = crc[1];
                result[2] = crc[2];
                result[3] = crc[3];
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }

            return result;
        }

        /// <summary>
        /// Saves the image back to memory in its own RawFormat; the result is a re-encoding, not
        /// necessarily the file's original bytes.
        /// </summary>
        public byte[] imgToByteArray(Image img)
        {
            using (MemoryStream mStream = new MemoryStream())
            {
                img.Save(mStream, img.RawFormat);
                return mStream.ToArray();
            }
        }

        /// <summary>
        /// Builds the IODD frame: a 478-byte header, then the raw file bytes. After the 4 CRC bytes
        /// come the 256-byte name, ioLinkInstance, the size, a 64-byte vendor name, the device ID,
        /// the vendor ID, one byte each for input and output lengths, a 4-byte profile revision,
        /// the cycle time, and 64-byte product ID and product name. Numbers are 4 bytes in machine
        /// byte order. Unlike the image frames, the instance comes before the size and the contents
        /// are not Base64. A 10,000-byte file gives 10,478 bytes.
        /// </summary>
        public List<byte> GenerateIODDFileHeader(string name, int size, byte[] fileContents, int ioLinkInstance,string IODDvendorName, string IODDdeviceID, string IODDvendorID, byte IODDPDInLength, byte IODDPDOutLength,
           string IODDProfileRev, int IODDCycletime, string IODDProductId, string IODDProductName)
        {
            var result = new List<byte>();
            try
            {
                byte[] crc = new byte[4];
                result.AddRange(crc);

                byte[] filename = new byte[256];
                System.Text.Encoding.ASCII.GetBytes(name).CopyTo(filename, 0);
                result.AddRange(filename);

                byte[] loopnumber = BitConverter.GetBytes(ioLinkInstance);
                result.AddRange(loopnumber);

                // size is passed as fileContents.Length, the trimmed copy's length, so it matches
                // the bytes appended below.
                byte[] filesize = BitConverter.GetBytes(size);
                result.AddRange(filesize);

                byte[] ioddvendorname = new byte[64];
                // Text fields are zero-padded ASCII; text longer than its field, such as a 65-byte
                // vendor name, throws and is logged, and the partial list is returned.
                System.Text.Encoding.ASCII.GetBytes(IODDvendorName).CopyTo(ioddvendorname, 0);
                result.AddRange(ioddvendorname);

                // The ID text must parse as a decimal Int32; hexadecimal or empty text throws
                // here.
                int  deviceId = Convert.ToInt32(IODDdeviceID);
                byte[] iodddevid = BitConverter.GetBytes(deviceId);
                result.AddRange(iodddevid);

                int  vendorId = Convert.ToInt32(IODDvendorID);
                byte[] ioddvendid = BitConverter.GetBytes(vendorId);
                result.AddRange(ioddvendid);

                result.Add(IODDPDInLength);

                result.Add(IODDPDOutLength);

                byte[] ioddprofrev = new byte[4];
                // The profile revision is not truncated; text over 4 ASCII bytes, for
                // example "1.1" fits but "1.1.2" throws.
                System.Text.Encoding.ASCII.GetBytes(IODDProfileRev).CopyTo(ioddprofrev, 0);
                result.AddRange(ioddprofrev);

                byte[] ioddcycletime = BitConverter.GetBytes(IODDCycletime);
                result.AddRange(ioddcycletime);

                byte[] ioddprodid = new byte[64];
                System.Text.Encoding.ASCII.GetBytes(IODDProductId).CopyTo(ioddprodid, 0);
                result.AddRange(ioddprodid);

                byte[] ioddprodname = new byte[64];
                System.Text.Encoding.ASCII.GetBytes(IODDProductName).CopyTo(ioddprodname, 0);
                result.AddRange(ioddprodname);

                result.AddRange(fileContents);
               
                // The CRC covers the header after the first four bytes plus the contents, and
                // fills those first four bytes in machine byte order.
                crc = BitConverter.GetBytes(HALCRC.Calculate(result.Skip(4).ToArray()));
                result[0] = crc[0];
                result[1] = crc[1];
                result[2] = crc[2];
                result[3] = crc[3];
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }

            return result;
        }
        #endregion

        #endregion
    }
}
