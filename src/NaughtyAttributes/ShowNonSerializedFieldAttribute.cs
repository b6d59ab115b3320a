/*
 * Drawer marker for fields, single use, inherited, carrying no data.
 */
using System;

namespace NaughtyAttributes
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public class ShowNonSerializedFieldAttribute : DrawerAttribute
	{ }
}
