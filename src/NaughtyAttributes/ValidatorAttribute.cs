/*
 * Abstract, memberless attribute base alongside the drawer, group and meta bases.
 */
namespace NaughtyAttributes
{
	public abstract class ValidatorAttribute : NaughtyAttribute
	{ }
}
