namespace CrossPromo
{	
	/// <summary>
	/// Plain callback without arguments.
	/// </summary>
	public delegate void StandardDelegate();
}
