/*
 * Turns a kilobyte count into display parts: a whole number, fractional digits and a unit from KB
 * to PB. The count is divided by 1024 until it falls below 1024, moving up one unit each time, and
 * the fraction comes from the exact quotient.
 */
using System;

namespace UI.Main.Home.Setting
{
    public struct DisplayStruct
    {
        public string integerSection;
        public string decimalSection;
        public string unitSection;

        private static string[] UNIT        = {"KB", "MB", "GB", "TB", "PB"};
        private const  int      UNIT_NUM    = 1024;

        public static DisplayStruct GetDisplayStructFromKByte(Int64 kbyteNum, int decimalDigit)
        {
            var kind = new DisplayStruct();
            kind.integerSection = kbyteNum.ToString();
            kind.unitSection    = UNIT[0];
            kind.decimalSection = Convert.ToDouble(kbyteNum).ToString("f" + decimalDigit);
            Int64 displayNum = kbyteNum;
            Int64 radix      = 1;
            int   unit       = 0;
            // Example: 1536 with decimalDigit 2 loops once, giving integer "1", unit "MB" and
            // 1536/1024 = 1.5, formatted as "1.50".
            while (displayNum >= 1024)
            {
                displayNum /= 1024;
                radix = UNIT_NUM * radix;
                kind.integerSection = displayNum.ToString();
                kind.unitSection    = UNIT[++unit];
                kind.decimalSection = Convert.ToDouble(kbyteNum * 1.0 / radix).ToString("f" + decimalDigit);
            }

            // Splits on the current culture's separator, which ToString also used; with
            // decimalDigit 0 there is no separator, so the fraction is empty.
            var parts = kind.decimalSection.Split(new[] { System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator }, StringSplitOptions.None);
            kind.decimalSection = parts.Length > 1 ? parts[1] : string.Empty;
            return kind;
        }
    }
}
