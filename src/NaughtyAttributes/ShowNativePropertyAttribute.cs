/*
 * Drawer marker for properties rather than fields, once each, inherited.
 */
using System;

namespace NaughtyAttributes
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
	public class ShowNativePropertyAttribute : DrawerAttribute
	{ }
}
