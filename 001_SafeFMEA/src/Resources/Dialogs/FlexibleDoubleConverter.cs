/*
 * Converts doubles for CsvHelper, writing them with a configurable format string and parsing them
 * after turning commas into the culture's decimal separator, with other values or unparsable text
 * handed to the default converter.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using System;
using System.Globalization;

namespace SafeFMEA.Resources.Dialogs
{
    public class FlexibleDoubleConverter : DefaultTypeConverter
    {
        /// <summary>
        /// The default G4 keeps four significant digits, so 3.14159 is written as "3.142".
        /// </summary>
        public string Format { get; set; } = "G4";

        public FlexibleDoubleConverter() { }

        public FlexibleDoubleConverter(string format)
        {
            Format = format;
        }

        public override string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
        {
            if (value is double d)
            {
                var culture = memberMapData.TypeConverterOptions.CultureInfo ?? CultureInfo.InvariantCulture;
                return d.ToString(Format, culture);
            }
            return base.ConvertToString(value, row, memberMapData);
        }

        public override object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            // With invariant culture, "1,5" becomes "1.5" and parses as 1.5, while "1,234.5"
            // becomes "1.234.5" and fails.
            var culture = memberMapData.TypeConverterOptions.CultureInfo ?? CultureInfo.InvariantCulture;

            // Klammert italienische Komma-Dezimalkommas ab:
            if (double.TryParse(text.Replace(",", culture.NumberFormat.NumberDecimalSeparator), NumberStyles.Float, culture, out var result))
                return result;

            return base.ConvertFromString(text, row, memberMapData);
        }
    }
}
