/*
 * Empty marker subclass of NaughtyAttribute; declares no members or usage limits.
 */
namespace NaughtyAttributes
{
	public class DrawConditionAttribute : NaughtyAttribute
	{
	}
}
