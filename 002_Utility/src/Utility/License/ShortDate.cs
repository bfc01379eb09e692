/*
 * Holds a day, a zero-based month and a year, built either from today's date or from checked
 * numbers, and out-of-range numbers throw FormatException.
 */
using System;

namespace Utility.License
{
    public class ShortDate
    {
        public int Day;
        public int Month;
        public int Year;

        /// <summary>
        /// Unlike the numeric constructor, this stores the four-digit year.
        /// </summary>
        public ShortDate()
        {
            var dtNow = DateTime.Now;
            Day = dtNow.Date.Day;
            Month = dtNow.Month - 1;
            Year = dtNow.Year;
        }

        /// <exception cref="FormatException"></exception>
        public ShortDate(int dd, int mm, int yy, bool isDecrementRequired = true)
        {
            // Day is checked only against 0 to 31, not against the length of the month.
            if (dd >= 0 && dd <= 31)
            {
                Day = dd;
            }
            else
            {
                throw new FormatException(StringLookup.bx(-1712101482));
            }
            // With the decrement the month is given as 1 to 12 and stored zero-based, so 3 becomes
            // 2; without it, the value must already be 0 to 11.
            Month = isDecrementRequired ? mm - 1 : mm;
            if (Month < 0 || Month > 11)
            {
                throw new FormatException(StringLookup.bx(-1712101444));
            }

            if (yy >= 0 && yy <= 99)
            {
                Year = yy;
            }
            else
            {
                throw new FormatException(StringLookup.bx(-1712101472));
            }
        }

        public override String ToString()
        {
            return "" + Day + StringLookup.bx(-1712101433) + Month + StringLookup.bx(-1712101433) + Year;
        }
    }
}
