// Stand-in for Unity's UnityEngine.Renderer (engine not available here): its material, nothing drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        private bool _instanced;

        /// <summary>This renderer's own copy of the shared material, made on first use as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!_instanced && m_Material != null)
                {
                    m_Material = new Material(m_Material);
                    _instanced = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                _instanced = true;
            }
        }
    }
}
