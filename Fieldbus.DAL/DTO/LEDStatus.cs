/*
 * Holds one LED's name, indicator state, voltage reading as text and description for display. Each
 * setter stores its value and then raises PropertyChanged with the property's name, so bound views
 * refresh.
 */
using System;
using System.ComponentModel;

namespace Fieldbus.DAL.DTO
{
    public class LEDStatus : INotifyPropertyChanged 
    {
        #region FIELDS
        private string _LEDName;
        private Indicators _status;
        /// <summary>
        /// The voltage is kept as text, so no unit or number format is applied here.
        /// </summary>
        private string _voltageValue;
        private string _description;

        #endregion

        #region PROPERTIES
        public string LEDName
        {
            get
            {
                return this._LEDName;
            }

            set
            {
                this._LEDName = value;
                // The string must match the property name exactly; a renamed property with an
                // unchanged literal leaves bound views showing the old value.
                NotifyPropertyChanged("LEDName");
            }

        }
        public Indicators Status
        {

            get
            {
                return this._status;
            }

            set
            {
                this._status = value;
                NotifyPropertyChanged("Status");
            }

        }
        public string VoltageValue
        {

            get
            {
                return this._voltageValue;
            }

            set
            {
                this._voltageValue = value;
                NotifyPropertyChanged("VoltageValue");
            }

        }
        public string Description
        {
            get
            {
                return this._description;
            }

            set
            {
                this._description = value;
                NotifyPropertyChanged("Description");
            }

        }
        #endregion

        #region Observer
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(String propertyName)
        {
            // With no subscribers the event field is null, so setters just store the value and
            // nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

    }
}
