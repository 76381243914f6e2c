using System;
using System.Globalization;
using System.Text;

namespace selmcrmi
{
    /// <summary>
    /// Working hours as text: for each of the 7 days (0 = Sunday) a hex mask of its 24 hours
    /// (bit h = hour h), each followed by a comma, e.g. "1fe00,1fe00,1fe00,1fe00,1fe00,0,0,".
    /// Missing or unreadable days have no working hour.
    /// </summary>
    public class NormalOpTimeEncoder
    {
        private int[] days = new int[7];

        public NormalOpTimeEncoder(string encoded)
        {
            string[] parts = (encoded ?? "").Split(',');
            for (int day = 0; day < 7 && day < parts.Length; day++)
                int.TryParse(parts[day].Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out days[day]);
        }

        public bool this[int day, int hour]
        {
            get { return (days[day] & (1 << hour)) != 0; }
            set
            {
                if (value)
                    days[day] |= 1 << hour;
                else
                    days[day] &= ~(1 << hour);
            }
        }

        public override string ToString()
        {
            StringBuilder encoded = new StringBuilder();
            foreach (int day in days)
                encoded.Append(day.ToString("x", CultureInfo.InvariantCulture)).Append(',');
            return encoded.ToString();
        }
    }
}
