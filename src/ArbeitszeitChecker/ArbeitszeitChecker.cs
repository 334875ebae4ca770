/*
 * Keeps a list of check-in/check-out stamps, stores it as semicolon-separated lines, and groups it
 * into per-day totals for display. timeStampManager is a lazily created single instance. On the
 * first getInstance it loads the list through CSVHandle from the path in settingsData, and save
 * writes the whole list back. Callers ask it for a month and year: it either filters and sorts the
 * stamps into a timeStampIterator, or folds each calendar day's stamps into one workDay inside a
 * workDayIterator. A stamp whose end equals DateTime(0) is an open check-in and counts as zero
 * work time.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace ArbeitszeitChecker
{
    /// <summary>
    /// Reads and writes the stamp file at the path given to the constructor; the path is the only
    /// state kept between calls.
    /// </summary>
    class CSVHandle
    {
        private String m_filename;

        public CSVHandle(String filename)
        {
            m_filename = filename;
         }

        /// <summary>
        /// Parses each line as day.month.year;hour:minute;end, where end is hour:minute or empty.
        /// Reading stops at the first empty line, so any lines after it are not loaded. The end
        /// time reuses the date of the start field, so a stamp always starts and ends on the same
        /// day. Only a missing file is caught: a message is shown and an empty list is returned. A
        /// malformed line throws out of this method.
        /// </summary>
        public  List<timeStamp> loadCSV()
        {
            List<timeStamp> timeStanps;
            try
            {
                timeStanps = new List<timeStamp>();
                // Get CSV Data, and separate all lines (new data)

                String[] lines = System.IO.File.ReadAllLines(m_filename);

                foreach (String line in lines)
                {
                    if (line.Length == 0)
                        break;

                    //"13.09.2020;15:29;0"
                    String[] lineArray = line.Split(';');     

                    String[] line1DateArray = lineArray[0].Split('.');
                    String[] line1TimeArray = lineArray[1].Split(':');

                    DateTime startTime = new DateTime(Int32.Parse(line1DateArray[2]), Int32.Parse(line1DateArray[1]), Int32.Parse(line1DateArray[0]), Int32.Parse(line1TimeArray[0]), Int32.Parse(line1TimeArray[1]), 0);

                    DateTime endTime;
                    // An empty third field means the stamp is still checked in; DateTime(0) is the
                    // marker that isSetTimeOut tests for.
                    if (lineArray[2].Length != 0)
                    {
                        String[] line2TimeArray = lineArray[2].Split(':');
                        endTime = new DateTime(Int32.Parse(line1DateArray[2]), Int32.Parse(line1DateArray[1]), Int32.Parse(line1DateArray[0]), Int32.Parse(line2TimeArray[0]), Int32.Parse(line2TimeArray[1]), 0);
                    }
                    else
                    {
                        endTime = new DateTime(0);
                    }

                    timeStanps.Add(new timeStamp(startTime, endTime));
                }


                return timeStanps;
            }
            catch (FileNotFoundException f)
            {
                MessageBox.Show("File not found error:" + f.Message);
            }
            return new List<timeStamp>();
        }

        /// <summary>
        /// Replaces the whole file with the given list. Numbers are written without zero padding,
        /// so 9:05 becomes "9:5", which Int32.Parse in loadCSV still reads correctly. An open stamp
        /// ends with a bare ';', which loadCSV turns back into DateTime(0).
        /// </summary>
        public void saveCSV(List<timeStamp> timeStamps)
        {
            // Write all data, one line per stamp, the end stays empty while checked in
            List<String> lines = new List<String>();

            foreach (timeStamp stamp in timeStamps)
            {
                //"13.9.2020;15:29;17:2" or "13.9.2020;15:29;"
                String line = stamp.m_timeIn.Day + "." + stamp.m_timeIn.Month + "." + stamp.m_timeIn.Year + ";" + stamp.m_timeIn.Hour + ":" + stamp.m_timeIn.Minute + ";";
                if (stamp.isSetTimeOut())
                    line += stamp.m_timeOut.Hour + ":" + stamp.m_timeOut.Minute;
                lines.Add(line);
            }

            System.IO.File.WriteAllLines(m_filename, lines);
        }
    }

    /// <summary>
    /// One work interval; m_timeOut holds DateTime(0) while the interval is still open.
    /// </summary>
    public class timeStamp
    {
        // 1. timeIn is smaller then timeOut
        // 2. if check in -> time out is set to 0 / check in with timeOut 0 allowed

        public DateTime m_timeIn { get; set; }
        public DateTime m_timeOut { get; set; }

        //constructor for checkIn
        public timeStamp(DateTime timeIn)
        {
            m_timeIn = timeIn;
            m_timeOut = new DateTime(0);
        }

        //headless constructor for check
        public timeStamp(DateTime timeIn, DateTime timeOut)
        {
            m_timeIn = timeIn;
            m_timeOut = timeOut;
        }

        /// <summary>
        /// Returns false only for the DateTime(0) marker, whose binary form is 0.
        /// </summary>
        public bool isSetTimeOut()
        {
            if (m_timeOut.ToBinary() == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Open stamps count as zero; otherwise the result is end minus start, e.g. 8:10 to 12:40
        /// gives 4:30.
        /// </summary>
        public virtual TimeSpan getWorkTime()
        {
            if (!isSetTimeOut())
            {
                return new TimeSpan(0, 0, 0);
            }
            return m_timeOut.Subtract(m_timeIn);
        }

        /// <summary>
        /// Same span as getWorkTime, rounded to a quarter hour, e.g. 4:38 becomes 4:45.
        /// </summary>
        public virtual TimeSpan getWorkTimeRound()
        {
            if (!isSetTimeOut())
            {
                return new TimeSpan(0, 0, 0);
            }
            TimeSpan workTime = m_timeOut.Subtract(m_timeIn);
            return getRoundedValue(workTime);
        }

        /// <summary>
        /// Rounds the minute part to a quarter hour: 0–7 minutes past a quarter round down, 8–14
        /// round up, e.g. 1:07 → 1:00, 1:08 → 1:15, 1:53 → 2:00. Only the Hours and Minutes
        /// components are used, so days and seconds of the span are dropped. A negative span
        /// matches no branch and keeps its minutes.
        /// </summary>
        protected TimeSpan getRoundedValue(TimeSpan unroundedTime)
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
    }

    /// <summary>
    /// Forward-only cursor over a copy of the given list, so later changes to the source list do
    /// not affect it. The index starts at 0, and getData is valid only while isEnd is false.
    /// </summary>
    public class timeStampIterator
    {
        private List<timeStamp> m_TimeStamps;
        private int index;
        public timeStampIterator(List<timeStamp> stamps)
        {
            m_TimeStamps = new List<timeStamp>(stamps);
        }
        public void next()
        {
            index++;
        }
        public bool isEnd()
        {
            if (m_TimeStamps.Count <= index)
                return true;
            else
                return false;
        }
        public timeStamp getData()
        {
            return m_TimeStamps[index];
        }
    }

    /// <summary>
    /// Single shared store of all stamps; every window reads and changes the same in-memory list.
    /// </summary>
    public class timeStampManager
    {
        // Singelton

        public const string m_filename = @"./workTime.csv";
        private static timeStampManager m_instance;
        private List<timeStamp> m_timeStampList;

        private timeStampManager() { }

        /// <summary>
        /// The first call creates the instance and loads the file. Later calls return the same
        /// object without reading the file again.
        /// </summary>
        public static timeStampManager getInstance()
        {
            if (m_instance == null)
            {
                m_instance = new timeStampManager();
                m_instance.m_timeStampList = new List<timeStamp>();
                CSVHandle handle = new CSVHandle(settingsData.getInstance().mFilepath);
                m_instance.addTimeStampList(handle.loadCSV());
            }
            return m_instance;
        }


        //functions

        public void save()
        {
            // Writes the full list, including any open stamp, to the configured path.
            CSVHandle handle = new CSVHandle(settingsData.getInstance().mFilepath);
            handle.saveCSV(this.m_timeStampList);
        }

        public void addTimeStamp(timeStamp stamp)
        {
            m_timeStampList.Add(stamp);
        }

        public void addTimeStampList(List<timeStamp> timeStampList)
        {
            m_timeStampList.AddRange(timeStampList);
        }

        /// <summary>
        /// Keeps the stamps whose start lies in the given month and year. When sorted is true, a
        /// bubble sort on the full start time puts them in chronological order; getWorkDayIterator
        /// depends on that order.
        /// </summary>
        public timeStampIterator getTimeStampIterator(int month, int year, bool sorted=true)
        {
            List<timeStamp> timeStampListByMonthAndYear = new List<timeStamp>();
            foreach (timeStamp stamp in m_timeStampList)
            {
                if (stamp.m_timeIn.Month == month)
                {
                    if (stamp.m_timeIn.Year == year)
                    {
                        timeStampListByMonthAndYear.Add(stamp);
                    }
                }
            }
            ///sort the data
            if (sorted)
            {
                timeStamp buffer;
                for (int i = 0; i < timeStampListByMonthAndYear.Count; i++)
                {
                    for (int j = 0; j < timeStampListByMonthAndYear.Count - 1; j++)
                    {
                        if (timeStampListByMonthAndYear[j].m_timeIn.CompareTo(timeStampListByMonthAndYear[j + 1].m_timeIn) > 0)
                        {
                            buffer = timeStampListByMonthAndYear[j];
                            timeStampListByMonthAndYear[j] = timeStampListByMonthAndYear[j + 1];
                            timeStampListByMonthAndYear[j + 1] = buffer;
                        }
                    }
                }
            }
            return new timeStampIterator(timeStampListByMonthAndYear);
        }
        
        /// <summary>
        /// Walks the month's stamps in start order and starts a new group each time the day of
        /// month changes; each group becomes one workDay. Example: on the 3rd 8:00–12:00 and
        /// 12:30–16:00, plus the 4th 9:00–17:00, give two workDays.
        /// </summary>
        public workDayIterator getWorkDayIterator(int month, int year)
        {
            List<workDay> workDayList = new List<workDay>();
            List<timeStamp> tsOfOneDay = new List<timeStamp>();
            int currentDay = -1;

            timeStampIterator iterator = getTimeStampIterator(month, year);

            while (!iterator.isEnd())
            {
                timeStamp stamp = iterator.getData();
                if(currentDay != stamp.m_timeIn.Day)
                {
                    // The starting value -1 keeps the first stamp from emitting an empty day.
                    // getWorkDay copies only DateTime values into the new workDay, so clearing and
                    // reusing tsOfOneDay afterwards leaves the added day unchanged.
                    if (currentDay != -1)
                    {
                        // adds the work day
                        workDayList.Add(workDay.getWorkDay(tsOfOneDay));
                        //clears list for the new day
                        tsOfOneDay.Clear(); //clears list
                    }
                    currentDay = stamp.m_timeIn.Day;
                }
                //adds current stamp to list
                tsOfOneDay.Add(stamp);
                iterator.next();
            }
            // The last day is never followed by a change of day, so it is closed here.
            if (tsOfOneDay.Count > 0)
                workDayList.Add(workDay.getWorkDay(tsOfOneDay));


            return new workDayIterator(workDayList);
        }

        /// <summary>
        /// True means the next action is a check-in: the list is empty, or its last entry has an
        /// end time. "Last" follows list order (load order, then additions), not start time.
        /// </summary>
        public bool isCheckInOrOut()
        {
            if (m_timeStampList.Count == 0)
                return true;
            timeStamp timestamp = m_timeStampList[m_timeStampList.Count-1];
            if (timestamp.m_timeOut.Ticks == 0)
                return false;
            else
                return true;
        }

        public timeStamp getTimeStamp(int index)
        {
            return m_timeStampList[index];
        }

        public int count()
        {
            return m_timeStampList.Count;
        }

        public timeStamp getFirstElement()
        {
            return m_timeStampList[0];
        }

        /// <summary>
        /// Last entry in list order; throws on an empty list.
        /// </summary>
        public timeStamp getLastElement()
        {
            return getTimeStamp(count() - 1);
        }

        /// <summary>
        /// Distinct start years in order of first appearance, unsorted; no stamps gives an empty
        /// list.
        /// </summary>
        public List<Int32> getAvaiableYears()
        {
            List<Int32> years = new List<Int32>();
            bool doOnce;
            foreach (timeStamp timestamp in m_timeStampList)
            {
                doOnce = false;
                foreach (Int32 year in years)
                {
                    if (year == timestamp.m_timeIn.Year)
                    {
                        doOnce = true;
                        break;
                    }
                }
                if (!doOnce)
                {
                    years.Add(timestamp.m_timeIn.Year);
                }
            }
            return years;
        }
    }

    /// <summary>
    /// One calendar day: m_timeIn is the first start, m_timeOut is the last end, and m_pause is the
    /// time between stamps, which the overrides subtract.
    /// </summary>
    public class workDay : timeStamp // works based on timestamps
    // works the same as a timestamp but does this for a fullday
    // timeStart of the day and timeEnd of the day and the rest in between
    {

        public TimeSpan m_pause { get; set; }

        public workDay(DateTime timeIn):base(timeIn) {
            m_pause = new TimeSpan(0);
        }

        public workDay(DateTime timeIn, DateTime timeOut) : base(timeIn, timeOut)
        {
            m_pause = new TimeSpan(0);
        }

        public workDay(DateTime timeIn,TimeSpan pause):base(timeIn)
        {
            m_pause = pause;
        }

        public workDay(DateTime timeIn, DateTime timeOut , TimeSpan pause) : base(timeIn, timeOut)
        {
            m_pause = pause;
        }
        
        /// <summary>
        /// Needs at least one stamp, because index 0 is read unchecked. Sorts the caller's list in
        /// place by start hour only, so stamps within the same hour keep their incoming order.
        /// Example: 8:00–12:00 and 12:30–16:00 give start 8:00, end 16:00 and pause 0:30.
        /// </summary>
        public static workDay getWorkDay(List<timeStamp> timeStampsOfTheDay)
        {
            // sort the timestamps by time (hour)
            timeStamp buffer;
            for (int i = 0; i < timeStampsOfTheDay.Count; i++)
            {
                for (int j = 0; j < timeStampsOfTheDay.Count - 1; j++)
                {
                    if (timeStampsOfTheDay[j].m_timeIn.Hour > timeStampsOfTheDay[j + 1].m_timeIn.Hour)
                    {
                        buffer = timeStampsOfTheDay[j];
                        timeStampsOfTheDay[j] = timeStampsOfTheDay[j + 1];
                        timeStampsOfTheDay[j + 1] = buffer;
                    }
                }
            }

            DateTime dayTimeStart = timeStampsOfTheDay[0].m_timeIn;
            // If the last stamp is still open, its end is DateTime(0), so the whole day reports
            // zero work time.
            DateTime dayTimeEnd = timeStampsOfTheDay[timeStampsOfTheDay.Count-1].m_timeOut;
            TimeSpan daypause = new TimeSpan();
            for (int i = 0; i < timeStampsOfTheDay.Count-1; i++)
            {
                // Gaps add up across the day, e.g. gaps of 0:30 and 0:15 give a 0:45 pause.
                TimeSpan pauseBetweenStamps = timeStampsOfTheDay[i + 1].m_timeIn.Subtract(timeStampsOfTheDay[i].m_timeOut);
                daypause = daypause.Add(pauseBetweenStamps);
            }

            return new workDay(dayTimeStart, dayTimeEnd, daypause);
        }

        /// <summary>
        /// First start to last end minus the pause: 8:00 to 16:00 with 0:30 pause gives 7:30.
        /// </summary>
        public override TimeSpan getWorkTime()
        {
            if (!isSetTimeOut())
            {
                return default(TimeSpan);
            }

            TimeSpan workTime = m_timeOut.Subtract(m_timeIn);
            workTime = workTime.Subtract(m_pause);

            return workTime;
        }

        /// <summary>
        /// Rounding comes after the pause is subtracted, so a net 7:38 becomes 7:45.
        /// </summary>
        public override TimeSpan getWorkTimeRound()
        {
            if (!isSetTimeOut())
            {
                return default(TimeSpan);
            }

            TimeSpan workTime = m_timeOut.Subtract(m_timeIn);
            workTime = workTime.Subtract(m_pause);

            workTime = getRoundedValue(workTime);

            return workTime;
        }
    }

    /// <summary>
    /// Same forward-only cursor as timeStampIterator, over a copy of the workDay list.
    /// </summary>
    public class workDayIterator
    {
        private List<workDay> m_workDays;
        private int index;
        public workDayIterator(List<workDay> days)
        {
            m_workDays = new List<workDay>(days);
        }
        public void next()
        {
            index++;
        }
        public bool isEnd()
        {
            if (m_workDays.Count <= index)
                return true;
            else
                return false;
        }
        public workDay getData()
        {
            return m_workDays[index];
        }
    }
}
