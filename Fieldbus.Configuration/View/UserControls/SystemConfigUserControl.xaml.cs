/*
 * Code-behind for a system settings view that sets the thread's date and time formats when the
 * view is built, then filters what users can type. The timer field blocks alphabetic text and
 * never stays empty. The station-name field drops spaces and characters the Validator refuses,
 * warns once 240 characters are present, and is trimmed when focus leaves.
 */
using Fieldbus.Configuration.View.CommonControls;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;
using NLog;
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;

namespace Fieldbus.Configuration.View.UserControls
{
    /// <summary>
    /// Interaction logic for SystemConfigUserControl.xaml
    /// </summary>
    public partial class SystemConfigUserControl
    {
        public SystemConfigUserControl()
        {
            // Copies the current culture, then sets its short date to month/day/year and its short
            // time to a 12-hour clock with seconds. It installs the copy on the calling thread
            // before the XAML loads, so the change lasts for the whole thread, not just this
            // control.
            var ci = CultureInfo.CreateSpecificCulture(CultureInfo.CurrentCulture.Name);
            ci.DateTimeFormat.ShortDatePattern = "MM/dd/yyyy";
            ci.DateTimeFormat.ShortTimePattern = "hh:mm:ss tt";
            Thread.CurrentThread.CurrentCulture = ci;
            InitializeComponent();
        }

        /// <summary>
        /// To allow only Number for the Bluetooth Timer Text Field
        /// </summary>
        private void UIElement_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (Validator.IsAlphabetic(e.Text))
                e.Handled = true;
        }

        /// <summary>
        /// Set the value to 1 when the field is emptied
        /// </summary>
        private void BlueTooth_Timer(object sender, TextChangedEventArgs e)
        {
            // An emptied timer field is refilled with 1 right away, so the text is never left
            // blank.
            if (BlueToothTimer.Text == "")
            {
                BlueToothTimer.Text = "1";
            }
        }

        private void StationName_OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                if (!Validator.IsStationNameValid(e.Text))
                {
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }

        private void StationName_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
                e.Handled = true;
            // A length above 239 means 240 characters are already present. The key still goes
            // through; only a warning appears, and only for keys that Validator.IsInvalidKeyDown
            // does not flag.
            if (((sender as TextBox).Text.Length > 239) &&
                !Validator.IsInvalidKeyDown(e.Key))
                CustomMessageBox.Show("Station Name (Maximum of 240 characters)");
        }

        private void StationName_OnLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                (sender as TextBox).Text = (sender as TextBox).Text.Trim();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }
    }
}
