namespace CrossPromo
{	
	/// <summary>
	/// Asks the app for focus; the app invokes _callback when the banner list may open.
	/// </summary>
	public delegate void RequestFocusDelegate(StandardDelegate _callback);
}
