/*
 * Edits a dotted four-part address in four text boxes kept in step with the two-way IPAddress
 * property. A new IPAddress value is split on dots and written into the boxes through _segments,
 * which the constructor fills in display order. Each text change first puts "0" into the earliest
 * empty box, then moves focus on once a focused box holds three characters, and finally joins the
 * four texts with dots back into IPAddress. Paste and key handlers narrow what can reach a box.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Fieldbus.LogUtility;

namespace Fieldbus.Configuration.View.CommonControls
{
    /// <summary>
    ///     Interaction logic for IPAddressUserControl.xaml
    /// </summary>
    public partial class IPAddressUserControl
    {
        #region DependecyProperty

        /// <summary>
        /// Binds two-way unless a binding says otherwise, so edits in the boxes flow back to the
        /// source.
        /// </summary>
        public static readonly DependencyProperty IPAddressProperty =
            DependencyProperty.Register(
                "IPAddress",
                typeof(string),
                typeof(IPAddressUserControl),
                new FrameworkPropertyMetadata(null, AddressChanged) { BindsTwoWayByDefault = true });


        public string IPAddress
        {
            get { return (string)GetValue(IPAddressProperty); }
            set { SetValue(IPAddressProperty, value); }
        }
        #endregion DependecyProperty

        #region LastOctetEnable Dependecy Property

        /// <summary>
        /// This property is used to Enable/Disable the last Octet
        /// </summary>
        public bool LastOctetEnable
        {
            get { return (bool)GetValue(LastOctetEnableProperty); }
            set { SetValue(LastOctetEnableProperty, value); }
        }
        public static readonly DependencyProperty LastOctetEnableProperty =
            DependencyProperty.Register(
                "LastOctetEnable",
                typeof(bool),
                typeof(IPAddressUserControl),
                new FrameworkPropertyMetadata(false) { BindsTwoWayByDefault = true });

        #endregion LastOctetEnable Dependecy Property

        private readonly List<TextBox> _segments = new List<TextBox>();


        public IPAddressUserControl()
        {
            InitializeComponent();
            // Bindings on LastSegment that name no source now resolve against this control's own
            // properties.
            LastSegment.DataContext = this;

            _segments.Add(FirstSegment);
            _segments.Add(SecondSegment);
            _segments.Add(ThirdSegment);
            _segments.Add(LastSegment);

        }

        private static void AddressChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var ipAddressUserControl = dependencyObject as IPAddressUserControl;
            var address = e.NewValue as string;
            try
            {
                if (address != null && ipAddressUserControl != null)
                {
                    var ipAddress = new int[4];
                    var i = 0;
                    foreach (var part in address.Split('.'))
                    {
                        ipAddressUserControl._segments[i].Text = part;
                        // A part that isn't an integer throws here after its text is already
                        // shown, so the later boxes keep their old text.
                        ipAddress[i] = int.Parse(ipAddressUserControl._segments[i].Text);
                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(NLog.LogLevel.Error, ex, ex.Message);
            }

        }

        /// <summary>
        /// Selecting the whole "0" lets the next digit typed replace it; focus does not move.
        /// </summary>
        private void FocusChange(TextBox segment)
        {
            segment.Text = "0";
            segment.SelectionStart = 0;
            segment.SelectionLength = segment.Text.Length;
        }

        /// <summary>
        /// Typing "192" into the focused first box reaches length 3, so focus jumps to the second
        /// box; a first box holding only "." advances the same way.
        /// </summary>
        private void TextBoxBase_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateOnEmpty();

            if (FirstSegment.Text.Length == 3 && FirstSegment.IsFocused || FirstSegment.Text == ".")
            {
                SecondSegment.Focus();
                SecondSegment.SelectionLength = SecondSegment.Text.Length;
            }
            else if (SecondSegment.Text.Length == 3 && SecondSegment.IsFocused)
            {
                ThirdSegment.Focus();
                ThirdSegment.SelectionLength = ThirdSegment.Text.Length;
            }

            else if (ThirdSegment.Text.Length == 3 && ThirdSegment.IsFocused)
            {
                LastSegment.Focus();
                // The length comes from ThirdSegment, which is 3 in this branch.
                LastSegment.SelectionLength = ThirdSegment.Text.Length;
            }
            IPAddress = string.Format("{0}.{1}.{2}.{3}", FirstSegment.Text, SecondSegment.Text, ThirdSegment.Text, LastSegment.Text);

        }


        /// <summary>
        /// Only the earliest empty box is refilled per call: with the first and third boxes empty,
        /// the third stays empty.
        /// </summary>
        private void ValidateOnEmpty()
        {
            if (FirstSegment.Text == "")
            {
                FocusChange(FirstSegment);
                return;
            }
            if (SecondSegment.Text == "")
            {
                FocusChange(SecondSegment);
                return;
            }
            if (ThirdSegment.Text == "")
            {
                FocusChange(ThirdSegment);
                return;
            }
            if (LastSegment.Text == "")
            {
                FocusChange(LastSegment);

            }
        }
        /// <summary>
        /// A paste goes through only when it is Unicode text of digits alone whose value is at most
        /// 255, an octet. MaxLength still cuts off anything past three characters.
        /// </summary>
        private void DataObject_OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            if (!e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true))
            {
                e.CancelCommand();
                return;
            }
            int i;
            // NumberStyles.None accepts digits only, so "-1" or " 12" fail; data that isn't a
            // string gives null, which fails too.
            if (!int.TryParse(e.SourceDataObject.GetData(DataFormats.UnicodeText) as string, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out i) || i > 255)
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Handling Space in the preview stage keeps it from being typed into a segment.
        /// </summary>
        private void Segment_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }

        }


    }
}
