/*
 * Checks the model classes: CSV export of closed and open stamps, quarter-hour rounding of one
 * stamp's work time, and how workDay combines a day's stamps into start, end, pause and work time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace ArbeitszeitChecker.Tests
{
    public class ModelTests
    {
        [Fact]
        public void saveCSV_writesClosedAndOpenStamps()
        {
            String filename = Path.GetTempFileName();
            timeStamp open = new timeStamp(new DateTime(2020, 9, 14, 8, 5, 0));
            List<timeStamp> stamps = new List<timeStamp>
            {
                new timeStamp(new DateTime(2020, 9, 13, 15, 29, 0), new DateTime(2020, 9, 13, 17, 2, 0)),
                open
            };

            new CSVHandle(filename).saveCSV(stamps);

            // Dates and times are written without zero padding, and an open stamp leaves the out
            // column empty.
            Assert.Equal(new[] { "13.9.2020;15:29;17:2", "14.9.2020;8:5;" }, File.ReadAllLines(filename));
            Assert.Equal(TimeSpan.Zero, open.getWorkTime());
            File.Delete(filename);
        }

        /// <summary>
        /// The rows trace the rounding boundary: 2:07 rounds down to 2:00, 2:08 rounds up to 2:15,
        /// and 2:53 reaches 3:00.
        /// </summary>
        [Theory]
        [InlineData(7, 2, 0)]
        [InlineData(8, 2, 15)]
        [InlineData(22, 2, 15)]
        [InlineData(23, 2, 30)]
        [InlineData(37, 2, 30)]
        [InlineData(38, 2, 45)]
        [InlineData(52, 2, 45)]
        [InlineData(53, 3, 0)]
        public void getWorkTimeRound_roundsToQuarterHour(int minutes, int hoursRounded, int minutesRounded)
        {
            DateTime timeIn = new DateTime(2020, 9, 13, 8, 0, 0);
            timeStamp stamp = new timeStamp(timeIn, timeIn.AddHours(2).AddMinutes(minutes));

            Assert.Equal(new TimeSpan(hoursRounded, minutesRounded, 0), stamp.getWorkTimeRound());
        }

        [Fact]
        public void getWorkDay_sumsBreaksOfUnsortedStamps()
        {
            // The stamps are given out of order, and the expected start of 8:02 shows that the
            // earliest stamp is used.
            List<timeStamp> stamps = new List<timeStamp>
            {
                new timeStamp(new DateTime(2020, 9, 13, 12, 40, 0), new DateTime(2020, 9, 13, 17, 10, 0)),
                new timeStamp(new DateTime(2020, 9, 13, 8, 2, 0), new DateTime(2020, 9, 13, 12, 0, 0))
            };

            workDay day = workDay.getWorkDay(stamps);

            Assert.Equal(new DateTime(2020, 9, 13, 8, 2, 0), day.m_timeIn);
            Assert.Equal(new DateTime(2020, 9, 13, 17, 10, 0), day.m_timeOut);
            Assert.Equal(new TimeSpan(0, 40, 0), day.m_pause);
            // The span from 8:02 to 17:10 is 9:08, and subtracting the 40-minute gap between 12:00
            // and 12:40 gives 8:28, which rounds to 8:30.
            Assert.Equal(new TimeSpan(8, 28, 0), day.getWorkTime());
            Assert.Equal(new TimeSpan(8, 30, 0), day.getWorkTimeRound());
        }

        [Fact]
        public void getWorkDay_openLastStampHasNoWorkTime()
        {
            List<timeStamp> stamps = new List<timeStamp>
            {
                new timeStamp(new DateTime(2020, 9, 13, 8, 0, 0), new DateTime(2020, 9, 13, 12, 0, 0)),
                new timeStamp(new DateTime(2020, 9, 13, 13, 0, 0))
            };

            workDay day = workDay.getWorkDay(stamps);

            // A day whose last stamp has no time out counts as zero work time, even though a
            // closed stamp comes before it.
            Assert.Equal(TimeSpan.Zero, day.getWorkTime());
            Assert.Equal(TimeSpan.Zero, day.getWorkTimeRound());
        }
    }
}
