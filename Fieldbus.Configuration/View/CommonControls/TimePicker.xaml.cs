/*
 * Shows a time as three text blocks and steps the selected part up or down with wraparound. A new
 * Time value is split on ':' and ' ' into the hour, minute and second blocks held in _segments.
 * Button_Click raises and btn2_Click lowers whichever of HrBtn, MinBtn or SecBtn is checked. Both
 * then rebuild Time as hour:minute:second from the three blocks, which reruns TimeChanged when the
 * string differs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Fieldbus.LogUtility;

namespace Fieldbus.Configuration.View.CommonControls
{
    /// <summary>
    ///     Interaction logic for TimePicker.xaml
    /// </summary>
    public partial class TimePicker
    {
        #region DependecyProperty

        /// <summary>
        /// Binds two-way by default, so button steps flow back to the bound source.
        /// </summary>
        public static readonly DependencyProperty TimeProperty =
            DependencyProperty.Register(
               "Time",
               typeof(string),
               typeof(TimePicker),
               new FrameworkPropertyMetadata(null, TimeChanged) { BindsTwoWayByDefault = true });

        public string Time
        {
            get { return (string)GetValue(TimeProperty); }
            set { SetValue(TimeProperty, value); }
        }

        /// <summary>
        /// Registered as "DateTime" with no change callback; its CLR wrapper is spelled Datetime.
        /// </summary>
        public static readonly DependencyProperty DateTimeProperty =
           DependencyProperty.Register(
              "DateTime",
              typeof(string),
              typeof(TimePicker),
              new FrameworkPropertyMetadata(null, null) { BindsTwoWayByDefault = true });
        public string Datetime
        {
            get { return (string)GetValue(DateTimeProperty); }
            set { SetValue(DateTimeProperty, value); }
        }
        #endregion DependecyProperty

        /// <summary>
        /// Holds the hour, minute and second blocks in that order, matching the order of parts in a
        /// Time string.
        /// </summary>
        private readonly List<TextBlock> _segments = new List<TextBlock>();

        public TimePicker()
        {
            InitializeComponent();
            _segments.Add(HrTxt);
            _segments.Add(MinTxt);
            _segments.Add(SecTxt);
        }

        /// <summary>
        /// For "9:05:30" the blocks read 9, 05 and 30. Parts are copied as text without checks, and
        /// no exception is caught here, so a string with more than three parts indexes past
        /// _segments.
        /// </summary>
        private static void TimeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var timeControl = dependencyObject as TimePicker;
            var time = e.NewValue as string;
            var separators = new[] {':', ' '};
            if (time != null && timeControl != null)
            {
                var i = 0;
                foreach (var part in time.Split(separators))
                {
                    timeControl._segments[i].Text = part;
                    i++;
                }
            }
        }

        /// <summary>
        /// Only the checked part changes; if none is checked, Time is still rebuilt from the
        /// current blocks. Text that isn't an integer makes int.Parse throw, which is logged and
        /// leaves Time as it was.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (HrBtn.IsChecked == true)
                {
                    int Hour = int.Parse(HrTxt.Text);
                    // Wraps only at exactly 23: 23 becomes 0 and 9 becomes 10, and hours are
                    // written without padding.
                    if (Hour == 23)
                    {
                        Hour = 0;
                    }
                    else
                    {
                        Hour++;
                    }
                    HrTxt.Text = Hour.ToString();
                }
                else if (MinBtn.IsChecked == true)
                {
                    int Min = int.Parse(MinTxt.Text);
                    if (Min == 59)
                    {
                        // Setting -1 lets the shared increment land on 0, so 59 becomes "00"; 7
                        // becomes "08" through the one-digit padding below.
                        Min = -1;
                    }
                    Min++;
                    if (Min.ToString().Length == 1)
                        MinTxt.Text = "0" + Min.ToString();
                    else
                        MinTxt.Text = Min.ToString();
                }
                else if (SecBtn.IsChecked == true)
                {
                    int Sec = int.Parse(SecTxt.Text);
                    if (Sec == 59)
                    {
                        Sec = -1;
                    }
                    Sec++;
                    if (Sec.ToString().Length == 1)
                        SecTxt.Text = "0" + Sec.ToString();
                    else
                        SecTxt.Text = Sec.ToString();
                }
                // Hour 9, minute 05 and second 30 give "9:05:30".
                Time = string.Format("{0}:{1}:{2}", HrTxt.Text, MinTxt.Text, SecTxt.Text);
            }
            catch (Exception exc)
            {
                Log.Instance.Log(NLog.LogLevel.Error, exc, exc.Message);
            }
        }

        /// <summary>
        /// Mirrors Button_Click downwards, wrapping hours from 0 to 23 and minutes and seconds from
        /// 0 to 59.
        /// </summary>
        private void btn2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (HrBtn.IsChecked == true)
                {
                    int Hour = int.Parse(HrTxt.Text);
                    if (Hour == 0)
                    {
                        Hour = 23;

                    }
                    else
                    {
                        Hour--;
                    }
                    HrTxt.Text = Hour.ToString();
                }
                else if (MinBtn.IsChecked == true)
                {
                    int Min = int.Parse(MinTxt.Text);
                    if (Min == 0)
                    {
                        // Setting 60 lets the shared decrement land on 59; 10 becomes "09" through
                        // the padding below.
                        Min = 60;
                    }
                    Min--;
                    if (Min.ToString().Length == 1)
                        MinTxt.Text = "0" + Min.ToString();
                    else
                        MinTxt.Text = Min.ToString();
                }

                else if (SecBtn.IsChecked == true)
                {
                    int Sec = int.Parse(SecTxt.Text);
                    if (Sec == 0)
                    {
                        Sec = 60;
                    }
                    Sec--;
                    if (Sec.ToString().Length == 1)
                        SecTxt.Text = "0" + Sec.ToString();
                    else
                        SecTxt.Text = Sec.ToString();
                }
                Time = string.Format("{0}:{1}:{2}", HrTxt.Text, MinTxt.Text, SecTxt.Text);

            }
            catch (Exception exc)
            {
                Log.Instance.Log(NLog.LogLevel.Error, exc, exc.Message);
            }

        }

    }
}
