// Stands in for UnityEngine.Shader (Unity is not on this machine): a named blank shader; it
// draws nothing.
namespace UnityEngine
{
    public class Shader : Object
    {
        private Shader()
        {
        }

        /// <summary>
        /// Every name is found: a blank shader carrying that name.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }
}
