using UnityEngine;

/// <summary>
/// Lookups of named parts inside a UI hierarchy.
/// </summary>
public static class UIExtensions
{
	/// <summary>
	/// The T of the first descendant called name (inactive ones too, e.g. hidden popup texts), or
	/// null when there is none.
	/// </summary>
	public static T FindUIComponent<T>(this RectTransform root, string name) where T : Component
	{
		Transform[] children = root.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < children.Length; ++i)
		{
			if (children[i] != root && children[i].name == name)
			{
				return children[i].GetComponent<T>();
			}
		}

		return null;
	}
}
