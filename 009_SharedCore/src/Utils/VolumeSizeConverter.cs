/*
 * Converts sizes between VolumeSizeUnit units by treating each unit's numeric enum value as its
 * size, so the ratio of two values is the conversion factor. All the named helpers go through
 * Convert with Byte at one end, and results are unrounded doubles.
 */
using Dravelin.SharedCore.Common;

namespace Dravelin.SharedCore.Utils
{
    public static class VolumeSizeConverter
    {
        public static double Convert(double size, VolumeSizeUnit from, VolumeSizeUnit to)
        {
            // A larger target unit divides and a smaller one multiplies; e.g. converting 3 from a
            // unit valued u to one valued 4u gives 0.75, and back gives 3. Equal units return size
            // unchanged.
            if (from < to)
            {
                return size / ((double)to / (double)from);
            }
            else if (from > to)
            {
                return size * (double)from / (double)to; 
            }

            return size;
        }

        public static double ConvertBytes(double size, VolumeSizeUnit to)
        {
            return Convert(size, VolumeSizeUnit.Byte, to);
        }

        public static double ConvertToBytes(double size, VolumeSizeUnit from)
        {
            return Convert(size, from, VolumeSizeUnit.Byte);
        }

        public static double ConvertToKilobytes(double size)
        {
            return ConvertBytes(size, VolumeSizeUnit.Kilobyte);
        }

        public static double ConvertToMegabytes(double size)
        {
            return ConvertBytes(size, VolumeSizeUnit.Megabyte);
        }

        public static double ConvertToGigabytes(double size)
        {
            return ConvertBytes(size, VolumeSizeUnit.Gigabyte);
        }

        public static double ConvertKilobytesToBytes(double size)
        {
            return ConvertToBytes(size, VolumeSizeUnit.Kilobyte);
        }

        public static double ConvertMegabytesToBytes(double size)
        {
            return ConvertToBytes(size, VolumeSizeUnit.Megabyte);
        }

        public static double ConvertGigabytesToBytes(double size)
        {
            return ConvertToBytes(size, VolumeSizeUnit.Gigabyte);
        }
    }
}
