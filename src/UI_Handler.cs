/*
 * Drives the game's on-screen interface in both the main menu and the gameplay scenes, reading and
 * writing values kept in PlayerPrefs. Awake records the active scene and the stored high score,
 * then looks up the death-screen objects by name. Start and Update branch on whether the scene is
 * named main_menu: in gameplay they refresh score and lives from the Player on UserCar, and in the
 * menu they refresh the high-score labels. The public handlers toggle panels, load scenes, flip
 * the sound setting, build the death screen, post a new high score through a coroutine, and spend
 * or buy lives to revive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UI_Handler : MonoBehaviour
{
    /// <summary>
    /// Set once in Awake, and every scene check compares its name.
    /// </summary>
    private Scene currentScene;
    /// <summary>
    /// Assigned only outside the main menu, so every method that uses it assumes a gameplay scene.
    /// </summary>
    private GameObject userCar;

    public Image sound;
    public Sprite soundOn;
    public Sprite soundOff;

    public Text hiscore;
    public Text hiscoreUnder;

    public GameObject scoreObject;
    /// <summary>
    /// A snapshot taken in Awake; deathScreenHandler compares the run's score against it, so a
    /// change to the stored value during the scene is not seen until the next load.
    /// </summary>
    private int playersHighScore;

    public GameObject livesObject;

    public GameObject deathScreenInterface;
    public GameObject deathScreenScore;
    /// <summary>
    /// GameObject.Find only returns active objects, so these must be active when the scene loads;
    /// they are later hidden with SetActive and kept by reference.
    /// </summary>
    private GameObject MainMenuButton;
    private GameObject SubmitButton;
    private GameObject InputField;
    private GameObject InputFieldHelper;
    private GameObject SubmissionSuccessful;
    private GameObject Revive;
    private GameObject ReviveInfo;
    private GameObject ReviveSubmission;

    public GameObject hiscore_holder;
    public GameObject store_holder;
    public GameObject revival_info_holder;
    public GameObject extra_lives_info_holder;
    public GameObject extra_lives_post_holder;
    public GameObject settings_holder;
    public GameObject rate_the_game_holder;
    public GameObject rate_the_game_btnOkay;
    public GameObject rate_the_game_btnNo;

    public GameObject AdvertisementHandler;

    void Awake()
    {
        currentScene = SceneManager.GetActiveScene();
        // GetInt returns 0 for a missing key, so on a first run any positive score counts as a new
        // high score.
        playersHighScore = PlayerPrefs.GetInt("player_hiscore");

        GameObjectFinds();
    }

    void Start()
    {
        if (currentScene.name == "main_menu") {
            // A value of 1 disables the Remove Ads button but leaves it visible.
            if (PlayerPrefs.GetInt("removeAdverts") == 1) {
                GameObject remove_ads = GameObject.Find("Remove Ads");

                Button ads_button = remove_ads.GetComponent<Button>();
                ads_button.interactable = false;
            }
        } else {
            userCar = GameObject.Find("UserCar");
            // Clears the death flag, score and run timer and sets Time.timeScale back to 1.
            ResetGameLoad();
        }

        // Sound 
        if (PlayerPrefs.GetInt("soundStatus") == 1)
        {
            sound.sprite = soundOff;
            GameObject soundHandler = GameObject.Find("SoundHandler");
            AudioSource source = soundHandler.GetComponent<AudioSource>();
            source.mute = true;
        }
    }

    void Update()
    {
        if (currentScene.name != "main_menu") {
            scoreObject.GetComponent<Text>().text = "Score: " + userCar.GetComponent<Player>().getScore();
            livesObject.GetComponent<Text>().text = "" + userCar.GetComponent<Player>().getPlayerLives();
        } else if (currentScene.name == "main_menu") {
            // Reading PlayerPrefs every frame makes resetHighscore show 0 on the next frame.
            hiscore.text = "Your Hiscore: " + PlayerPrefs.GetInt("player_hiscore");
            hiscoreUnder.text = "Your Hiscore: " + PlayerPrefs.GetInt("player_hiscore");
        }
    }

    void GameObjectFinds()
    {
        MainMenuButton = GameObject.Find("Main Menu");
        SubmitButton = GameObject.Find("Submit");
        InputField = GameObject.Find("Input_Name_Field");
        InputFieldHelper = GameObject.Find("Enter_Your_Name_Text");
        SubmissionSuccessful = GameObject.Find("Submission_Complete");
        Revive = GameObject.Find("Revive Button");
        ReviveInfo = GameObject.Find("Revive Information Button");
        ReviveSubmission = GameObject.Find("Submission Revive");
    }

    public void SoundHandler()
    {
        GameObject sound_handler = GameObject.Find("SoundHandler");

        // Toggles between 1 (muted, off sprite) and 0 (unmuted, on sprite); Save writes the choice
        // to storage at once.
        if (PlayerPrefs.GetInt("soundStatus") == 1) {
            PlayerPrefs.SetInt("soundStatus", 0);
            sound.sprite = soundOn;
            sound_handler.GetComponent<AudioSource>().mute = false;
        } else {
            PlayerPrefs.SetInt("soundStatus", 1);
            sound.sprite = soundOff;
            sound_handler.GetComponent<AudioSource>().mute = true;
        }

        PlayerPrefs.Save();
    }

    public void deathScreenHandler()
    {
        // The count rises before the checks. Example: on the fourth death the rating panel opens
        // if it was never answered; on the fifth an advert shows and the count returns to 0, so
        // the cycle repeats.
        userCar.GetComponent<Player>().increaseDeathCount(1);

        if (userCar.GetComponent<Player>().getDeathCount() == 4 && PlayerPrefs.GetInt("rateTheGame") == 0) {
            rate_the_game_holder.SetActive(true);
        }

        if (userCar.GetComponent<Player>().getDeathCount() >= 5) {
            AdvertisementHandler.GetComponent<Advertisement_Handler>().ShowAdvert();
            userCar.GetComponent<Player>().resetDeathCount();
        }

        // The death screen is shown by scaling it to 1 rather than SetActive; ReviveButton hides
        // it by scaling to 0.
        deathScreenInterface.transform.localScale = new Vector3(1f, 1f, 1f);
        deathScreenScore.GetComponent<Text>().text = "Score: " + userCar.GetComponent<Player>().getScore();

        // Resets the submission controls on every death so each death screen starts from the same
        // state.
        SubmitButton.SetActive(false);
        InputField.SetActive(false);
        InputFieldHelper.SetActive(false);
        SubmissionSuccessful.SetActive(false);
        ReviveSubmission.SetActive(false);

        // Strictly greater, so tying the high score does not count; a new best swaps the menu and
        // revive buttons for the name entry, Submit and a separate revive control.
        if (userCar.GetComponent<Player>().getScore() > playersHighScore) {
            MainMenuButton.SetActive(false);
            SubmitButton.SetActive(true);

            InputField.SetActive(true);
            InputFieldHelper.SetActive(true);

            ReviveSubmission.SetActive(true);
            
            Revive.SetActive(false);
            ReviveInfo.SetActive(false);
        }
    }

    public void deathScreenRestart()
    {
        Debug.Log("Current deathCount = " + userCar.GetComponent<Player>().getDeathCount());
        // LoadScene finishes later in the frame, so ResetGameLoad acts on the current Player; the
        // reloaded scene's Start calls it again.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        ResetGameLoad();
    }

    public IEnumerator deathScreenSubmit()
    {
        WWWForm form = new WWWForm();
        form.AddField("action", "POST");
        form.AddField("score", userCar.GetComponent<Player>().getScore());
        // The typed name is taken from the second Text component under the input field.
        form.AddField("username", GameObject.Find("Input_Name_Field").GetComponentsInChildren<Text>()[1].text);

        Debug.Log("Score: " + userCar.GetComponent<Player>().getScore());
        Debug.Log("Username: " + GameObject.Find("Input_Name_Field").GetComponentsInChildren<Text>()[1].text);

        string url = "http://game-studio.example/carchaos/submit.php";
        WWW w = new WWW(url, form);
        // Waits for the request to finish; a non-null error selects the failure message. No
        // PlayerPrefs are written here.
        yield return w;

        if (w.error != null) {
            SubmissionSuccessful.GetComponent<Text>().text = "There was an error with submitting your score. Check your connection.";
        } else {
            SubmissionSuccessful.GetComponent<Text>().text = "Your hiscore has been submitted!";
        }
    }

    public void deathScreenSubmitHelper()
    {
        // The coroutine runs synchronously up to its first yield, so the name is read and the form
        // is built before the input field is deactivated below. If this call were moved after that
        // line, Find would return null.
        StartCoroutine(deathScreenSubmit());
        SubmitButton.SetActive(false);
        MainMenuButton.SetActive(true);
        InputField.SetActive(false);
        InputFieldHelper.SetActive(false);
        ReviveSubmission.SetActive(false);
        SubmissionSuccessful.SetActive(true);
    }

    public void MainMenuLoad()
    {
        SceneManager.LoadScene("main_menu", LoadSceneMode.Single);
    }

    public void ResetGameLoad()
    {
        userCar.GetComponent<Player>().setDeathStatus(false);
        userCar.GetComponent<Player>().resetScore();
        userCar.GetComponent<Player>().resetSecondsRan();
        Time.timeScale = 1;
    }

    public void ReviveButton()
    {
        Purchasing p = GameObject.Find("User Interface").GetComponent<Purchasing>();
        Player player = GameObject.Find("UserCar").GetComponent<Player>();

        // With at least one life, one is spent, the death screen is hidden, and the death flag and
        // time are restored. With none, Purchasing.Buy2ExtraLives is called instead.
        if (userCar.GetComponent<Player>().getPlayerLives() >= 1) {
            player.removePlayerLife();

            deathScreenInterface.transform.localScale = new Vector3(0f, 0f, 0f);
            player.setDeathStatus(false);

            Time.timeScale = 1f;
        } else {
            p.Buy2ExtraLives();
        }
    }

    public void RevivalInfoInitiator()
    {
        // This and the next three handlers flip a panel's active state, the same as
        // SetActive(!activeSelf).
        if (revival_info_holder.activeSelf) {
            revival_info_holder.SetActive(false);
        } else {
            revival_info_holder.SetActive(true);
        }
    }

    public void ExtraLivesInitiator()
    {
        if (extra_lives_info_holder.activeSelf) {
            extra_lives_info_holder.SetActive(false);
        } else {
            extra_lives_info_holder.SetActive(true);
        }
    }

    public void ExtraLivesPOST()
    {
        if (extra_lives_post_holder.activeSelf) {
            extra_lives_post_holder.SetActive(false);
        } else {
            extra_lives_post_holder.SetActive(true);
        }
    }

    public void SettingsInitiator()
    {
        if (settings_holder.activeSelf) {
            settings_holder.SetActive(false);
        } else {
            settings_holder.SetActive(true);
        }
    }

    public void RateTheGame()
    {
        // Only the first acceptance opens the store page and records the flag; later calls do
        // nothing.
        if (PlayerPrefs.GetInt("rateTheGame") == 0) {
            PlayerPrefs.SetInt("rateTheGame", 1);
            Application.OpenURL("market://details?id=com.examplestudio.CarChaos");
            rate_the_game_holder.SetActive(false);
        }
    }

    public void RateTheGameNo()
    {
        rate_the_game_holder.SetActive(false);
        // Declining sets the same flag as accepting, so the fourth-death prompt in
        // deathScreenHandler does not appear again.
        PlayerPrefs.SetInt("rateTheGame", 1);
    }

    public void resetHighscore()
    {
        // Not followed by Save, and playersHighScore in a running gameplay scene keeps its old
        // value until the next Awake.
        PlayerPrefs.SetInt("player_hiscore", 0);
    }

    public void StartGame()
    {
        // Loads the gameplay scene, whose Start takes the non-menu branch and finds UserCar.
        SceneManager.LoadScene("map_1", LoadSceneMode.Single);
    }

    public void HiscoresLoad()
    {
        // The high-score and store panels are opened and closed by plain activation.
        hiscore_holder.SetActive(true);
    }

    public void HiscoresClose()
    {
        hiscore_holder.SetActive(false);
    }

    public void StoreLoad()
    {
        store_holder.SetActive(true);
    }

    public void StoreClose()
    {
        store_holder.SetActive(false);
    }
}
