/*
 * Static presets that recolour the first material of a renderer by setting two shader colours,
 * _Color and _ReflectColor, with one preset per method. Channels are written as 0–255 values
 * divided by 255, so 255f/255f gives a full 1.0 channel. Renderer.materials returns this
 * renderer's own material instances, so only the renderer passed in changes.
 */
using UnityEngine;

namespace velrabex
{
    public class BulletColor
    {
        public static void SetDefault(Renderer renderer)
        {
            // Every preset writes both properties, so switching from one preset to another leaves
            // no colour from the first behind.
            renderer.materials[0].SetColor("_Color", UnityEngine.Color.white);
            renderer.materials[0].SetColor("_ReflectColor",new Color(0f/255f,183f/255f,231f/255f));
        }
        
        public static void SetE4(Renderer renderer)
        {
            renderer.materials[0].SetColor("_Color", new Color(51f/255f,51f/255f,171f/255f));
            renderer.materials[0].SetColor("_ReflectColor",UnityEngine.Color.black);
        }
        
        public static void SetE7(Renderer renderer)
        {
            renderer.materials[0].SetColor("_Color", new Color(94f/255f,0f/255f,109f/255f));
            renderer.materials[0].SetColor("_ReflectColor",new Color(15f/255f,0f/255f,30f/255f));
        }
        
        public static void SetE10(Renderer renderer)
        {
            renderer.materials[0].SetColor("_Color", new Color(255f/255f,132f/255f,96f/255f));
            renderer.materials[0].SetColor("_ReflectColor",new Color(255f/255f,0f,0f/255f));
        }
        
        public static void SetSph(Renderer renderer)
        {
            renderer.materials[0].SetColor("_Color", new Color(241f/255f,1f,0f/255f));
            renderer.materials[0].SetColor("_ReflectColor",new Color(135f/255f,240f/255f,1f));
        }
    }
}
