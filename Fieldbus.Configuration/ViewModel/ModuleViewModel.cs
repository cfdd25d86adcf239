using System;
using System.Windows.Input;
using Fieldbus.Common.Common;
using Fieldbus.Configuration.LanguageResource;
using Fieldbus.DAL.Constants;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;

namespace Fieldbus.Configuration.ViewModel
{
    /// <summary>
    /// One IO module of the port configuration page: the channel type of pin 2 (A) and pin 4 (B)
    /// of its four ports, their channel numbers, names and blink marks. The types come from the
    /// channel rows (type, port, pin) of the module's IOCONFIG object, and a type picked on the
    /// module picture is written back there.
    /// </summary>
    public class ModuleViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Pin names in array order: A1..A4 (pin 2 of ports 1 to 4) are slots 0 to 3, B1..B4 (pin
        /// 4) are slots 4 to 7.
        /// </summary>
        private static readonly string[] PinNames = { "A1", "A2", "A3", "A4", "B1", "B2", "B3", "B4" };

        private const short NoChannel = (short)Enums.CHANNELTYPE.NONE;

        /// <summary>
        /// Every pin shows "none" until module data arrives.
        /// </summary>
        private readonly short[] _portStatus = { NoChannel, NoChannel, NoChannel, NoChannel, NoChannel, NoChannel, NoChannel, NoChannel };
        private readonly int[] _chanNum = new int[8];
        private readonly int[] _phyChanNum = new int[8];
        private readonly bool[] _isBlink = new bool[8];
        private readonly string[] _pinName = new string[8];

        private IOConfigDTO _moduleData = new IOConfigDTO();
        private Enums.MODULETYPE _modType;
        private short _moduleStatus;
        private bool _isConfigEnabled;
        private ICommand _pinTypeCommand;

        #endregion Fields

        #region Events

        /// <summary>
        /// Raised when the user picks a pin type on the module picture.
        /// </summary>
        public event EventHandler<GridDataEventArgs> UpdateGridEvent;

        #endregion Events

        #region Properties

        /// <summary>
        /// The module's IOCONFIG object. Setting it takes ModType and the pin types from it.
        /// </summary>
        public IOConfigDTO ModuleData
        {
            get { return _moduleData; }
            set
            {
                _moduleData = value;
                ModType = (Enums.MODULETYPE)value.ModuleType;
                for (int slot = 0; slot < PinNames.Length; slot++)
                {
                    SetPortStatus(slot, PinType(slot));
                }
                NotifyPropertyChanged("ModuleData");
            }
        }

        public Enums.MODULETYPE ModType
        {
            get { return _modType; }
            set { _modType = value; NotifyPropertyChanged("ModType"); }
        }

        public short ModuleStatus
        {
            get { return _moduleStatus; }
            set { _moduleStatus = value; NotifyPropertyChanged("ModuleStatus"); }
        }

        /// <summary>
        /// Pin types may be changed only while configuration access is held.
        /// </summary>
        public bool IsConfigEnabled
        {
            get { return _isConfigEnabled; }
            set { _isConfigEnabled = value; NotifyPropertyChanged("IsConfigEnabled"); }
        }

        /// <summary>
        /// Command of the module picture's pin menus. Its parameter is the pin name and the chosen
        /// CHANNELTYPE value separated by a comma, e.g. "B3,2" for IO-Link on pin 4 of port 3.
        /// </summary>
        public ICommand PinTypeCommand
        {
            get { return _pinTypeCommand ?? (_pinTypeCommand = new RelayCommand(ChangePinType)); }
        }

        // Channel type of each pin as a CHANNELTYPE value: 0 input, 1 output, 2 IO-Link, 3 none.
        public short UIPortStatusA1 { get { return _portStatus[0]; } }
        public short UIPortStatusA2 { get { return _portStatus[1]; } }
        public short UIPortStatusA3 { get { return _portStatus[2]; } }
        public short UIPortStatusA4 { get { return _portStatus[3]; } }
        public short UIPortStatusB1 { get { return _portStatus[4]; } }
        public short UIPortStatusB2 { get { return _portStatus[5]; } }
        public short UIPortStatusB3 { get { return _portStatus[6]; } }
        public short UIPortStatusB4 { get { return _portStatus[7]; } }

        // DI/DO instance of each pin, or the IO-Link instance of its port when the pin is IO-Link.
        public int A1ChanNum { get { return _chanNum[0]; } }
        public int A2ChanNum { get { return _chanNum[1]; } }
        public int A3ChanNum { get { return _chanNum[2]; } }
        public int A4ChanNum { get { return _chanNum[3]; } }
        public int B1ChanNum { get { return _chanNum[4]; } }
        public int B2ChanNum { get { return _chanNum[5]; } }
        public int B3ChanNum { get { return _chanNum[6]; } }
        public int B4ChanNum { get { return _chanNum[7]; } }

        // Physical channel number of each pin, counted from 1 across the three modules.
        public int A1_Phy_ChanNum { get { return _phyChanNum[0]; } }
        public int A2_Phy_ChanNum { get { return _phyChanNum[1]; } }
        public int A3_Phy_ChanNum { get { return _phyChanNum[2]; } }
        public int A4_Phy_ChanNum { get { return _phyChanNum[3]; } }
        public int B1_Phy_ChanNum { get { return _phyChanNum[4]; } }
        public int B2_Phy_ChanNum { get { return _phyChanNum[5]; } }
        public int B3_Phy_ChanNum { get { return _phyChanNum[6]; } }
        public int B4_Phy_ChanNum { get { return _phyChanNum[7]; } }

        // Highlight of the pin changed last.
        public bool IsBlinkA1 { get { return _isBlink[0]; } set { SetBlink(0, value); } }
        public bool IsBlinkA2 { get { return _isBlink[1]; } set { SetBlink(1, value); } }
        public bool IsBlinkA3 { get { return _isBlink[2]; } set { SetBlink(2, value); } }
        public bool IsBlinkA4 { get { return _isBlink[3]; } set { SetBlink(3, value); } }
        public bool IsBlinkB1 { get { return _isBlink[4]; } set { SetBlink(4, value); } }
        public bool IsBlinkB2 { get { return _isBlink[5]; } set { SetBlink(5, value); } }
        public bool IsBlinkB3 { get { return _isBlink[6]; } set { SetBlink(6, value); } }
        public bool IsBlinkB4 { get { return _isBlink[7]; } set { SetBlink(7, value); } }

        // Channel description shown at each pin.
        public string Port1Pin2Name { get { return _pinName[0]; } set { SetPinName(0, value); } }
        public string Port2Pin2Name { get { return _pinName[1]; } set { SetPinName(1, value); } }
        public string Port3Pin2Name { get { return _pinName[2]; } set { SetPinName(2, value); } }
        public string Port4Pin2Name { get { return _pinName[3]; } set { SetPinName(3, value); } }
        public string Port1Pin4Name { get { return _pinName[4]; } set { SetPinName(4, value); } }
        public string Port2Pin4Name { get { return _pinName[5]; } set { SetPinName(5, value); } }
        public string Port3Pin4Name { get { return _pinName[6]; } set { SetPinName(6, value); } }
        public string Port4Pin4Name { get { return _pinName[7]; } set { SetPinName(7, value); } }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Sets the type of pin 2 or pin 4 of port portNum (1 to 4) and writes it to the module's
        /// channel row for that port and pin. portData is the pin's name, e.g. "A3".
        /// </summary>
        public void SetPinData(int portNum, int pin, short value, string portData)
        {
            int slot = (pin == 2 ? 0 : 4) + portNum - 1;
            int channel = FindChannel(slot);
            if (channel > 0)
            {
                typeof(IOConfigDTO).GetProperty("Chan" + channel + "_Type").SetValue(_moduleData, value, null);
            }
            SetPortStatus(slot, value);
        }

        public void UnBlinkAllPaths()
        {
            for (int slot = 0; slot < PinNames.Length; slot++)
            {
                SetBlink(slot, false);
            }
        }

        /// <summary>
        /// Fills the pin types and numbers from ModuleData. portNum counts the pins (two per port)
        /// and modulePortNo the ports; both go on from module to module, also past a module that
        /// is not installed, whose pins show "none".
        /// </summary>
        public void AssignModuleLevelData(ref int modulePortNo, ref int portNum)
        {
            AssignPins(ref modulePortNo, ref portNum, false);
        }

        /// <summary>
        /// The same numbering as AssignModuleLevelData, with every pin shown as "none".
        /// </summary>
        public void AssignModuleErrorLevelData(ref int modulePortNo, ref int portNum)
        {
            AssignPins(ref modulePortNo, ref portNum, true);
        }

        #endregion Public Methods

        #region Private Methods

        private void AssignPins(ref int modulePortNo, ref int portNum, bool inError)
        {
            for (int port = 1; port <= 4; port++, modulePortNo++)
            {
                foreach (int slot in new[] { port - 1, port + 3 })
                {
                    short type = inError ? NoChannel : PinType(slot);
                    SetPortStatus(slot, type);
                    SetNumber(_phyChanNum, slot, portNum, PinNames[slot] + "_Phy_ChanNum");
                    SetNumber(_chanNum, slot, type == (short)Enums.CHANNELTYPE.IOLINK ? modulePortNo : portNum, PinNames[slot] + "ChanNum");
                    portNum++;
                }
            }
        }

        /// <summary>
        /// Type of the channel row whose port and pin match the slot, or "none" when the module is
        /// not installed or has no such row.
        /// </summary>
        private short PinType(int slot)
        {
            int channel = _moduleData.Installed != 0 ? FindChannel(slot) : 0;
            return channel > 0 ? ChannelValue(channel, "Type") : NoChannel;
        }

        private int FindChannel(int slot)
        {
            for (int channel = 1; channel <= 16; channel++)
            {
                if (ChannelValue(channel, "Port") == slot % 4 + 1 && ChannelValue(channel, "Pin") == (slot < 4 ? 2 : 4))
                {
                    return channel;
                }
            }
            return 0;
        }

        private short ChannelValue(int channel, string field)
        {
            return (short)typeof(IOConfigDTO).GetProperty("Chan" + channel + "_" + field).GetValue(_moduleData, null);
        }

        private void SetPortStatus(int slot, short value)
        {
            _portStatus[slot] = value;
            NotifyPropertyChanged("UIPortStatus" + PinNames[slot]);
        }

        private void SetNumber(int[] numbers, int slot, int value, string propertyName)
        {
            numbers[slot] = value;
            NotifyPropertyChanged(propertyName);
        }

        private void SetBlink(int slot, bool value)
        {
            _isBlink[slot] = value;
            NotifyPropertyChanged("IsBlink" + PinNames[slot]);
        }

        private void SetPinName(int slot, string value)
        {
            _pinName[slot] = value;
            NotifyPropertyChanged("Port" + (slot % 4 + 1) + "Pin" + (slot < 4 ? 2 : 4) + "Name");
        }

        /// <summary>
        /// Sets the chosen type on the pin, marks it and reports it to the page, which updates its
        /// grid and saves at once.
        /// </summary>
        private void ChangePinType(object param)
        {
            try
            {
                string[] parts = Convert.ToString(param).Split(',');
                int slot = Array.IndexOf(PinNames, parts[0]);
                short type = Convert.ToInt16(parts[1]);
                int port = slot % 4 + 1;

                UnBlinkAllPaths();
                SetBlink(slot, true);
                SetPinData(port, slot < 4 ? 2 : 4, type, parts[0]);
                if (UpdateGridEvent != null)
                {
                    UpdateGridEvent(this, new GridDataEventArgs
                    {
                        PortNum = "Port" + (slot + 1),
                        GridPortNum = port,
                        ModuleLocation = _moduleData.ModuleLocation,
                        SelectedType = LanguageHandlerService.GetValue(Enums.GetEnumDescription((Enums.CHANNELTYPE)type)),
                        Screen = "M"
                    });
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }
        }

        #endregion Private Methods
    }
}
