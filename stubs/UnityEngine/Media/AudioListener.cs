// Stands in for UnityEngine.AudioListener (Unity is not on this machine): an enabled flag only;
// nothing is heard.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
    }
}
