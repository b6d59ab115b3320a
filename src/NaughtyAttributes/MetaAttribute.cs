/*
 * Abstract attribute base holding a settable integer Order, zero unless assigned.
 */
namespace NaughtyAttributes
{
	public abstract class MetaAttribute : NaughtyAttribute
	{
		public int Order { get; set; }
	}
}
