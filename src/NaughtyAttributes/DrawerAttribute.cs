/*
 * Abstract empty base that ReadOnly, Tag and the other drawer markers extend.
 */
namespace NaughtyAttributes
{
	public abstract class DrawerAttribute : NaughtyAttribute
	{
	}
}
