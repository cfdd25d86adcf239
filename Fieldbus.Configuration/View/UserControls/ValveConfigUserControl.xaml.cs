/*
 * Code-behind for a valve configuration view whose rows are split across two data grids, backed by
 * the view model's FirstGridValveDataList and SecondGridValveDataList. Numeric boxes reject
 * alphabetic input, fall back to 0 when the text does not parse, and push each edit to the source
 * at once. A reset check box asks for confirmation before a cycle-count reset stays enabled.
 * Description boxes warn past 20 characters and run the view model's description command when
 * focus leaves. The view model is re-read from DataContext in the handlers that use it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Fieldbus.Configuration.View.CommonControls;
using Fieldbus.Configuration.ViewModel;
using Fieldbus.DAL.Constants;
using Fieldbus.DAL.DTO;
using Fieldbus.LogUtility;
using NLog;

namespace Fieldbus.Configuration.View.UserControls
{
    /// <summary>
    /// Interaction logic for ValveConfigUserControl.xaml
    /// </summary>
    public partial class ValveConfigUserControl
    {
        /// <summary>
        /// View model cached from DataContext by the selection and reset handlers; it is null until
        /// one of them runs.
        /// </summary>
        private ValveConfigViewModel _valveConfigViewModel;

        public ValveConfigUserControl()
        {
            InitializeComponent();
        }

        private void UIElement_OnPreviewTextInput(object sender, TextCompositionEventArgs args)
        {
            if (Validator.IsAlphabetic(args.Text))
                args.Handled = true;
        }


        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var textBox = sender as TextBox;
                uint result;
                // TryParse leaves result at 0 when the text is empty, non-numeric, negative or
                // beyond the uint range, so "abc" or "" become "0" with the caret after the digit.
                // "07" parses to 7 and is left untouched.
                UInt32.TryParse(textBox.Text, out result);
                if (textBox != null)
                {
                    if (string.IsNullOrEmpty(result.ToString()) || result == 0)
                    {
                        textBox.Text = "0";
                        textBox.SelectionStart = 1;
                    }
                }
                // Pushes the text to the bound property immediately instead of waiting for the
                // binding's own update trigger.
                textBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            try
            {
                // Focus moves to the first grid and then the second, so it ends on the second
                // grid.
                DgValveConfigFirstGrid.Focus();
                DgValveConfigSecondGrid.Focus();
                var scroll = (ScrollViewer)sender;
                // Turns the vertical wheel into horizontal scrolling: a downward notch (Delta
                // -120) raises the offset by 120 and moves the view right. Marking the event
                // handled stops the normal vertical scroll.
                scroll.ScrollToHorizontalOffset(scroll.HorizontalOffset - e.Delta);
                e.Handled = true;
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }

        /// <summary>
        /// Read by the selection handler and set back to true after every selection change.
        /// </summary>
        private bool _handleSelection = true;

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Removed items mean the selection changed from an earlier value rather than being the
            // first pick; only then is the view model re-read.
            if (_handleSelection && e.RemovedItems.Count > 0)
            {
                _valveConfigViewModel = DataContext as ValveConfigViewModel;
            }
            _handleSelection = true;

        }

        private void Reset_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The row is the one whose box was clicked, found in whichever grid holds it.
                var firstGridIndex = DgValveConfigFirstGrid.Items.IndexOf((sender as CheckBox).DataContext);
                var secondGridIndex = DgValveConfigSecondGrid.Items.IndexOf((sender as CheckBox).DataContext);
                _valveConfigViewModel = DataContext as ValveConfigViewModel;
                // A row not found in the first grid is taken to be in the second. Only an enabled
                // reset prompts: Yes keeps it enabled and any other answer disables it, so a reset
                // never stays on without confirmation.
                if (firstGridIndex >= 0)
                {
                    if (_valveConfigViewModel.FirstGridValveDataList[firstGridIndex].ResetCycleCount == (short)Enums.ENABLEDISABLEMODE.ENABLE)
                    {
                        if (CustomMessageBox.Show("", LanguageResource.LanguageHandlerService.GetValue("wng_Msg_Valve_CycleCountType"),
                                MessageBoxButton.YesNo, CustomMessageBox.MessageBoxImage.Question,
                                CustomMessageBox.MessageBoxAlignment.Center,
                                LanguageResource.LanguageHandlerService.GetValue("wng_Msg_Force")) ==
                            MessageBoxResult.Yes)
                            _valveConfigViewModel.FirstGridValveDataList[firstGridIndex].ResetCycleCount = (short)Enums.ENABLEDISABLEMODE.ENABLE;
                        else
                            _valveConfigViewModel.FirstGridValveDataList[firstGridIndex].ResetCycleCount = (short)Enums.ENABLEDISABLEMODE.DISABLE;
                    }
                }
                else
                {
                    if (_valveConfigViewModel.SecondGridValveDataList[secondGridIndex].ResetCycleCount == (short)Enums.ENABLEDISABLEMODE.ENABLE)
                    {
                        if (
                            CustomMessageBox.Show("", LanguageResource.LanguageHandlerService.GetValue("wng_Msg_Valve_CycleCountType"),
                                MessageBoxButton.YesNo, CustomMessageBox.MessageBoxImage.Question,
                                CustomMessageBox.MessageBoxAlignment.Center,
                                LanguageResource.LanguageHandlerService.GetValue("wng_Msg_Force")) ==
                            MessageBoxResult.Yes)
                            _valveConfigViewModel.SecondGridValveDataList[secondGridIndex].ResetCycleCount = (short)Enums.ENABLEDISABLEMODE.ENABLE;
                        else
                            _valveConfigViewModel.SecondGridValveDataList[secondGridIndex].ResetCycleCount = (short)Enums.ENABLEDISABLEMODE.DISABLE;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }

        private void UIElement_OnPreviewKeyDown(object sender, KeyEventArgs args)
        {
            if (string.IsNullOrEmpty(args.Key.ToString()))
            {
                args.Handled = true;
                return;
            }
            // More than 19 characters means 20 are present. Keys that Validator.IsInvalidKeyDown
            // does not flag, other than Delete, show the localized warning, but the key itself is
            // not blocked.
            if (((sender as TextBox).Text.Length > 19) && (!Validator.IsInvalidKeyDown(args.Key) &&
                args.Key!=Key.Delete))
                CustomMessageBox.Show(LanguageResource.LanguageHandlerService.GetValue("lbl_DescriptionofChannel"));
        }

        private void UIElement_OnLostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                (sender as TextBox).Text = (sender as TextBox).Text.Trim();
                // Re-checks the descriptions of both grids for duplicates.
                (DataContext as ValveConfigViewModel)?.OnDescriptionChangeCommand.Execute(null);
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
        }

        private void CycleLimit_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is swallowed at key-down, so the cycle limit field takes no spaces from the
            // keyboard.
            if (e.Key == Key.Space)
                e.Handled = true;
        }
    }
}
