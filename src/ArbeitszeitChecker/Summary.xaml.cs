/*
 * Lists the stamps of a chosen month and year, either one row per stamp or one row per workDay.
 * Durations appear as hours:minutes or as decimal hours. Each change of month, year, view or
 * number format is stored in a field and then rebuilds the whole list through updateList.
 * updateList takes a fresh iterator from timeStampManager and turns each element into a ListItem
 * of display strings. The constructor fills the list once for the current month and year, in
 * per-stamp, hours:minutes mode.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ArbeitszeitChecker
{
    /// <summary>
    /// Interaktionslogik für Summary.xaml
    /// </summary>

    public partial class Summary : Window
    {
        #region ListItem
        /// <summary>
        /// One row in the list; every column is a preformatted string.
        /// </summary>
        public class ListItem
        {
            public String day { get; set; }
            public String startTime { get; set; }
            public String endTime { get; set; }
            public String rest { get; set; }
            public String duration { get; set; }
            public String durationRounded { get; set; }
        }
#endregion

        /// <summary>
        /// Display choices read by updateList: decimal or hours:minutes, day rows or stamp rows,
        /// and the month (1–12) and year to show.
        /// </summary>
        bool m_isDecimal;
        bool m_isDayBased;
        int m_monthSelected;
        int m_yearSelected;

        public Summary()
        {
            
            InitializeComponent();

            //Set default value when the window gets opened
            m_MonthComboBox.SelectedIndex = DateTime.Now.Month - 1;
            // The combo index is zero-based, so January is index 0 and month 1.
            m_monthSelected = DateTime.Now.Month;

            // Read avaiable years and fill the combobox
            List<Int32> years = timeStampManager.getInstance().getAvaiableYears();
            m_YearComboBox.ItemsSource = years;
            // Picks the last year that getAvaiableYears returned, i.e. the last newly seen year in
            // list order. With no stamps the index is -1, which leaves nothing selected.
            m_YearComboBox.SelectedIndex = years.Count - 1; // select the newer year
            // The first fill uses the current year, whatever item the year combo box shows.
            m_yearSelected = DateTime.Now.Year;
            //Set default value when the window gets opened


            //fill the list the first time
            List<ListItem> timeList = new List<ListItem>();
            ListItem item;

            timeStampIterator iterator = timeStampManager.getInstance().getTimeStampIterator(m_monthSelected, m_yearSelected);
            timeStamp stamp;
            while (!iterator.isEnd())
            {
                stamp = iterator.getData();
                item = convertTimeStampToListItem(stamp, m_isDecimal);
                timeList.Add(item);
                iterator.next();
            }
            m_TimeList.ItemsSource = timeList;


        }
        /// <summary>
        /// Formats one stamp as a row. Rest is always "0", since a single stamp has no pause. Times
        /// are not zero-padded, so 9:05 shows as "9:5". In decimal mode the minutes become
        /// fractions of an hour, e.g. 7:45 → 7.75, printed in the current culture's number format.
        /// </summary>
        private ListItem convertTimeStampToListItem(timeStamp stamp, bool isDezimal)
        {
            String day = stamp.m_timeIn.Day + "." + stamp.m_timeIn.Month + "." + stamp.m_timeIn.Year;
            String startTime = stamp.m_timeIn.Hour + ":" + stamp.m_timeIn.Minute;
            String endTime;
            // A zero-tick end marks an open stamp and shows as an empty cell; its duration then
            // shows as 0:0.
            if (stamp.m_timeOut.Ticks != 0)
                endTime = stamp.m_timeOut.Hour + ":" + stamp.m_timeOut.Minute;
            else
                endTime = "";

            TimeSpan timeSpan = stamp.getWorkTime();
            String duration="";
            String roundedTimeDuration = "";

            // Uses this window's own copy of the quarter-hour rule, which matches
            // timeStamp.getRoundedValue line for line.
            TimeSpan durationRounded = getRoundedValue(timeSpan);
            if (isDezimal)
            {
                float value = timeSpan.Hours + timeSpan.Minutes / 60.0f;
                duration = value + "";

                value = durationRounded.Hours + durationRounded.Minutes / 60.0f;
                roundedTimeDuration = value + "";
            }
            else
            {
                duration = timeSpan.Hours + ":" + timeSpan.Minutes;
                roundedTimeDuration = durationRounded.Hours + ":" + durationRounded.Minutes;
            }

            return new ListItem { day = day , startTime = startTime, endTime = endTime, rest = "0", duration = duration, durationRounded=roundedTimeDuration };
        }

        #region convert

        
        /// <summary>
        /// Formats one workDay. Both durations come from the workDay, so the pause is already
        /// subtracted; the pause itself shows as hours:minutes.
        /// </summary>
        private ListItem convertWorkDayToListItem(workDay workTime, bool isDezimal)
        {
            String day = workTime.m_timeIn.Day + "." + workTime.m_timeIn.Month + "." + workTime.m_timeIn.Year;
            String startTime = workTime.m_timeIn.Hour + ":" + workTime.m_timeIn.Minute;
            String endTime;
            if (workTime.m_timeOut.Ticks != 0)
                endTime = workTime.m_timeOut.Hour + ":" + workTime.m_timeOut.Minute;
            else
                endTime = "";
            
            String duration="";
            String durationRound = "";

            TimeSpan durationTimeSpan = workTime.getWorkTime();

            TimeSpan durationRounded = workTime.getWorkTimeRound();

            if (isDezimal)
            {
                float value = durationTimeSpan.Hours + durationTimeSpan.Minutes / 60.0f;
                duration = value + "";

                value = durationRounded.Hours + durationRounded.Minutes / 60.0f;
                durationRound = value + "";
            }
            else
            {
                duration = durationTimeSpan.Hours + ":" + durationTimeSpan.Minutes;
                durationRound = durationRounded.Hours + ":" + durationRounded.Minutes;
            }

            String rest = workTime.m_pause.Hours + ":" + workTime.m_pause.Minutes;

            return new ListItem { day = day, startTime = startTime, endTime = endTime, rest = rest, duration = duration, durationRounded = durationRound };
        }

        /// <summary>
        /// Builds a row from separate start, end, pause and duration values and rounds the given
        /// duration. It reads the m_isDecimal field instead of taking the format as a parameter.
        /// </summary>
        private ListItem convertDay(DateTime startTime, DateTime endTime, TimeSpan rest, TimeSpan duration)
        {
            String day = startTime.Day + "." + startTime.Month + "." + startTime.Year;
            String sTime = startTime.Hour + ":" + startTime.Minute;
            String restTime = rest.Hours + ":" + rest.Minutes;
            String eTime;
            if (endTime.Ticks != 0)
                eTime = endTime.Hour + ":" + endTime.Minute;
            else
                eTime = "";
            String roundedTime;
            String timeDuration;

            TimeSpan roundedValue = getRoundedValue(duration);

            if (m_isDecimal)
            {
                float valueDuration = duration.Hours + duration.Minutes / 60.0f;
                float valueRounded = roundedValue.Hours + roundedValue.Minutes / 60.0f;
                timeDuration = valueDuration + "";
                roundedTime = valueRounded + "";
            }
            else
            {
                timeDuration = duration.Hours + ":" + duration.Minutes;
                roundedTime = roundedValue.Hours + ":" + roundedValue.Minutes;
            }

            return new ListItem { day = day,startTime = sTime, endTime = eTime, rest = restTime, duration = timeDuration, durationRounded = roundedTime };
        }
        #endregion

        /// <summary>
        /// Rounds the same way as timeStamp.getRoundedValue: 0–7 minutes past a quarter round down,
        /// 8–14 round up, and 53–59 carry into the next hour, e.g. 2:53 → 3:00.
        /// </summary>
        private TimeSpan getRoundedValue(TimeSpan unroundedTime)
        {
            //get the time value and round it to the options
            //(0 / 15 / 30 / 45) from 53minutes  it will already be the new hour
            //if taken 1 hour 52 minutes -> 1 hour 45 minutes
            int minutes = unroundedTime.Minutes;
            int hours = unroundedTime.Hours;

            if (minutes >= 0 && minutes < 15)
            {
                if (minutes >= 0 && minutes <= 7)
                {
                    minutes = 0;
                }
                else
                {
                    minutes = 15;
                }
            }
            else if (minutes >= 15 && minutes < 30)
            {
                if (minutes >= 15 && minutes <= 22)
                {
                    minutes = 15;
                }
                else
                {
                    minutes = 30;
                }
            }
            else if (minutes >= 30 && minutes < 45)
            {
                if (minutes >= 30 && minutes <= 37)
                {
                    minutes = 30;
                }
                else
                {
                    minutes = 45;
                }
            }
            else if (minutes >= 45 && minutes < 60)
            {
                if (minutes >= 45 && minutes <= 52)
                {
                    minutes = 45;
                }
                else
                {
                    minutes = 0;
                    hours++;
                }
            }
            return new TimeSpan(hours, minutes, 0);
        }

        /// <summary>
        /// Any sender other than the decimal button selects hours:minutes.
        /// </summary>
        private void DisplayViewChanged(object sender, RoutedEventArgs e)
        {
            RadioButton rB = sender as RadioButton;
            bool isChecked = false;
            if (rB == m_TimeRadioButton)
            {
                isChecked = false;
            } else if (rB == m_DecimalRadioButton)
            {
                isChecked = true;
            }
            m_isDecimal = isChecked;
            updateList();
        }
        /// <summary>
        /// The day view groups rows into workDays; any other sender gives one row per stamp.
        /// </summary>
        private void entriesChanged(object sender, RoutedEventArgs e)
        {
            RadioButton rB = sender as RadioButton;
            bool isChecked = false;
            if (rB == m_DayView)
            {
                isChecked = true;
            }
            else if (rB == m_EntriesView)
            {
                isChecked = false;
            }
            m_isDayBased = isChecked;
            updateList();
        }
        // updates the List
        private void monthChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            // Index 0 is January, so adding 1 gives the calendar month.
            m_monthSelected = comboBox.SelectedIndex + 1;
            updateList();
        }

        private void yearChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            int index = comboBox.SelectedIndex;
            List<Int32> comboList = comboBox.ItemsSource as List<Int32>;
            // The year list is the ItemsSource set in the constructor, so the selected index maps
            // directly to a year value.
            m_yearSelected = comboList[index];
            updateList();
        }

        /// <summary>
        /// Rebuilds the rows from the manager's current list each time, so stamps added in the main
        /// window after this window opened show up on the next change. Assigning a new list to
        /// ItemsSource refreshes the view.
        /// </summary>
        private void updateList()
        {
            //Fill in the ListView
            List<ListItem> timeList = new List<ListItem>();

            ListItem item;
            if (!m_isDayBased)
            {
                timeStampIterator iterator = timeStampManager.getInstance().getTimeStampIterator(m_monthSelected, m_yearSelected);
                while (!iterator.isEnd())
                {
                    item = convertTimeStampToListItem(iterator.getData(), m_isDecimal);
                    timeList.Add(item);
                    iterator.next();
                }
            }
            else
            {
                workDayIterator iterator = timeStampManager.getInstance().getWorkDayIterator(m_monthSelected, m_yearSelected);
                while (!iterator.isEnd())
                {
                    item = convertWorkDayToListItem(iterator.getData(), m_isDecimal);
                    timeList.Add(item);
                    iterator.next();
                }
            }
            m_TimeList.ItemsSource = timeList;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
