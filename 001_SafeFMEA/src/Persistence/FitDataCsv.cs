/*
 * Loads a semicolon-delimited table of designators and FIT values into a dictionary keyed by
 * designator, and records bad rows as messages instead of stopping. ParseFile opens the file and
 * passes it to Parse, which treats the first row as the header and reads FIT through
 * FlexibleDoubleConverter so decimal commas parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;
using SafeFMEA.Models;

namespace SafeFMEA.Persistence;

public static class FitDataCsv
{
    public const string DesignatorField = "Designator";
    public const string FitField = "FIT";

    /// <summary>
    /// Holds the rows that loaded and one message per rejected row, so callers still get partial
    /// results.
    /// </summary>
    public sealed class ParseResult
    {
        public Dictionary<string, FitDataModel> Components { get; } = new();
        public List<string> Errors { get; } = new();
    }

    public static ParseResult ParseFile(string path)
    {
        using var reader = new StreamReader(path);
        return Parse(reader);
    }

    public static ParseResult Parse(TextReader reader)
    {
        var result = new ParseResult();
        var csvConfig = new CsvConfiguration(CultureInfo.InvariantCulture)
        {
            Delimiter = ";"
        };

        using var csv = new CsvReader(reader, csvConfig);
        // read one row, reader needs that to function later
        csv.Read();
        var df = new FlexibleDoubleConverter();
        // use that row as header
        csv.ReadHeader();

        var designatorName = "";
        while (csv.Read())
        {
            try
            {
                designatorName = csv.GetField(DesignatorField);
                var fit = csv.GetField<double>(FitField, df);

                var model = new FitDataModel { Designator = designatorName, Fit = fit };
                // Add throws ArgumentException on a repeated designator, so a duplicate row goes
                // to Errors and the first row with that designator is kept.
                result.Components.Add(model.Designator, model);
            }
            catch (ArgumentException e)
            {
                result.Errors.Add(e.Message  + " Designator: " + designatorName);
            }
            catch (Exception)
            {
                result.Errors.Add($"Error with Designator: {designatorName} Row: {csv.Context.Parser.RawRow}");
            }
        }

        return result;
    }
}
