/*
 * Nine static tables keyed by string hold read, import and error counts for deal, position and
 * capital data.
 */
using System.Collections.Generic;

internal class CountTables
{
    /// <summary>
    /// Fields start null until some code assigns a dictionary.
    /// </summary>
    internal static Dictionary<string, int> DealReadCounts;
    internal static Dictionary<string, int> PositionReadCounts;
    internal static Dictionary<string, int> CapitalReadCounts;
    internal static Dictionary<string, int> DealImportCounts;
    internal static Dictionary<string, int> PositionImportCounts;
    internal static Dictionary<string, int> CapitalImportCounts;
    internal static Dictionary<string, int> DealErrorCounts;
    internal static Dictionary<string, int> PositionErrorCounts;
    internal static Dictionary<string, int> CapitalErrorCounts;
}
