/*
 * Maps country codes to flag sprite names. Initialize builds each name as "flag_" plus the
 * lowercase code, so "KR" becomes "flag_kr". A code not in the list, or a lookup made before
 * Initialize, gives "flag_none".
 */
using System.Collections.Generic;

public static class CountryCodeDatabase
{
    static Dictionary<string, string> nationalFlagNames = new Dictionary<string, string>();

    public static void Initialize()
    {
        string[] countryCodes = { "KR", "US", "UN", "JP", "CN", "TW", "GB", "DE", "FR", "ES", "IT", "CA", "BR", "RU" };
        foreach (string countryCode in countryCodes)
        {
            nationalFlagNames[countryCode] = "flag_" + countryCode.ToLower();
        }
    }

    public static string GetNationalFlagName(string countryCode)
    {
        string flagName;
        if (nationalFlagNames.TryGetValue(countryCode, out flagName))
        {
            return flagName;
        }

        return "flag_none";
    }
}
