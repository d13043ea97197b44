namespace DesktopSlideshow
{
	/// <summary>
	/// Two ways of displaying the files: In the order they appear in the places,
	/// or in a random order.
	/// </summary>
	public enum DisplayOrderEnum
	{
		/// <summary>
		/// Files shown in the order they appear in the places.
		/// </summary>
		Ordered,
		Random
	}
}
