// Stand-in for Unity's UnityEngine.SceneManagement namespace.
namespace UnityEngine.SceneManagement
{
    // The game only names this namespace; Application.LoadLevel loads its scenes.
    public static class SceneManager
    {
    }
}
