/*
 * Converts birth dates and timestamps to display text: an age with a Vietnamese suffix, two
 * date-string layouts in both directions, relative "time ago" labels, a Monday-or-Tuesday check
 * and a minutes:seconds clock. All methods are static and keep no state, and they read the local
 * clock through DateTime.Today or DateTime.Now. The two date formatters are inverses, so
 * converting a valid yyyy-MM-dd string to ddMMyyyy and back gives the input again.
 */
using System;
using System.Globalization;
using UnityEngine;

public class AgeCalculator
{
    public static string GetYearNumbers(string birthDay)
    {
        if (!string.IsNullOrEmpty(birthDay))
        {
            var culture = CultureInfo.InvariantCulture;
            DateTime dateNow = DateTime.Today;
            // Input must be exactly yyyy-MM-dd. Any other text makes ParseExact throw a
            // FormatException, unlike the TryParseExact calls in the formatters below.
            DateTime birthDate = DateTime.ParseExact(birthDay, "yyyy-MM-dd", culture);
            int age = dateNow.Year - birthDate.Year;

            // Subtracting years alone overcounts when this year's birthday is still ahead. For
            // someone born in June and checked in May, the year difference is 14, but
            // AddYears(-14) lands in May of the birth year, before the birth date, so the age
            // drops to 13.
            if (birthDate.Date > dateNow.AddYears(-age))
            {
                age--;
            }
            return age + " tuổi";
        }
        else
        {
            return "";
        } 
       
    }
    public static string TransToNewFormat(string birthday)
    {
        if (!string.IsNullOrEmpty(birthday))
        {
            var culture = CultureInfo.InvariantCulture;
            
            DateTime parsedDateTime;
            // Empty input, or input not strictly matching the layout, falls through to the
            // empty-string return.
            if (DateTime.TryParseExact(birthday, "yyyy-MM-dd", culture, DateTimeStyles.None, out parsedDateTime))
            {
                return parsedDateTime.ToString("ddMMyyyy");
            }
        }
        return "";
    }
    public static string ReturnStandardFormat(string newDate)
    {
        if (!string.IsNullOrEmpty(newDate))
        {
            var culture = CultureInfo.InvariantCulture;

            DateTime parsedDate;
            if (DateTime.TryParseExact(newDate, "ddMMyyyy", culture, DateTimeStyles.None, out parsedDate))
            {
                return parsedDate.ToString("yyyy-MM-dd");
            }

        }
        return "";
    }
    public static string DisplayTimeAgo(double time)
    {
        // The value is milliseconds after the Unix epoch, built with no time zone and compared
        // with local midnight today. Any moment after today's midnight therefore gives a negative
        // span and an empty result.
        DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0).AddMilliseconds(time);
        TimeSpan span = DateTime.Today - dt;
        if (span < TimeSpan.Zero)
        {
            return "";
        }
        // Adding the span to DateTime.MinValue turns it into calendar years, months and days
        // counted from January of year 1, and the minus-one steps give elapsed units. A 40-day
        // span lands on 10 February, giving 0 years, 1 month and 9 days, so the label is "1 tháng
        // trước".
        DateTime diff = DateTime.MinValue + span;
        int y = diff.Year - 1;
        int m = diff.Month - 1;
        int d = diff.Day - 1;
        int hh = span.Hours;
        int mm = span.Minutes;
        int ss = span.Seconds;
        string str = "";
        // Only the largest non-zero unit is reported. A span under one second yields the empty
        // string.
        if (y > 0)
        {
            return str = string.Format("{0} năm trước", y);
        }
        if (m > 0)
        {
            return str = string.Format("{0} tháng trước", m);
        }

        if (d > 0)
        {
            return str = string.Format("{0} ngày trước", d);
        }

        if (hh > 0)
        {
            return str = string.Format("{0} giờ trước", hh);
        }

        if (mm > 0)
        {
            return str = string.Format("{0} phút trước", mm);
        }

        if (ss > 0)
        {
            return str = string.Format("{0} giây trước", ss);
        }
        return str;
    }
    public static string DisplayTimeAgo(string time)
    {
        string str = "";
        DateTime dt;
        // TryParse uses the current culture. Unlike the double overload, this one measures against
        // DateTime.Now, so times earlier today give hours, minutes or seconds.
        if (!string.IsNullOrEmpty(time) && DateTime.TryParse(time, out dt))
        {

            TimeSpan span = DateTime.Now - dt;
            if (span < TimeSpan.Zero)
            {
                return str;
            }
            DateTime diff = DateTime.MinValue + span;
            int y = diff.Year - 1;
            int m = diff.Month - 1;
            int d = diff.Day - 1;
            int hh = span.Hours;
            int mm = span.Minutes;
            int ss = span.Seconds;
            
            if (y > 0)
            {
                return str = string.Format("{0} năm trước", y);
            }

            if (m > 0)
            {
                return str = string.Format("{0} tháng trước", m);
            }

            if (d > 0)
            {
                return str = string.Format("{0} ngày trước", d);
            }

            if (hh > 0)
            {
                return str = string.Format("{0} giờ trước", hh);
            }

            if (mm > 0)
            {
                return str = string.Format("{0} phút trước", mm);
            }

            if (ss > 0)
            {
                return str = string.Format("{0} giây trước", ss);
            }
        }
        return str;
    }
    public static bool IsNewWeek()
    {
        DayOfWeek dayOfWeek = DateTime.Today.DayOfWeek;
        // Uses the local date.
        if(dayOfWeek == DayOfWeek.Monday || dayOfWeek == DayOfWeek.Tuesday)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public static string DisplayTime(float timeToDisplay)
    {
        // Example: 125.7 gives 2 minutes and 5 seconds, printed "02:05". An input of 6000 prints
        // "100:00", since the 00 format only pads.
        float minutes = Mathf.FloorToInt(timeToDisplay / 60);
        float seconds = Mathf.FloorToInt(timeToDisplay % 60);
        return string.Format("{0:00}:{1:00}", minutes, seconds);
    }
}
