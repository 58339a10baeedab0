namespace News
{
	// The store the news list is read for; ios is the same store as standard
	public enum Mode
	{
		standard,
		ios = standard,
		amazon,
		google,
		samsung
	}
}
