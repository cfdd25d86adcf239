using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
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

        /// <summary>
        /// Fills both views from the view model. The input view then follows the IO-Link poll,
        /// whose replies may come off the UI thread.
        /// </summary>
        private void IOLinkProcessData_OnLoaded(object sender, RoutedEventArgs e)
        {
            var viewModel = (IOLinkViewModel)DataContext;
            PropertyChangedEventHandler follow = (s, args) =>
            {
                if (args.PropertyName == "ProcessInputDataUI")
                    Dispatcher.BeginInvoke(new Action(ShowInputData));
            };
            viewModel.PropertyChanged += follow;
            Closed += (s, args) => viewModel.PropertyChanged -= follow;
            ShowInputData();
            ShowOutputData();
        }

        private void ShowInputData()
        {
            var viewModel = (IOLinkViewModel)DataContext;
            DgProcessDataInGrid.ItemsSource = ToRows(viewModel.ProcessInputDataUI, viewModel.IOLinkData.DevInputLength, false);
        }

        private void ShowOutputData()
        {
            var viewModel = (IOLinkViewModel)DataContext;
            DgProcessDataOutGrid.ItemsSource = ToRows(viewModel.ProcessOutputDataUI, viewModel.IOLinkData.DevOutputLength, Hex.IsChecked.Value);
        }

        /// <summary>
        /// The process data text holds one character a byte (ISO-8859-1), as read and as written
        /// by the force. A row a byte, at least as many as the device reports.
        /// </summary>
        private static List<ProcessDataByte> ToRows(string text, int length, bool hex)
        {
            byte[] bytes = Encoding.GetEncoding(28591).GetBytes(text ?? string.Empty);
            var rows = new List<ProcessDataByte>();
            for (int i = 0; i < Math.Max(length, bytes.Length); i++)
            {
                byte value = i < bytes.Length ? bytes[i] : (byte)0;
                rows.Add(new ProcessDataByte { Number = i, Value = hex ? value.ToString("x2") : value.ToString() });
            }
            return rows;
        }

        /// <summary>
        /// The output rows as process data text; trailing zero bytes are dropped as on reading,
        /// so unedited rows give the text they came from.
        /// </summary>
        private void StoreOutputData()
        {
            byte[] bytes = ((List<ProcessDataByte>)DgProcessDataOutGrid.ItemsSource).Select(x => ParseByte(x.Value)).ToArray();
            ((IOLinkViewModel)DataContext).ProcessOutputDataUI = Encoding.GetEncoding(28591).GetString(bytes).TrimEnd('\0');
        }

        private byte ParseByte(string text)
        {
            byte value;
            if (Hex.IsChecked.Value)
                byte.TryParse(text.Replace("0x", string.Empty), NumberStyles.HexNumber, null, out value);
            else
                byte.TryParse(text, out value);
            return value;
        }

        private void NumberFormat_Checked(object sender, RoutedEventArgs e)
        {
            if (IsLoaded)
                ShowOutputData();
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
                // Text that is not a number (a pasted or typed symbol, an x after a digit) or a
                // negative number becomes 0, the value stored for it; an empty cell or a bare
                // 0x prefix stays, for the next digit.
                if (Hex.IsChecked.Value)
                {
                    // A 0x prefix is stripped before parsing as hex.
                    string digits = textBox.Text.Replace("0x", string.Empty);
                    if (!long.TryParse(digits, System.Globalization.NumberStyles.HexNumber, null, out value) && digits != string.Empty)
                        textBox.Text = "0";
                    else if (value > 255)
                        textBox.Text = "ff";
                }
                else
                {
                    if (!long.TryParse(textBox.Text, out value) && textBox.Text != string.Empty || value < 0)
                        textBox.Text = "0";
                    else if (value > 255)
                        textBox.Text = "255";
                }
                // An edit by the user goes to ProcessOutputDataUI at once, for the force and the
                // unsaved-changes check; rows being filled are not focused.
                var row = textBox.DataContext as ProcessDataByte;
                if (row != null && textBox.IsFocused)
                {
                    row.Value = textBox.Text;
                    StoreOutputData();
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
                // In hex mode only hex digits and the x of a 0x prefix are accepted. In decimal
                // mode only digits are. The final range check is left to TextBox_TextChanged.
                if (Hex.IsChecked.Value)
                {
                    if (!e.Text.All(c => Uri.IsHexDigit(c) || c == 'x'))
                        e.Handled = true;
                }
                else
                {
                    if (!e.Text.All(char.IsDigit))
                        e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }
    }

    /// <summary>
    /// One byte of the process data, a row of the process data window.
    /// </summary>
    public class ProcessDataByte
    {
        public int Number { get; set; }

        public string Value { get; set; }
    }
}
