// Stand-in for the engine's number formatting in Quasar.Global: appends whole numbers to a
// StringBuilder digit by digit, optionally with thousands separators.
using System.Text;

namespace Quasar.Global
{
    public enum AppendNumberOptions
    {
        None = 0,
        AddSeparators = 1
    }

    public static class StringBuilderExtensions
    {
        public static StringBuilder AppendNumber(this StringBuilder builder, long number)
        {
            return AppendNumber(builder, number, AppendNumberOptions.None);
        }

        /// <summary>Appends the number in decimal; AddSeparators puts a comma between groups of three digits (12,345).</summary>
        public static StringBuilder AppendNumber(this StringBuilder builder, long number, AppendNumberOptions options)
        {
            ulong value;
            if (number < 0)
            {
                builder.Append('-');
                value = (ulong)(-(number + 1)) + 1;
            }
            else
            {
                value = (ulong)number;
            }

            ulong divisor = 1;
            int digits = 1;
            while (value / divisor >= 10)
            {
                divisor *= 10;
                digits++;
            }

            while (divisor > 0)
            {
                builder.Append((char)('0' + (int)(value / divisor % 10)));
                digits--;
                if (options == AppendNumberOptions.AddSeparators && digits > 0 && digits % 3 == 0)
                    builder.Append(',');
                divisor /= 10;
            }
            return builder;
        }
    }
}
