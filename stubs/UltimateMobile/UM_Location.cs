// Stand-in for Ultimate Mobile's UM_Location: GetLocale answers at once from the machine's culture (the invariant culture counts as en-US).
using System;
using System.Globalization;

public class UM_Location
{
    static UM_Location _instance;

    public static UM_Location Instance
    {
        get
        {
            if (_instance == null)
                _instance = new UM_Location();
            return _instance;
        }
    }

    public static event Action<UM_LocaleInfo> OnLocaleLoaded;

    public void GetLocale()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        if (culture.Name == string.Empty)
            culture = CultureInfo.GetCultureInfo("en-US");
        RegionInfo region = new RegionInfo(CultureInfo.CreateSpecificCulture(culture.Name).Name);

        UM_LocaleInfo locale = new UM_LocaleInfo();
        locale.CountryCode = region.TwoLetterISORegionName;
        locale.DisplayCountry = region.DisplayName;
        locale.DisplayLanguage = CultureInfo.GetCultureInfo(culture.TwoLetterISOLanguageName).DisplayName;

        if (OnLocaleLoaded != null)
            OnLocaleLoaded(locale);
    }
}
