// Stand-in for the PreciseLocale plug-in: answers from the system culture; only what src/ calls.
using System.Globalization;

public static class PreciseLocale
{
    // e.g. "en_US"
    public static string GetLanguageID() { return CultureInfo.CurrentCulture.Name.Replace('-', '_'); }
}
