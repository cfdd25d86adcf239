/*
 * Edits a four-part dotted address in four text boxes kept in step with the two-way Address
 * property. AddressChanged splits a new value on dots into the boxes listed in _segments. Each
 * edit refills the earliest empty box with "0", advances focus from a focused box that reaches
 * three characters, and joins the boxes back into Address. Pastes are limited to digits up to 255,
 * and Space is swallowed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Fieldbus.LogUtility;
using System.Windows.Input;

namespace Fieldbus.Configuration.View.CommonControls
{
    /// <summary>
    ///     Interaction logic for SubnetGatewayControl.xaml
    /// </summary>
    public partial class SubnetGatewayControl
    {
        #region DependecyProperty

        /// <summary>
        /// Starts as null and binds two-way by default; AddressChanged runs whenever the value
        /// changes.
        /// </summary>
        public static readonly DependencyProperty AddressProperty =
            DependencyProperty.Register(
                "Address",
                typeof(string),
                typeof(SubnetGatewayControl),
                new FrameworkPropertyMetadata(null, AddressChanged) { BindsTwoWayByDefault = true });


        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }
        #endregion DependecyProperty

        /// <summary>
        /// Display order matters, because the i-th dot-separated part goes into _segments[i].
        /// </summary>
        private readonly List<TextBox> _segments = new List<TextBox>();


        public SubnetGatewayControl()
        {
            InitializeComponent();

            _segments.Add(FirstSegment);
            _segments.Add(SecondSegment);
            _segments.Add(ThirdSegment);
            _segments.Add(LastSegment);

        }

        private static void AddressChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var subnetGatewayControl = dependencyObject as SubnetGatewayControl;
            var address = e.NewValue as string;
            try
            {
                if (address != null && subnetGatewayControl != null)
                {
                    var ipAddress = new int[4];
                    var i = 0;
                    foreach (var part in address.Split('.'))
                    {
                        subnetGatewayControl._segments[i].Text = part;
                        ipAddress[i] = int.Parse(subnetGatewayControl._segments[i].Text);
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
        /// The refill comes first, so the length checks and the rebuilt Address see "0" in the
        /// earliest empty box.
        /// </summary>
        private void TextBoxBase_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateOnEmpty();

            if (FirstSegment.Text.Length == 3 && FirstSegment.IsFocused)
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
                // ThirdSegment's length, which is 3 in this branch, sets how much of LastSegment
                // is selected.
                LastSegment.SelectionLength = ThirdSegment.Text.Length;
            }
            Address = string.Format("{0}.{1}.{2}.{3}", FirstSegment.Text, SecondSegment.Text, ThirdSegment.Text, LastSegment.Text);
        }

        /// <summary>
        /// Puts "0" in the box and selects from its start; the selection length is read from
        /// FirstSegment, not from the box passed in.
        /// </summary>
        private void FocusChange(TextBox segment)
        {
            segment.Text = "0";
            segment.SelectionStart = 0;
            segment.SelectionLength = FirstSegment.Text.Length;
        }

        /// <summary>
        /// Stops at the first empty box it finds, so at most one box is refilled per call.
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
        /// Allows a paste only when it is Unicode text of digits alone whose value is at most 255.
        /// </summary>
        private void DataObject_OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            if (!e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true))
            {
                e.CancelCommand();
                return;
            }
            int i;
            // NumberStyles.None rejects signs, spaces and separators, and any value above 255 is
            // refused as well.
            if (!int.TryParse(e.SourceDataObject.GetData(DataFormats.UnicodeText) as string, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out i) || i > 255)
            {
                e.CancelCommand();
            }

        }

        /// <summary>
        /// Because Space is marked handled in the preview stage, it never reaches the box as text.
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
