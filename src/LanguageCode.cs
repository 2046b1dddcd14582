/// <summary>
/// The languages that text sheets can be made for, named by their ISO 639-1 codes.
/// </summary>
public enum LanguageCode
{
	EN,
	DE
}
