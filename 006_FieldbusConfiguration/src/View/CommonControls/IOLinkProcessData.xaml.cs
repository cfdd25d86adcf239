using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Fieldbus.CommunicationManager;
using Fieldbus.Configuration.ViewModel;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;
using NLog;

namespace Fieldbus.Configuration.View.CommonControls
{
    /// <summary>
    /// Interaction logic for IOLinkProcessData.xaml
    /// </summary>
    public partial class IOLinkProcessData : Window
    {
        public IOLinkProcessData()
        {
            InitializeComponent();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Used to Bind Zero if Textbox is empty
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // In the input view, an emptied cell is refilled with 0.
            if (grdPDIn.Visibility == Visibility.Visible)
            {
                var textBox = sender as TextBox;
                if (textBox.Text == string.Empty)
                    textBox.Text = "0";
            }
            else if (grdPDOut.Visibility == Visibility.Visible)
            {
                var textBox = sender as TextBox;
                long value;
                if (Hex.IsChecked.Value)
                {
                    // A 0x prefix is stripped before parsing as hex.
                    long.TryParse(textBox.Text.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber, null, out value);
                    if (value > 255)
                        textBox.Text = "ff";
                }
                else
                {
                    long.TryParse(textBox.Text, out value);
                    if (value > 255)
                        textBox.Text = "255";
                }
            }
        }
        private void IOLinkProcessData_OnClosing(object sender, CancelEventArgs e)
        {
            // The check only runs when the device is connected and the output view is shown. The
            // close is cancelled unless the view model sets ClickedYes.
            if (SerialComManager.Instance.IsConnected && grdPDOut.Visibility == Visibility.Visible)
            {
                (this.DataContext as IOLinkViewModel).PDOutCancel(sender);
                if (!(this.DataContext as IOLinkViewModel).ClickedYes)
                    e.Cancel = true;
            }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Focusing a cell clears its text. In the output view an empty cell stays empty, because
        /// only the input view refills empty cells with 0.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Text = string.Empty;
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // In hex mode only alphanumeric characters are accepted. In decimal mode letters
                // are blocked. The final range check is left to TextBox_TextChanged.
                if (Hex.IsChecked.Value)
                {
                    if (!Validator.IsAlphaNumericOnly(e.Text))
                        e.Handled = true;
                }
                else
                {
                    if (Validator.IsAlphabetic(e.Text))
                        e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }
    }
}
