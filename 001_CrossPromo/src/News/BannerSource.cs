namespace News
{
	// Where a banner picture comes from; the values are the 0/1/2 of the save file
	public enum BannerSource
	{
		resource = 0,
		saved = 1,
		server = 2
	}
}
