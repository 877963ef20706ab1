/*
 * Keeps a run's score as the whole seconds survived. On a collision it stops time, stores any new
 * hiscore and hands over to the UI's death screen. Lives are kept in PlayerPrefs. deathCount is
 * static, so it is shared by every Player and survives scene loads.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    private static int deathCount;
    private float secondsRan;
    private int score;
    private bool dead;

    void Update()
    {
        if (!dead) {
            secondsRan += Time.deltaTime;
            // The cast truncates, so 2.9 seconds gives a score of 2.
            score = (int)secondsRan;
        }
    }

    void OnCollisionEnter()
    {
        dead = true;
        // The host copies timeScale into deltaTime at the start of each frame, so from the next
        // frame on no time passes.
        Time.timeScale = 0;

        if (score > PlayerPrefs.GetInt("player_hiscore")) {
            PlayerPrefs.SetInt("player_hiscore", score);
            PlayerPrefs.Save();
        }

        GameObject.Find("User Interface").GetComponent<UI_Handler>().deathScreenHandler();
    }

    public int getScore()
    {
        return score;
    }

    public int getPlayerLives()
    {
        return PlayerPrefs.GetInt("playerLives");
    }

    public void removePlayerLife()
    {
        PlayerPrefs.SetInt("playerLives", getPlayerLives() - 1);
        PlayerPrefs.Save();
    }

    public void increaseDeathCount(int amount)
    {
        deathCount += amount;
    }

    public int getDeathCount()
    {
        return deathCount;
    }

    public void resetDeathCount()
    {
        deathCount = 0;
    }

    public void setDeathStatus(bool status)
    {
        dead = status;
    }

    public void resetScore()
    {
        score = 0;
    }

    public void resetSecondsRan()
    {
        secondsRan = 0;
    }
}
