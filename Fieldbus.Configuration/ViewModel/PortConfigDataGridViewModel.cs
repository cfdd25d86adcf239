using System;
using System.Collections.Generic;
using Fieldbus.Common.Common;
using Fieldbus.Configuration.LanguageResource;
using Fieldbus.DAL.Constants;

namespace Fieldbus.Configuration.ViewModel
{
    /// <summary>
    /// One row of the port configuration grid: one port of an IO module with the channel type of
    /// its pin 2 (A) and pin 4 (B) as localized text.
    /// </summary>
    public class PortConfigDataGridViewModel : ViewModelBase, ICloneable
    {
        private string _pin2A;
        private string _pin4B;
        private bool _isBlink2A;
        private bool _isBlink4B;
        private bool _isValueChanged2A;
        private bool _isValueChanged4B;
        private List<string> _comboPin2A;
        private List<string> _comboPin4B;

        /// <summary>
        /// Raised when the user picks a new value in one of the row's combo boxes. Setting Pin2A
        /// or Pin4B from code does not raise it.
        /// </summary>
        public event EventHandler<GridDataColumnEventArgs> UpdateGridColumnEvent;

        /// <summary>
        /// MODULETYPE description key of the module, not localized.
        /// </summary>
        public string ModuleType { get; set; }

        /// <summary>
        /// Localized module name.
        /// </summary>
        public string Modules { get; set; }

        /// <summary>
        /// Row index 0 to 11.
        /// </summary>
        public int Port { get; set; }

        public int ModuleLocation { get; set; }

        /// <summary>
        /// Port 1 to 4 within the module.
        /// </summary>
        public int PortNum { get; set; }

        public string Pin2A
        {
            get { return _pin2A; }
            set { _pin2A = value; NotifyPropertyChanged("Pin2A"); NotifyPropertyChanged("SelectedPin2A"); }
        }

        public string Pin4B
        {
            get { return _pin4B; }
            set { _pin4B = value; NotifyPropertyChanged("Pin4B"); NotifyPropertyChanged("SelectedPin4B"); }
        }

        /// <summary>
        /// The pin 2 combo box's selection: the user's pick is stored in Pin2A and reported
        /// through UpdateGridColumnEvent.
        /// </summary>
        public string SelectedPin2A
        {
            get { return Pin2A; }
            set { SelectPin("A", value); }
        }

        /// <summary>
        /// The pin 4 combo box's selection, as SelectedPin2A.
        /// </summary>
        public string SelectedPin4B
        {
            get { return Pin4B; }
            set { SelectPin("B", value); }
        }

        /// <summary>
        /// Choices of the pin 2 combo box: input and output. Cleared to null in cached clones and
        /// built again when read.
        /// </summary>
        public List<string> ComboPin2A
        {
            get { return _comboPin2A ?? (_comboPin2A = ChannelTypeTexts(Enums.CHANNELTYPE.DI, Enums.CHANNELTYPE.DO)); }
            set { _comboPin2A = value; NotifyPropertyChanged("ComboPin2A"); }
        }

        /// <summary>
        /// Choices of the pin 4 combo box: input, output and IO-Link (pin 4 carries the IO-Link
        /// line).
        /// </summary>
        public List<string> ComboPin4B
        {
            get { return _comboPin4B ?? (_comboPin4B = ChannelTypeTexts(Enums.CHANNELTYPE.DI, Enums.CHANNELTYPE.DO, Enums.CHANNELTYPE.IOLINK)); }
            set { _comboPin4B = value; NotifyPropertyChanged("ComboPin4B"); }
        }

        public bool IsBlink2A
        {
            get { return _isBlink2A; }
            set { _isBlink2A = value; NotifyPropertyChanged("IsBlink2A"); }
        }

        public bool IsBlink4B
        {
            get { return _isBlink4B; }
            set { _isBlink4B = value; NotifyPropertyChanged("IsBlink4B"); }
        }

        public bool IsValueChanged2A
        {
            get { return _isValueChanged2A; }
            set { _isValueChanged2A = value; NotifyPropertyChanged("IsValueChanged2A"); }
        }

        public bool IsValueChanged4B
        {
            get { return _isValueChanged4B; }
            set { _isValueChanged4B = value; NotifyPropertyChanged("IsValueChanged4B"); }
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        private void SelectPin(string port, string value)
        {
            if (value == null || value == (port == "A" ? Pin2A : Pin4B))
            {
                return;
            }
            if (port == "A")
            {
                Pin2A = value;
            }
            else
            {
                Pin4B = value;
            }
            if (UpdateGridColumnEvent != null)
            {
                UpdateGridColumnEvent(this, new GridDataColumnEventArgs { Port = port, PortNum = PortNum, ModuleLocation = ModuleLocation, PortValue = value });
            }
        }

        private static List<string> ChannelTypeTexts(params Enums.CHANNELTYPE[] types)
        {
            var texts = new List<string>();
            foreach (var type in types)
            {
                texts.Add(LanguageHandlerService.GetValue(Enums.GetEnumDescription(type)));
            }
            return texts;
        }
    }
}
