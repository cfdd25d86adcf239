/*
 * Holds one device log page's entries and shows them a page at a time. Execute takes a log
 * payload, rebuilds the full list with row numbers, sets the page-size choices and shows the first
 * page. Next and previous commands then cut slices of that list into LogListDisplay. Which log
 * this page shows is decided by comparing LogHeader with localized menu strings, both for the page
 * sizes and for the read code Refresh sends. Refresh stops the session timer and Execute starts it
 * again, while Clean stops it and resets the page size to 10. Export writes the whole list, not
 * just the visible page, to a CSV file.
 */
using Fieldbus.Common.Common;
using Fieldbus.CommunicationManager;
using Fieldbus.Configuration.LanguageResource;
using Fieldbus.Configuration.View.CommonControls;
using Fieldbus.DAL;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
namespace Fieldbus.Configuration.ViewModel
{
    public class LogsViewModel : ViewModelBase, IViewModel
    {
        /// <summary>
        /// Row count of the last loaded payload. Only Execute sets it, so CalculateTotalPages uses
        /// this count even when the SelectedItem setter calls it.
        /// </summary>
        private int _itemCount;
        private string _logHeader;
        private int _totalPage;
        private ICommand _exportToCSVCommand;
        private ICommand _refreshCommand;
        private ICommand _previousCommand;
        private ICommand _nextCommand;
        /// <summary>
        /// Zero-based page index; CurrentPage exposes it plus one.
        /// </summary>
        private int _currentPageIndex;
        /// <summary>
        /// Refresh copies this into Constants.LogMode before each read request.
        /// </summary>
        public Fieldbus.DAL.Constants.Enums.LogsType _logType;
        private int _selectedItem;
        private bool _logScreenLabelVisibility;
        /// <summary>
        /// Every row from the last payload; LogListDisplay holds only the rows of the current page.
        /// </summary>
        private List<LogsDataModel> _lstLogsData = new List<LogsDataModel>();
        private List<LogsDataModel> _lstLogsDataDisplay = new List<LogsDataModel>();
        /// <summary>
        /// Page-size choices, refilled by Execute: 500 alone on the debug page, otherwise 10, 20,
        /// 30 and 40.
        /// </summary>
        private ObservableCollection<int> _item = new ObservableCollection<int>();
        private bool _isPageActive = true;
        #region Constructor

