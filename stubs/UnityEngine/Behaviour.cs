// Stand-in for UnityEngine.Behaviour: a component that can be enabled (OnEnable) and disabled (OnDisable).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (value) Engine.Enable(this); else Engine.Disable(this);
            }
        }

        public bool isActiveAndEnabled => m_enabled && gameObject != null && gameObject.activeInHierarchy && !gameObject.asset;
    }
}
