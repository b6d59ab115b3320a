/*
 * Memberless drawer marker allowed once on a field, and inherited.
 */
using System;

namespace NaughtyAttributes
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public class ReorderableListAttribute : DrawerAttribute
	{ }
}
