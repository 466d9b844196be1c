/*
 * Converts doubles for CsvHelper in both directions. Writing uses a configurable format string,
 * reading accepts a comma or a point as the decimal separator, and text that fails to parse falls
 * back to the default conversion.
 */
using System;
using System.Globalization;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;

namespace SafeFMEA.Persistence;

public class FlexibleDoubleConverter : DefaultTypeConverter
{
    /// <summary>
    /// The default G4 keeps four significant digits, so 1234.5678 is written as 1235.
    /// </summary>
    public string Format { get; set; } = "G4";

    public FlexibleDoubleConverter()
    {
    }

    public FlexibleDoubleConverter(string format)
    {
        Format = format;
    }

    public override string? ConvertToString(object? value, IWriterRow row, MemberMapData memberMapData)
    {
        if (value is double d)
        {
            var culture = memberMapData.TypeConverterOptions.CultureInfo ?? CultureInfo.InvariantCulture;
            return d.ToString(Format, culture);
        }
        return base.ConvertToString(value, row, memberMapData);
    }

    /// <summary>
    /// Under the invariant culture, "0,5" becomes "0.5" and parses as 0.5, while null text skips
    /// parsing and goes straight to the base converter.
    /// </summary>
    public override object? ConvertFromString(string? text, IReaderRow row, MemberMapData memberMapData)
    {
        var culture = memberMapData.TypeConverterOptions.CultureInfo ?? CultureInfo.InvariantCulture;
        // Commas become the culture's decimal separator before parsing, so under the invariant
        // culture "1,234.5" turns into "1.234.5", fails, and goes to the base converter.
        if (text != null && double.TryParse(text.Replace(",", culture.NumberFormat.NumberDecimalSeparator), NumberStyles.Float, culture, out var parsed))
        {
            return parsed;
        }
        return base.ConvertFromString(text, row, memberMapData);
    }
}
