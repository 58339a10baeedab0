namespace CrossPromo
{	
	/// <summary>
	/// Tells the app the banner list has closed and it has the focus again.
	/// </summary>
	public delegate void ReleaseFocusDelegate();
}
