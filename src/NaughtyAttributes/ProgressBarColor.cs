namespace NaughtyAttributes
{
	/// <summary>
	/// Colors taken from the Flat UI palette: http://flatuicolors.tumblr.com/
	/// </summary>
	public enum ProgressBarColor
	{
		/// <summary>
		/// Red is 0 and the default; member order fixes each number.
		/// </summary>
		Red,
		Pink,
		Orange,
		Yellow,
		Green,
		Blue,
		Indigo,
		Violet,
		White
	}
}
