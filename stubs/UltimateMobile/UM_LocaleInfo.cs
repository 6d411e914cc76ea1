// Stand-in for Ultimate Mobile's UM_LocaleInfo: the device's country and language.
public class UM_LocaleInfo
{
    public string CountryCode;
    public string DisplayCountry;
    public string DisplayLanguage;
}
