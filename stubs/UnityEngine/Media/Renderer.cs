// Stands in for UnityEngine.Renderer (Unity is not on this machine): materials and sorting as
// plain state; it draws nothing. As in Unity, `material` and `materials` hand out this renderer's
// own copies of shared materials, so changing them touches no other renderer.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        // Replaced, never changed in place, so a copied renderer never shares later changes.
        private Material[] _materials;
        // Per slot: the material is this renderer's own (a copy it made, or one assigned through
        // material/materials), which it may hand out without copying again.
        private bool[] _own;
        private bool _enabled = true;
        private string _sortingLayerName = "Default";

        /// <summary>
        /// A renderer starts with one blank material, standing in for the one its asset data gives it.
        /// </summary>
        public Renderer()
        {
            _materials = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
            _own = new bool[1];
        }

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public int sortingOrder { get; set; }

        public string sortingLayerName
        {
            get { return _sortingLayerName; }
            set { _sortingLayerName = value; }
        }

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { SetSlot0(value, false); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone(); }
            set
            {
                _materials = (Material[])(value ?? new Material[0]).Clone();
                _own = new bool[_materials.Length];
            }
        }

        public Material material
        {
            get
            {
                if (_materials.Length == 0)
                {
                    return null;
                }
                if (!_own[0] && _materials[0] != null)
                {
                    MakeOwnCopies(1);
                }
                return _materials[0];
            }
            set { SetSlot0(value, true); }
        }

        public Material[] materials
        {
            get
            {
                MakeOwnCopies(_materials.Length);
                return (Material[])_materials.Clone();
            }
            set
            {
                _materials = (Material[])(value ?? new Material[0]).Clone();
                _own = new bool[_materials.Length];
                for (int i = 0; i < _own.Length; i++)
                {
                    _own[i] = true;
                }
            }
        }

        private void SetSlot0(Material value, bool own)
        {
            Material[] materials = _materials.Length > 0 ? (Material[])_materials.Clone() : new Material[1];
            bool[] owned = _own.Length > 0 ? (bool[])_own.Clone() : new bool[1];
            materials[0] = value;
            owned[0] = own;
            _materials = materials;
            _own = owned;
        }

        // Replaces the first `count` shared materials that are not this renderer's own by copies
        // named "<name> (Instance)", as Unity does.
        private void MakeOwnCopies(int count)
        {
            Material[] materials = null;
            bool[] owned = null;
            for (int i = 0; i < count; i++)
            {
                if (_own[i] || _materials[i] == null)
                {
                    continue;
                }
                if (materials == null)
                {
                    materials = (Material[])_materials.Clone();
                    owned = (bool[])_own.Clone();
                }
                materials[i] = new Material(_materials[i]) { name = _materials[i].name + " (Instance)" };
                owned[i] = true;
            }
            if (materials != null)
            {
                _materials = materials;
                _own = owned;
            }
        }
    }
}
