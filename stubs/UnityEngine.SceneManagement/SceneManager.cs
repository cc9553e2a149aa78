// Stands in for Unity's UnityEngine.SceneManagement.SceneManager. The game only imports the
// namespace and calls nothing in it, so the class is empty.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
