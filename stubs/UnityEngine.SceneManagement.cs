// Stand-in for Unity's scenes: the host makes each scene's objects.
namespace UnityEngine.SceneManagement;

public struct Scene
{
    public string name;
}

public enum LoadSceneMode
{
    Single
}

public static class SceneManager
{
    public static Action<string> makeScene;
    private static Scene active;

    public static Scene GetActiveScene() => active;

    /// <summary>
    /// This stub loads at once, unlike Unity, which completes the load on the next frame.
    /// </summary>
    public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
    {
        GameObject.loaded.Clear();
        active.name = name;
        makeScene(name);
        GameObject.SendMessageToAll("Awake");
        GameObject.SendMessageToAll("Start");
    }
}