        public LogsViewModel()
        {
            this._currentPageIndex = 0;
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// The getter adds one but the setter stores the value unchanged, so assigning 0 makes the
        /// page read as 1. Execute and DisplayPage rely on this to go back to the first page.
        /// </summary>
        public int CurrentPage
        {
            get
            {
                return this._currentPageIndex + 1;
            }

            set
            {
                this._currentPageIndex = value;
                this.NotifyPropertyChanged("CurrentPage");
            }
        }

        public int TotalPage
        {
            get
            {
                return this._totalPage;
            }

            set
            {
                this._totalPage = value;
                this.NotifyPropertyChanged("TotalPage");
            }
        }
        /// <summary>
        /// A new page size shows the first page at that size and recounts the pages. For example,
        /// 25 rows at size 20 shows rows 1 to 20 with TotalPage 2.
        /// </summary>
        public int SelectedItem
        {
            get { return this._selectedItem; }
            set
            {
                this._selectedItem = value;
                DisplayPage();
                CalculateTotalPages();
                this.NotifyPropertyChanged("SelectedItem");
                this.NotifyPropertyChanged("peopleList");
            }
        }
        public string LogHeader
        {
            get
            {
                return this._logHeader;
            }
            set
            {
                this._logHeader = value;
                this.NotifyPropertyChanged("LogHeader");
            }
        }
        public bool LogScreenLabelVisibility
        {
            get
            {
                return this._logScreenLabelVisibility;
            }
            set
            {
                this._logScreenLabelVisibility = value;
                this.NotifyPropertyChanged("LogScreenLabelVisibility");
            }
        }
        public List<LogsDataModel> LogList
        {
            get
            {
                return this._lstLogsData;
            }
            set
            {
                this._lstLogsData = value;
                this.NotifyPropertyChanged("LogList");
            }
        }

        public List<LogsDataModel> LogListDisplay
        {
            get
            {
                return this._lstLogsDataDisplay;
            }
            set
            {
                this._lstLogsDataDisplay = value;
                this.NotifyPropertyChanged("LogListDisplay");
            }
        }
        public ObservableCollection<int> Item { get { return this._item; } set { this._item = value; this.NotifyPropertyChanged("Item"); } }

        public ICommand ExportToCSVCommand
        {
            get
            {
                // Each command is created on first access and the same instance is returned
                // afterwards.
                return this._exportToCSVCommand ?? (this._exportToCSVCommand = new RelayCommand(this.ExportToCSVError));
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                return this._refreshCommand ?? (this._refreshCommand = new RelayCommand(this.Refresh));
            }
        }
        public ICommand PreviousCommand
        {
            get
            {
                return this._previousCommand ?? (this._previousCommand = new RelayCommand(this.ShowPreviousPage));
            }
        }

        public ICommand NextCommand
        {
            get
            {
                return this._nextCommand ?? (this._nextCommand = new RelayCommand(this.ShowNextPage));
            }
        }
        #endregion Properties


        public bool IsPageActive
        {
            get
            {
                return this._isPageActive;
            }

            set
            {
                this._isPageActive = value;
                this.NotifyPropertyChanged("IsPageActive");
            }
        }

        #region Methods
        public void ExportToCSVError()
        {
            // ToDataTable runs before the try, so its exceptions are not caught here, and it reads
            // the full LogList rather than the current page.
            var dataTable = ExportToCSV.ToDataTable(this.LogList);
            try
            {
                if (!Directory.Exists(Constants.ReportsPath))
                {
                    Directory.CreateDirectory(Constants.ReportsPath);
                }

                // The file name is the header followed by local time in year-day-month order. Two
                // exports of the same log in the same second therefore get the same path.
                var csvPath = Path.Combine(Constants.ReportsPath, this.LogHeader + DateTime.Now.ToString("yyyy-dd-M--HH-mm-ss") + ".csv");
                // Creates an empty file and closes the handle at once, so ToCSV can open the path
                // itself.
                File.Create(csvPath).Close();
                ExportToCSV.ToCSV(dataTable, csvPath);
                CustomMessageBox.Show("", LanguageHandlerService.GetValue("wng_Msg_Path") + " " + csvPath, MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information, CustomMessageBox.MessageBoxAlignment.Center);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }
        public void Execute(ref DataEventArgs args)
        {
            try
            {
                // The debug page is recognised only by its header text matching the localized
                // debug menu label.
                if (this._logHeader == LanguageHandlerService.GetValue("mnuItem_Debug"))
                {
                    this._item.Clear();
                    this._item.Add(500);
                    // Writing the field instead of SelectedItem skips DisplayPage and
                    // CalculateTotalPages on the old list. The change notification is raised by
                    // hand after this branch.
                    this._selectedItem = 500;
                    this.LogScreenLabelVisibility = false;
                }
                else
                {
                    this._item.Clear();
                    this._item.Add(10);
                    this._item.Add(20);
                    this._item.Add(30);
                    this._item.Add(40);
                    // A value of 0 (never set) or 500 (left from the debug page) is not among the
                    // 10 to 40 choices, so it is replaced with 10.
                    if (this._selectedItem == 0 || this._selectedItem == 500)
                        this._selectedItem = 10;
                    this.LogScreenLabelVisibility = true;
                }

                this.NotifyPropertyChanged("SelectedItem");

                List<LogsDataResponseFrame> logList = args.LstLogsPayload;
                // Rows are numbered from 1 in payload order.
                int i = 1;
                // Both lists are cleared in place and refilled, so anything holding these list
                // objects sees the new contents.
                this.LogList.Clear();
                this.LogListDisplay.Clear();
                foreach (var log in logList)
                {
                    this.LogList.Add(new LogsDataModel()
                    {
                        Index = i++,
                        Module = log.ModuleType,
                        ModulePosition = log.PortNum,
                        Description = log.Description,
                        Date = log.Date,
                        Time = log.Time,
                        Remarks = log.Remarks
                    });
                }

                this._itemCount = this.LogList.Count;
                // Page count must be worked out after _itemCount is updated. For example, 45 rows
                // at size 20 gives 3 pages.
                CalculateTotalPages();
                this.CurrentPage = 0;
                // To display the list as per dropdown selection
                if (this._logHeader != LanguageHandlerService.GetValue("mnuItem_Debug"))
                    this.LogListDisplay = this.LogList.Take(this._selectedItem).ToList();
                else
                    this.LogListDisplay = this.LogList.Take(500).ToList();

                // Start session active timer
                MasterViewViewModel.Instance.StartSessionActiveTimer();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// index is the zero-based page just moved to. For example, at size 10 and index 2,
        /// CurrentPage is 3, so 20 rows are skipped and rows 21 to 30 are shown. For index 0,
        /// CurrentPage is 1, so the first branch takes exactly one page.
        /// </summary>
        private void Paging(int index)
        {
            if (index == 0)
            {
                this.LogListDisplay = this.LogList.Take(this.SelectedItem * this.CurrentPage).ToList();
            }
            else
            {
                this.LogListDisplay = this.LogList.Skip((this.SelectedItem) * (this.CurrentPage - 1)).Take(this.SelectedItem).ToList();
            }
        }

        /// <summary>
        /// It is the method which shows the next page in the UI.
        /// </summary>
        public void ShowNextPage()
        {
            try
            {
                // The page only moves below the last page. With 25 rows at size 10 there are 3
                // pages, so Next does nothing on page 3.
                if (this.CurrentPage < this.TotalPage)
                {
                    this._currentPageIndex += 1;
                    Paging(this._currentPageIndex);
                }

                // Raised even when the page did not move.
                this.NotifyPropertyChanged("CurrentPage");
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// It is the method which shows the Previous page in the UI.
        /// </summary>
        public void ShowPreviousPage()
        {
            try
            {
                // The page only moves when it is above page 1, so the index never goes below zero.
                if (this.CurrentPage > 1)
                {
                    this._currentPageIndex -= 1;
                    Paging(this._currentPageIndex);
                }

                this.NotifyPropertyChanged("CurrentPage");
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }
        /// <summary>
        /// It is the method which sets the first page in the UI.
        /// </summary>
        public void DisplayPage()
        {
            try
            {
                // Shows the first SelectedItem rows and resets the index to zero, so the page
                // reads as 1.
                this.LogListDisplay = this.LogList.Take(this.SelectedItem).ToList();
                this.CurrentPage = 0;
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }
        /// <summary>
        /// This Method calculate the total pages depending on the page size
        /// </summary>
        private void CalculateTotalPages()
        {
            try
            {
                // Integer division plus one for a partial last page: 25 rows at size 10 gives 2 +
                // 1 = 3, and 20 rows gives 2. Zero rows still counts as one page. A page size of 0
                // throws DivideByZeroException, which is logged, and TotalPage stays as it was.
                this.TotalPage = this._itemCount / this.SelectedItem;

                if ((this._itemCount % this.SelectedItem) > 0 || this._itemCount == 0)
                {
                    this.TotalPage += 1;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        private void Refresh()
        {
            try
            {
                MasterViewViewModel.Instance.ShowProgress();
                SerialComManager.Instance.ActionName = LanguageHandlerService.GetValue("Action_Logs");
                // The reply is parsed as this page's log type (LogsType values are the LogMode
                // values), whatever log was read in between.
                Constants.LogMode = (int)_logType;
                // Stop session active timer before sending commands
                MasterViewViewModel.Instance.StopSessionActiveTimer();
                // The read code is chosen by header text: errors 0x08, events 0x02, warnings 0x04.
                if (this._logHeader == LanguageHandlerService.GetValue("mnuItem_Errors"))
                {
                    MasterViewViewModel.Instance._masterManager.ReadLogsData(0x08);
                }
                else if (this._logHeader == LanguageHandlerService.GetValue("mnuItem_Events"))
                {
                    MasterViewViewModel.Instance._masterManager.ReadLogsData(0x02);
                }
                else if (this._logHeader == LanguageHandlerService.GetValue("mnuItem_Warnings"))
                {
                    MasterViewViewModel.Instance._masterManager.ReadLogsData(0x04);
                }
                else
                {
                    // Any header not matched above, including the debug page, sends 0x01.
                    MasterViewViewModel.Instance._masterManager.ReadLogsData(0x01);
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex);
            }
        }

        public bool Clean()
        {
            // Stop session active timer on page navigation
            MasterViewViewModel.Instance.StopSessionActiveTimer();

            // Goes through the setter, so the display is cut back to the first 10 rows and the
            // page count is recalculated before the page is left.
            this.SelectedItem = 10;
            return true;
        }
        #endregion Methods
    }
}
