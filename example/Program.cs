// Does Unity's part: makes each scene's objects, runs a frame a typed line and prints what shows.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        // The hook must be set before the first LoadScene, which calls it to build each scene,
        // including those later loaded by messages.
        SceneManager.makeScene = MakeScene;
        SceneManager.LoadScene("main_menu");
        string line;
        while ((line = Console.ReadLine()) != null) {
            // Each input line is one frame lasting timeScale seconds: one second while playing,
            // none once a collision has set timeScale to 0.
            Time.deltaTime = Time.timeScale;
            if (line.StartsWith("type ")) {
                // Index 1 is the Name text, because Input_Name_Field has no Text of its own and
                // Placeholder was made before Name.
                GameObject.Find("Input_Name_Field").GetComponentsInChildren<Text>()[1].text = line.Substring(5);
            } else if (line != "") {
                // Any other non-empty line names a method that is called on every component of
                // every loaded object; an empty line only runs Update.
                GameObject.SendMessageToAll(line);
            }
            GameObject.SendMessageToAll("Update");
            // One frame: the name of each shown object, followed by its Text in parentheses when
            // it has one.
            Console.WriteLine(string.Join(" | ", GameObject.loaded.Where(o => Shown(o.transform))
                .Select(o => o.name + (o.GetComponent<Text>()?.text is string text ? " (" + text + ")" : ""))));
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// An object is hidden if it or any ancestor is inactive or has an x scale of 0; the walk ends
    /// at the null parent above the root.
    /// </summary>
    static bool Shown(Transform t) => t == null || t.gameObject.activeSelf && t.localScale.x != 0 && Shown(t.parent);

    static GameObject Make(string name, GameObject parent, params Type[] components) =>
        new GameObject(name, components) { transform = { parent = parent.transform } };

    static void MakeScene(string name)
    {
        Type text = typeof(Text);
        if (name == "map_1") {
            new GameObject("UserCar", typeof(Player));
        }
        UI_Handler ui = new GameObject("User Interface", typeof(UI_Handler), typeof(Purchasing)).GetComponent<UI_Handler>();
        new GameObject("SoundHandler", typeof(AudioSource));
        ui.sound = new GameObject("Sound Button", typeof(Image)).GetComponent<Image>();
        ui.soundOn = new Sprite();
        ui.soundOff = new Sprite();
        // Each public UI_Handler field whose name ends in _holder gets its own inactive panel with
        // that name.
        foreach (FieldInfo field in typeof(UI_Handler).GetFields().Where(field => field.Name.EndsWith("_holder"))) {
            GameObject panel = new GameObject(field.Name);
            panel.SetActive(false);
            field.SetValue(ui, panel);
        }
        if (name == "main_menu") {
            new GameObject("Remove Ads", typeof(Button));
            ui.hiscore = new GameObject("Hiscore", text).GetComponent<Text>();
            // It is parented to hiscore_holder, which the loop above has set, so it stays hidden
            // until that panel is activated.
            ui.hiscoreUnder = Make("Hiscore Under", ui.hiscore_holder, text).GetComponent<Text>();
            return;
        }
        ui.scoreObject = new GameObject("Score", text);
        ui.livesObject = new GameObject("Lives", text);
        ui.AdvertisementHandler = new GameObject("Advertisement Handler", typeof(Advertisement_Handler));
        GameObject death = ui.deathScreenInterface = new GameObject("Death Screen");
        // Zero scale hides the death screen and all its children without deactivating them.
        death.transform.localScale = new Vector3(0f, 0f, 0f);
        ui.deathScreenScore = Make("Death Score", death, text);
        foreach (string button in new[] { "Main Menu", "Submit", "Enter_Your_Name_Text", "Revive Button", "Revive Information Button", "Submission Revive" }) {
            Make(button, death);
        }
        Make("Submission_Complete", death, text);
        GameObject input = Make("Input_Name_Field", death);
        Make("Placeholder", input, text);
        Make("Name", input, text);
    }
}
