// Stands in for UnityEngine.Renderer (Unity is not on this machine): materials and sorting as
// plain state; it draws nothing. As in Unity, `material` and `materials` hand out this renderer's
// own copies of shared materials, so changing them touches no other renderer.
namespace UnityEngine
{
    public class Renderer : Component
    {
        // Replaced, never changed in place.
        private Material[] _materials;
        private string _sortingLayerName = "Default";

        /// <summary>
        /// A renderer starts with one blank material, standing in for the one its asset data gives it.
        /// </summary>
        public Renderer()
        {
            _materials = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
        }

        public int sortingOrder { get; set; }

        public string sortingLayerName
        {
            get { return _sortingLayerName; }
            set { _sortingLayerName = value; }
        }

        /// <summary>
        /// The first material, first copied for this renderer unless it is already this renderer's
        /// own (a copy it made, or a material assigned through this property).
        /// </summary>
        public Material material
        {
            get
            {
                if (_materials.Length == 0)
                {
                    return null;
                }
                MakeOwn(1);
                return _materials[0];
            }
            set
            {
                if (value != null)
                {
                    value._owner = this;
                }
                Material[] materials = (Material[])_materials.Clone();
                if (materials.Length == 0)
                {
                    materials = new Material[1];
                }
                materials[0] = value;
                _materials = materials;
            }
        }

        public Material[] materials
        {
            get
            {
                MakeOwn(_materials.Length);
                return (Material[])_materials.Clone();
            }
        }

        // Replaces each of the first `count` materials that is not this renderer's own by a copy
        // named "<name> (Instance)", as Unity does.
        private void MakeOwn(int count)
        {
            Material[] materials = null;
            for (int i = 0; i < count; i++)
            {
                Material m = _materials[i];
                if (m == null || m._owner == this)
                {
                    continue;
                }
                if (materials == null)
                {
                    materials = (Material[])_materials.Clone();
                }
                materials[i] = new Material(m) { name = m.name + " (Instance)", _owner = this };
            }
            if (materials != null)
            {
                _materials = materials;
            }
        }
    }
}
