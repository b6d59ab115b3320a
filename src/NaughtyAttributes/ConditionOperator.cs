namespace NaughtyAttributes
{
	/// <summary>
	///		Resembles a binary operation between two booleans
	/// </summary>
	public enum ConditionOperator
	{
		/// <summary>
		/// And is 0 and the default; reordering changes saved values.
		/// </summary>
		And,
		Or
	}
}
