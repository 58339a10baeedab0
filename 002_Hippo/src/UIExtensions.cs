using UnityEngine;

/// <summary>
/// Lookups of named parts inside a UI hierarchy.
/// </summary>
public static class UIExtensions
{
	/// <summary>
	/// The T of the first object called name in the hierarchy (inactive ones too, e.g. hidden popup
	/// texts), or null when there is none.
	/// </summary>
	public static T FindUIComponent<T>(this RectTransform root, string name) where T : Component
	{
		Transform child = Utils.FindTransformInChildren(root, name);
		return child != null ? child.GetComponent<T>() : null;
	}
}
