// Stands in for UnityEngine.Behaviour: a component that can be enabled, with OnEnable/OnDisable on toggling.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (m_gameObject != null && !m_gameObject.building && m_gameObject.activeInHierarchy && !destroyed)
					Host.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
	}
}
