namespace CrossPromo
{	
	/// <summary>
	/// The store the app is built for; part of the list asked from the server.
	/// </summary>
	public enum PlatformID
	{
		google
	}
}
