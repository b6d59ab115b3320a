/*
 * Collects display-name and value pairs in insertion order and yields them as string-to-object
 * pairs when enumerated. The explicit cast builds a DropdownList of object by re-adding each pair
 * in order, so the result holds its own list.
 */
using System.Collections;
using System.Collections.Generic;

namespace NaughtyAttributes
{
	public class DropdownList<T> : IDropdownList, IEnumerable<KeyValuePair<string, object>>
	{
		private List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();

		public DropdownList()
		{ }

		public void Add(string displayName, T value)
		{
			// Values are stored as object, so value types of T are boxed here.
			values.Add(new KeyValuePair<string, object>(displayName, value));
		}

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
		{
			return values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

        /// <summary>
        /// Works because enumeration already yields object values, which the target's Add accepts;
        /// duplicate names are kept.
        /// </summary>
        public static explicit operator DropdownList<object>(DropdownList<T> target)
        {
            DropdownList<object> castedObj = new DropdownList<object>();

            foreach (KeyValuePair<string, object> keyValuePair in target)
            {
                castedObj.Add(keyValuePair.Key, keyValuePair.Value);
            }

            return castedObj;
        }
    }
}
