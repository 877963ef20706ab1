// A plain stand-in for the Unity engine, which cannot run here: only the members the scripts call.
using System.Collections;
using System.Reflection;

namespace UnityEngine;

public class GameObject
{
    public static List<GameObject> loaded = new();
    public string name;
    public Transform transform = new Transform();
    private List<Component> components;

    public GameObject(string name, params Type[] types)
    {
        this.name = name;
        transform.gameObject = this;
        components = types.Select(type => (Component)Activator.CreateInstance(type)).ToList();
        components.ForEach(component => component.gameObject = this);
        loaded.Add(this);
    }

    public bool activeSelf { get; private set; } = true;

    public void SetActive(bool value) => activeSelf = value;

    /// <summary>
    /// Unlike Unity, which finds only active objects, this also returns inactive ones.
    /// </summary>
    public static GameObject Find(string name) => loaded.Find(o => o.name == name);

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T[] GetComponentsInChildren<T>() => components.OfType<T>()
        .Concat(loaded.Where(o => o.transform.parent == transform).SelectMany(o => o.GetComponentsInChildren<T>())).ToArray();

    public void SendMessage(string methodName)
    {
        foreach (Component component in components) {
            // A component without the method is skipped silently, whereas Unity's SendMessage logs
            // an error when nothing receives it.
            component.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(component, null);
        }
    }

    public static void SendMessageToAll(string methodName)
    {
        foreach (GameObject o in loaded.ToArray()) {
            o.SendMessage(methodName);
        }
    }
}

public class Transform : Component
{
    public Transform parent;
    public Vector3 localScale = new Vector3(1f, 1f, 1f);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
}

public class Component
{
    public GameObject gameObject;
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine)
    {
        // Runs the whole coroutine at once, unlike Unity, which resumes it across frames.
        while (routine.MoveNext()) {
        }
    }
}

public class Sprite
{
}

public class AudioSource : Component
{
    public bool mute;
}

public static class Time
{
    public static float timeScale = 1f;
    public static float deltaTime;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Application
{
    public static void OpenURL(string url) => Console.WriteLine("Open " + url);
}

public static class PlayerPrefs
{
    private const string path = "PlayerPrefs.txt";
    private static Dictionary<string, int> values = File.Exists(path)
        ? File.ReadLines(path).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
        : new();

    public static int GetInt(string key) => values.GetValueOrDefault(key);

    public static void SetInt(string key, int value) => values[key] = value;

    public static void Save() => File.WriteAllLines(path, values.Select(pair => pair.Key + "=" + pair.Value));
}

public class WWWForm
{
    public Dictionary<string, string> fields = new();

    public void AddField(string name, string value) => fields[name] = value;

    public void AddField(string name, int value) => fields[name] = value.ToString();
}

public class WWW
{
    public string error;

    /// <summary>
    /// Posts synchronously in the constructor, whereas Unity's WWW downloads in the background.
    /// </summary>
    public WWW(string url, WWWForm form)
    {
        try {
            HttpResponseMessage answer = new HttpClient().PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
            error = answer.IsSuccessStatusCode ? null : answer.StatusCode.ToString();
        } catch (Exception e) {
            error = e.Message;
        }
    }
}
