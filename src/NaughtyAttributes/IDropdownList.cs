using System.Collections.Generic;

namespace NaughtyAttributes
{
	/// <summary>
	/// Display names and boxed values, in the order they were added.
	/// </summary>
	public interface IDropdownList : IEnumerable<KeyValuePair<string, object>>
	{
	}
}
