/*
 * Common empty Attribute subclass that all the shown attribute types extend.
 */
using System;

namespace NaughtyAttributes
{
	public class NaughtyAttribute : Attribute
	{
	}
}
