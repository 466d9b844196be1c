/*
 * Lets CsvHelper derive ItemModel's column mapping from its members, using the invariant culture.
 */
using System.Globalization;
using CsvHelper.Configuration;
using SafeFMEA.Models;

namespace SafeFMEA.Persistence;

public sealed class ItemModelMap : ClassMap<ItemModel>
{
    public ItemModelMap()
    {
        AutoMap(CultureInfo.InvariantCulture);
    }
}
