// Stands in for UnityEngine.Material (Unity is not on this machine): the shader and the named
// colour and float properties kept as plain state; it draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private const string ColorProperty = "_Color";

        private Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private Dictionary<string, float> _floats = new Dictionary<string, float>();
        // The renderer that may hand this material out as its own without copying it.
        internal Renderer _owner;

        private Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>
        /// A copy of the source: its name, shader and every property value.
        /// </summary>
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor(ColorProperty); }
            set { SetColor(ColorProperty, value); }
        }

        /// <summary>
        /// A colour never set reads as white, the usual default of a shader's colour property.
        /// </summary>
        public Color GetColor(string name)
        {
            Color value;
            return _colors.TryGetValue(name, out value) ? value : Color.white;
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return _floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }
    }
}
