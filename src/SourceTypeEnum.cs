namespace DesktopSlideshow
{
	/// <summary>
	/// Used for specifying the type of a Source
	/// </summary>
	public enum SourceTypeEnum
	{
		/// <summary>
		/// Fallback value for a source whose type is not recognized.
		/// </summary>
		File,
		Directory,
		URI,
		BADTYPE
	}
}
