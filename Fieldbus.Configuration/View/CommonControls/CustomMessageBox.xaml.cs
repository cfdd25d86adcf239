namespace Fieldbus.Configuration.View.CommonControls
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Fieldbus.LogUtility;
    using NLog;

    /// <summary>
    /// Interaction logic for CustomMessageBox.xaml
    /// </summary>
    public partial class CustomMessageBox : Window
    {
        /// <summary>
        /// Static choice flags are set by the radio button Checked handlers below and read after
        /// the dialog closes. They persist across dialogs and are never reset here, so a later
        /// dialog starts with whatever the last one left.
        /// </summary>
        public static bool PreviousButton = false;
        public static bool CurrentButton = false;
        public static bool TurnOffButton = false;

        /// <summary>
        /// Only one of these two flags is set at a time by the Checked handlers.
        /// </summary>
        public static bool CurrentIOLinkButton= false;
        public static bool ClearIOLinkButton = false;
        /// <summary>
        /// Holds the single dialog currently being built or shown. Each Show overload replaces it,
        /// and Button_Click sets it back to null after closing.
        /// </summary>
        public static CustomMessageBox _messageBox;
        public enum MessageBoxType
        {
            /// <summary>
            /// A Yes/No Confirmation Message Box
            /// </summary>
            ConfirmationWithYesNo,
            
            /// <summary>
            /// A Yes/No/Cancel Confirmation Message Box
            /// </summary>
            ConfirmationWithYesNoCancel,
            
            /// <summary>
            /// An Information Message Box
            /// </summary>
            Information,
            
            /// <summary>
            /// An Error Message Box
            /// </summary>
            Error,
            
            /// <summary>
            /// A Warning Message Box
            /// </summary>
            Warning
        }

        public enum MessageBoxImage
        {
            /// <summary>
            /// Warning Message Box Mode
            /// </summary>
            Warning,

            /// <summary>
            /// Question Message Box Mode
            /// </summary>
            Question,

            /// <summary>
            /// Information Message Box Mode
            /// </summary>
            Information,

            /// <summary>
            /// Error Message Box Mode
            /// </summary>
            Error,

            /// <summary>
            /// None Message Box Mode
            /// </summary>
            None
        }

        public enum MessageBoxAlignment
        {
            /// <summary>
            /// Manually Align message window
            /// </summary>
            Manual,
            
            /// <summary>
            /// Align the message window to the center of screen
            /// </summary>
            Center
        }

        public CustomMessageBox()
        {
            _result = MessageBoxResult.No;
            InitializeComponent();
        }

        #region Functions

        /// <summary>
        /// Shared by every dialog. Each new window sets it to No and only a button click changes
        /// it, so a window closed any other way, or a ShowDialog that throws, returns No.
        /// </summary>
        private static MessageBoxResult _result = MessageBoxResult.No;

        /// <summary>
        /// Shows the specified message box caption.
        /// </summary>
        /// <param name="caption">The caption.</param>
        /// <param name="msg">The MSG.</param>
        /// <param name="type">Type of MessageBoxType</param>
        public static MessageBoxResult Show(string caption, string msg, MessageBoxType type)
        {
            // Hides the option radio buttons on a dialog that is still referenced. The overload
            // called next builds a new window anyway.
            if (_messageBox != null)
            {
                _messageBox.Previous.Visibility = Visibility.Collapsed;
                _messageBox.Current.Visibility = Visibility.Collapsed;
                _messageBox.TurnOff.Visibility = Visibility.Collapsed;
                _messageBox.CurrentIOLink.Visibility = Visibility.Collapsed;
                _messageBox.ClearIOLink.Visibility = Visibility.Collapsed;
            }
            switch (type)
            {
                    //  Show YesNo Confirmation Message Box
                case MessageBoxType.ConfirmationWithYesNo:
                    return Show(caption, msg, MessageBoxButton.YesNo, MessageBoxImage.Question);

                    //  Show YesNoCancel Confirmation Message Box
                case MessageBoxType.ConfirmationWithYesNoCancel:
                    return Show(caption, msg, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                    
                    //  Show Information Message Box
                case MessageBoxType.Information:
                    return Show(caption, msg, MessageBoxButton.OK, MessageBoxImage.Information);
                    
                    //  Show Error Message Box
                case MessageBoxType.Error:
                    return Show(caption, msg, MessageBoxButton.OK, MessageBoxImage.Error);

                    //  Show Warning Message Box
                case MessageBoxType.Warning:
                    return Show(caption, msg, MessageBoxButton.OK, MessageBoxImage.Warning);

                    //  Anything else returns No
                default:
                    // Any value outside the enum falls through to No without showing anything.
                    return MessageBoxResult.No;
            }
        }

       /// <summary>
       /// Shows the specified MSG.
       /// </summary>
       /// <param name="msg">The MSG.</param>
       /// <returns></returns>
        public static MessageBoxResult Show(string msg)
        {
            // An empty caption with no image and only the OK button.
            return Show(string.Empty, msg, MessageBoxButton.OK, MessageBoxImage.None);
        }

        /// <summary>
        /// Show the Specified Caption and Text
        /// </summary>
        /// <param name="caption">Caption for the Messagebox</param>
        /// <param name="text">Text to be displayed for the MEssage box</param>
        /// <returns></returns>
        public static MessageBoxResult Show(string caption, string text)
        {
            // This window is replaced by the four-argument overload before it is ever shown. Only
            // that later window is displayed.
            _messageBox = new CustomMessageBox { TxtMsg = { Text = text } };
            _messageBox.Previous.Visibility = Visibility.Collapsed;
            _messageBox.Current.Visibility = Visibility.Collapsed;
            _messageBox.TurnOff.Visibility = Visibility.Collapsed;
            _messageBox.CurrentIOLink.Visibility = Visibility.Collapsed;
            _messageBox.ClearIOLink.Visibility = Visibility.Collapsed;
            return Show(caption, text, MessageBoxButton.OK, MessageBoxImage.None);
        }

        /// <summary>
        /// Show the Specified Caption and Text
        /// </summary>
        /// <param name="caption">Caption for the Messagebox</param>
        /// <param name="text">Text to be displayed for the MEssage box</param>
        /// <param name="button">Button to be used for the messagebox</param>
        /// <returns></returns>
        public static MessageBoxResult Show(string caption, string text, MessageBoxButton button)
        {
            // This window is also replaced by the four-argument overload, so only the button set
            // and text passed on take effect.
            _messageBox = new CustomMessageBox { TxtMsg = { Text = text } };
            _messageBox.Previous.Visibility = Visibility.Collapsed;
            _messageBox.Current.Visibility = Visibility.Collapsed;
            _messageBox.TurnOff.Visibility = Visibility.Collapsed;
            _messageBox.CurrentIOLink.Visibility = Visibility.Collapsed;
            _messageBox.ClearIOLink.Visibility = Visibility.Collapsed;
            return Show(caption, text, button, MessageBoxImage.None);
        }

        /// <summary>
        /// Show the Specified Caption and Text
        /// </summary>
        /// <param name="text">Text to be displayed for the MEssage box</param>
        /// <param name="button">Button to be used for the messagebox</param>
        /// <param name="image">Image Used to be passed using MessageBoxImage Enum ex: MessageBoxImage.Warning</param>
        /// <returns></returns>
        public static MessageBoxResult Show(string text, MessageBoxButton button, MessageBoxImage image)
        {
            // Errors are logged and swallowed, so the caller gets No instead of an exception.
            try
            {
                _messageBox = new CustomMessageBox { TxtMsg = { Text = text } };
               
                // Buttons and image must be set after _messageBox is assigned, because both
                // helpers work on the static field.
                SetVisibilityOfButtons(button);
                SetImageOfMessageBox(image);
                _messageBox.Previous.Visibility = Visibility.Collapsed;
                _messageBox.Current.Visibility = Visibility.Collapsed;
                _messageBox.TurnOff.Visibility = Visibility.Collapsed;
                _messageBox.CurrentIOLink.Visibility = Visibility.Collapsed;
                _messageBox.ClearIOLink.Visibility = Visibility.Collapsed;   
                _messageBox.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
            return _result;
        }

        public static MessageBoxResult Show(string caption, string text, MessageBoxButton button, MessageBoxImage image)
        {
            try
            {
                // This overload and the later ones also set the title and start from the window's
                // default position.
                _messageBox = new CustomMessageBox { TxtMsg = { Text = text }, MessageTitle = { Text = caption } };
             
                SetVisibilityOfButtons(button);
                SetImageOfMessageBox(image);
                _messageBox.Previous.Visibility = Visibility.Collapsed;
                _messageBox.Current.Visibility = Visibility.Collapsed;
                _messageBox.TurnOff.Visibility = Visibility.Collapsed;
                _messageBox.CurrentIOLink.Visibility = Visibility.Collapsed;
                _messageBox.ClearIOLink.Visibility = Visibility.Collapsed;
                _messageBox.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
            return _result;
        }

        public static MessageBoxResult Show(string caption, string text, MessageBoxButton button, MessageBoxImage image, MessageBoxAlignment alignment)
        {
            try
            {
                _messageBox = new CustomMessageBox { TxtMsg = { Text = text }, MessageTitle = { Text = caption } };
                
                SetVisibilityOfButtons(button);
                SetImageOfMessageBox(image);
                SetAlignmentOfMessageBox(alignment);
                _messageBox.Previous.Visibility = Visibility.Collapsed;
                _messageBox.Current.Visibility = Visibility.Collapsed;
                _messageBox.TurnOff.Visibility = Visibility.Collapsed;
                _messageBox.CurrentIOLink.Visibility = Visibility.Collapsed;
                _messageBox.ClearIOLink.Visibility = Visibility.Collapsed;
                // The exact caption "Save" is the only thing that makes the NoAlert area visible.
                if (caption == "Save")
                {
                    _messageBox.NoAlert.Visibility = Visibility.Visible;
                }

                _messageBox.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
            return _result;
        }

        /// <summary>
        /// Shows the message box with the option buttons for a device or an IO-Link device.
        /// </summary>
        public static MessageBoxResult Show(string caption, string text, MessageBoxButton button, MessageBoxImage image, MessageBoxAlignment alignment, int x, bool isIOLink)
        {
            try
            {
                _messageBox = new CustomMessageBox { TxtMsg = { Text = text }, MessageTitle = { Text = caption } };
      
                SetVisibilityOfButtons(button);
                SetImageOfMessageBox(image);
                SetAlignmentOfMessageBox(alignment);
                if (!isIOLink)
                {
                    _messageBox.Previous.Visibility = Visibility.Visible;
                    _messageBox.Current.Visibility = Visibility.Visible;
                    _messageBox.TurnOff.Visibility = Visibility.Visible;
                    // Checking TurnOff here raises TurnOff_Checked, which sets the static flags
                    // even if the user changes nothing.
                    _messageBox.TurnOff.IsChecked = true;
                    _messageBox.CurrentIOLink.Visibility = Visibility.Collapsed;
                    _messageBox.ClearIOLink.Visibility = Visibility.Collapsed;
                }
                else
                {
                    _messageBox.Previous.Visibility = Visibility.Collapsed;
                    _messageBox.Current.Visibility = Visibility.Collapsed;
                    _messageBox.TurnOff.Visibility = Visibility.Collapsed;
                    _messageBox.CurrentIOLink.Visibility = Visibility.Visible;
                    _messageBox.ClearIOLink.Visibility = Visibility.Visible;
                    // This raises ClearIOLink_Checked, so ClearIOLinkButton starts as true.
                    _messageBox.ClearIOLink.IsChecked = true;
                }
                _messageBox.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
            return _result;
        }

        /// <summary>
        /// Show the Specified Caption and Text
        /// </summary>
        /// <param name="caption">Caption for the Messagebox</param>
        /// <param name="text">Text to be displayed for the MEssage box</param>
        /// <param name="button">Button to be used for the messagebox</param>
        /// <param name="image">Image Used to be passed using MessageBoxImage Enum ex: MessageBoxImage.Warning</param>
        /// <returns></returns>
        public static MessageBoxResult Show(string caption, string text, MessageBoxButton button, MessageBoxImage image, MessageBoxAlignment alignment, string text1)
        {
            try
            {
                // Same as the five-argument overload, plus a second message line shown below the
                // first.
                _messageBox = new CustomMessageBox { TxtMsg = { Text = text }, MessageTitle = { Text = caption }, TxtMsg1 = { Text = text1 } };
         
                SetVisibilityOfButtons(button);
                SetImageOfMessageBox(image);
                SetAlignmentOfMessageBox(alignment);
                _messageBox.Previous.Visibility = Visibility.Collapsed;
                _messageBox.Current.Visibility = Visibility.Collapsed;
                _messageBox.TurnOff.Visibility = Visibility.Collapsed;
                _messageBox.CurrentIOLink.Visibility = Visibility.Collapsed;
                _messageBox.ClearIOLink.Visibility = Visibility.Collapsed;
                if (caption == "Save")
                {
                    _messageBox.NoAlert.Visibility = Visibility.Visible;
                }
                _messageBox.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
            return _result;
        }

        /// <summary>
        /// Show the Specified Caption and Text
        /// </summary>
        /// <param name="caption">Caption for the Messagebox</param>
        /// <param name="text">Text to be displayed for the MEssage box</param>
        /// <param name="image">Image Used to be passed using MessageBoxImage Enum ex: MessageBoxImage.Warning</param>
        /// <returns></returns>
        public static MessageBoxResult Show(string caption, string text,string value, MessageBoxImage image, MessageBoxAlignment alignment, string text1)
        {
            try
            {
                _messageBox = new CustomMessageBox { TxtMsg = { Text = text }, MessageTitle = { Text = caption }, TxtMsg1 = { Text = text1 } };
                _messageBox.BtnNo.Visibility = Visibility.Collapsed;
                _messageBox.BtnYes.Visibility = Visibility.Collapsed;
                _messageBox.BtnOk.Visibility = Visibility.Collapsed;
                SetImageOfMessageBox(image);
                SetAlignmentOfMessageBox(alignment);
                _messageBox.Previous.Visibility = Visibility.Collapsed;
                _messageBox.Current.Visibility = Visibility.Collapsed;
                _messageBox.TurnOff.Visibility = Visibility.Collapsed;
                _messageBox.CurrentIOLink.Visibility = Visibility.Collapsed;
                _messageBox.ClearIOLink.Visibility = Visibility.Collapsed;
                _messageBox.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }
            return _result;
        }

        /// <summary>
        /// Sets the visibility of buttons.
        /// </summary>
        /// <param name="button">The button.</param>
        private static void SetVisibilityOfButtons(MessageBoxButton button)
        {
            // Buttons not collapsed for a case keep the visibility set in the XAML. Any other
            // value leaves all five buttons visible.
            switch (button)
            {
                case MessageBoxButton.OK:
                    _messageBox.BtnOk.IsDefault = true;
                    _messageBox.BtnCancel.Visibility = Visibility.Collapsed;
                    _messageBox.BtnNo.Visibility = Visibility.Collapsed;
                    _messageBox.BtnYes.Visibility = Visibility.Collapsed;
                    _messageBox.BtnSave.Visibility = Visibility.Collapsed;
                    break;

                case MessageBoxButton.OKCancel:
                    // With OKCancel, no button is made the default, so Enter does not press OK.
                    _messageBox.BtnOk.IsDefault = false;
                    _messageBox.BtnNo.Visibility = Visibility.Collapsed;
                    _messageBox.BtnYes.Visibility = Visibility.Collapsed;
                    _messageBox.BtnSave.Visibility = Visibility.Collapsed;
                    break;

                case MessageBoxButton.YesNo:
                    _messageBox.BtnOk.Visibility = Visibility.Collapsed;
                    _messageBox.BtnCancel.Visibility = Visibility.Collapsed;
                    _messageBox.BtnSave.Visibility = Visibility.Collapsed;
                    break;
                case MessageBoxButton.YesNoCancel:
                    _messageBox.BtnOk.Visibility = Visibility.Collapsed;
                    _messageBox.BtnSave.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Sets the image of message box.
        /// </summary>
        /// <param name="image">The image.</param>
        private static void SetImageOfMessageBox(MessageBoxImage image)
        {
            switch (image)
            {
                case MessageBoxImage.Warning:
                    _messageBox.SetImage("Warning.png");
                    break;

                case MessageBoxImage.Question:
                    _messageBox.SetImage("Question.png");
                    break;

                case MessageBoxImage.Information:
                    _messageBox.SetImage("Information.png");
                    break;

                case MessageBoxImage.Error:
                    _messageBox.SetImage("Errors.png");
                    break;

                default:
                    _messageBox.Img.Visibility = Visibility.Collapsed;
                    break;
            }
        }


        /// <summary>
        /// Sets the alignment of Message Box Window.
        /// </summary>
        /// <param name="alignment">The alignment.</param>
        private static void SetAlignmentOfMessageBox(MessageBoxAlignment alignment)
        {
            if (alignment == MessageBoxAlignment.Manual)
            {
                // Sets the position to centre minus 200 by 100, half of MinWidth and MinHeight.
                // For example, a 1920x1040 work area gives Left 760 and Top 420. StartupLocation
                // is then set to CenterOwner.
                _messageBox.Left = (((SystemParameters.WorkArea.Width) / 2) - 200);
                _messageBox.Top = (((SystemParameters.WorkArea.Height) / 2) - 100);
                _messageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                _messageBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
        }
        #endregion Functions

        #region Events

        /// <summary>
        /// Configures which button is pressed
        /// </summary>
        /// <param name="sender">The Default parameter</param>
        /// <param name="e">The DEsfault parameter</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
                //  Assigns the Result value to the Button which is clicked.
                //The Result value is send back to the calling application.
            try
            {

                // Save reports Yes, so callers cannot tell Save apart from Yes.
                if (Equals(sender, BtnOk))
                {
                    _result = MessageBoxResult.OK;
                }
                else if (Equals(sender, BtnYes) || Equals(sender, BtnSave))
                {
                    _result = MessageBoxResult.Yes;
                }
                else if (Equals(sender, BtnNo))
                {
                    _result = MessageBoxResult.No;
                }
                else if (Equals(sender, BtnCancel))
                {
                    _result = MessageBoxResult.Cancel;
                }
                else
                {
                    _result = MessageBoxResult.None;
                }
                if (_messageBox != null)
                {
                    _messageBox.Close();
                }
                // Clearing the field lets the next Show start fresh. The result stays in _result
                // until the next window is created.
                _messageBox = null;
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex);
            }

        }

        /// <summary>
        /// Selects and Sets the Image to be displayed at the Messagebox
        /// </summary>
        /// <param name="imageName">Name of the image</param>
        private void SetImage(string imageName)
        {
            // The path is relative to the application resources, so the file name must match an
            // image under /Images.
            Uri uri = new Uri(string.Format("/Images/{0}", imageName), UriKind.RelativeOrAbsolute);
            Img.Source = new System.Windows.Media.Imaging.BitmapImage(uri);
        }
        #endregion Events

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// The three device flags are kept mutually exclusive to match the single radio group.
        /// </summary>
        private void Current_Checked(object sender, RoutedEventArgs e)
        {

            CurrentButton = true;
            TurnOffButton = false;
            PreviousButton = false;
        }

        private void TurnOff_Checked(object sender, RoutedEventArgs e)
        {
            CurrentButton = false;
            TurnOffButton = true;
            PreviousButton = false;
        }

        private void Previous_Checked(object sender, RoutedEventArgs e)
        {
            CurrentButton = false;
            TurnOffButton = false;
            PreviousButton = true;
        }
        private void CurrentIOLink_Checked(object sender, RoutedEventArgs e)
        {
            CurrentIOLinkButton = true;
            ClearIOLinkButton = false;
        }

        private void ClearIOLink_Checked(object sender, RoutedEventArgs e)
        {
            CurrentIOLinkButton = false;
            ClearIOLinkButton = true;
        }


        //Pressing the space bar would trigger the focused button, so it is suppressed.
        private void CustomMessageBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
                e.Handled = true;
        }
    }
}
