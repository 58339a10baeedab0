// Stands in for UnityEngine.CanvasGroup: alpha and interaction flags for a UI subtree (kept, not drawn).
namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}
}
