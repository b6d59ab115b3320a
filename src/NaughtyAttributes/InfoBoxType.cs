/*
 * Severity choices Normal, Warning, Error, numbered zero, one, two.
 */
namespace NaughtyAttributes
{
	public enum InfoBoxType
	{
		Normal,
		Warning,
		Error,
	}
}
