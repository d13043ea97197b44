namespace DesktopSlideshow
{
	/// <summary>
	/// Used for specifying the type of a Source
	/// </summary>
	public enum SourceTypeEnum
	{
		File,
		Directory,
		URI,
		/// <summary>
		/// Fallback value for a source whose type is not recognized.
		/// </summary>
		BADTYPE
	}
}
