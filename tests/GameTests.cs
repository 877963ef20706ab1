/*
 * Drives the game through the example host: each test feeds lines to Program.Main as console input
 * and checks the printed frames, PlayerPrefs or stub counters. PlayerPrefs (also saved to its
 * file), Store.paid, Advertisement.shown, the static death count and Time.timeScale all persist
 * between runs, so each test first sets what it relies on. A loopback listener acts as an HTTP
 * proxy to capture the hiscore submission.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    /// <summary>
    /// The frames of StartGame and of the empty line each add one second through Update, and the
    /// collision sets dead before its frame's Update, so the tests expect a score of 2.
    /// </summary>
    const string crash = "StartGame\n\nOnCollisionEnter\n";

    static string Run(string input)
    {
        // A crash in an earlier run leaves timeScale at 0, which would freeze secondsRan.
        Time.timeScale = 1;
        Console.SetIn(new StringReader(input));
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Program.Main();
        return output.ToString();
    }

    /// <summary>
    /// Frame lines are told apart from Debug.Log output by the separator that Program puts between
    /// shown objects.
    /// </summary>
    static string[] Frames(string input) => Run(input).Split('\n').Where(line => line.Contains(" | ")).ToArray();

    /// <summary>
    /// Each death is a collision followed by a restart, so it adds two frames.
    /// </summary>
    static string Deaths(int count) => string.Concat(Enumerable.Repeat("OnCollisionEnter\ndeathScreenRestart\n", count));

    static bool Muted() => GameObject.Find("SoundHandler").GetComponent<AudioSource>().mute;

    static bool RemoveAdsEnabled() => GameObject.Find("Remove Ads").GetComponent<Button>().interactable;

    [Fact]
    public void MainMenuAndSoundToggle()
    {
        PlayerPrefs.SetInt("player_hiscore", 7);
        PlayerPrefs.SetInt("removeAdverts", 1);
        PlayerPrefs.SetInt("soundStatus", 1);
        // The leading empty line makes frames[0] the state before resetHighscore and frames[1] the
        // state after it.
        string[] frames = Frames("\nresetHighscore\n");
        Assert.Contains("Hiscore (Your Hiscore: 7)", frames[0]);
        Assert.Contains("Hiscore (Your Hiscore: 0)", frames[1]);
        Assert.True(Muted() && !RemoveAdsEnabled());
        // The toggle is carried between runs by the saved PlayerPrefs, so the second Run flips it
        // back.
        Run("SoundHandler\n");
        Assert.False(Muted() || PlayerPrefs.GetInt("soundStatus") == 1);
        Run("SoundHandler\n");
        Assert.True(Muted() && PlayerPrefs.GetInt("soundStatus") == 1);
    }

    [Fact]
    public void PanelsOpenAndClose()
    {
        string toggles = "SettingsInitiator\nRevivalInfoInitiator\nExtraLivesInitiator\nExtraLivesPOST\n";
        string[] frames = Frames("HiscoresLoad\nStoreLoad\n" + toggles + "HiscoresClose\nStoreClose\n" + toggles);
        // Seven pieces mean six shown panel names after the six opening lines (frames 0 to 5);
        // frame 11, after the closes and the second pass of toggles, shows none.
        Assert.Equal(7, frames[5].Split("_holder").Length);
        Assert.DoesNotContain("_holder", frames[11]);
    }

    [Fact]
    public void CrashShowsTheDeathScreen()
    {
        PlayerPrefs.SetInt("player_hiscore", 0);
        string[] frames = Frames(crash + "MainMenuLoad\n");
        // Frames 0, 1 and 2 are StartGame, the empty line and the crash. With the hiscore reset to
        // 0 the crash sets a new hiscore and offers submission. The later run scores 1 under the
        // saved hiscore of 2 and offers Main Menu and Revive Button instead.
        Assert.Contains("Death Score (Score: 2) | Submit | Enter_Your_Name_Text | Submission Revive | Input_Name_Field", frames[2]);
        Assert.DoesNotContain("Revive Button", frames[2]);
        Assert.Contains("Your Hiscore: 2", frames[3]);
        Assert.Contains("Death Score (Score: 1) | Main Menu | Revive Button", Frames("StartGame\nOnCollisionEnter\n")[1]);
    }

    [Fact]
    public void RatePromptShowsAtTheFourthDeath()
    {
        // deathCount is static, so a throwaway Player resets it for every Player.
        new Player().resetDeathCount();
        PlayerPrefs.SetInt("rateTheGame", 0);
        // After StartGame (frame 0), the three deaths fill frames 1 to 6, so frames[5] is the
        // third collision, frames[7] the fourth and frames[8] the answer No.
        string[] frames = Frames("StartGame\n" + Deaths(3) + "OnCollisionEnter\nRateTheGameNo\n");
        Assert.DoesNotContain("rate_the_game", frames[5]);
        Assert.Contains("rate_the_game", frames[7]);
        Assert.DoesNotContain("rate_the_game", frames[8] + Run("RateTheGame\n"));
        PlayerPrefs.SetInt("rateTheGame", 0);
        // Application.OpenURL prints Open followed by the URL, so the output shows whether the
        // store page was opened.
        Assert.Contains("Open market://details", Run("RateTheGame\n"));
    }

    [Fact]
    public void ReviveBuysLivesWhenPaidAndSpendsOne()
    {
        PlayerPrefs.SetInt("playerLives", 0);
        Assert.Contains("Store: 2 extra lives unpaid", Run(crash + "ReviveButton\n"));
        Store.paid = true;
        // Frame 5 is the empty line after both presses; its Update adds one second to the crash
        // score of 2, giving 3.
        string frame = Frames(crash + "ReviveButton\nReviveButton\n\n")[5];
        // Cleared before the asserts, so a failing assert cannot leave later tests paying.
        Store.paid = false;
        Assert.Contains("Score (Score: 3) | Lives (1)", frame);
        Assert.DoesNotContain("Death Screen", frame);
    }

    [Fact]
    public void BuyRemoveAdsWhenPaid()
    {
        PlayerPrefs.SetInt("removeAdverts", 0);
        string buy = "BuyRemoveAds\nStartGame\nMainMenuLoad\n";
        Run(buy);
        Assert.True(RemoveAdsEnabled());
        Store.paid = true;
        Run(buy);
        Store.paid = false;
        Assert.False(RemoveAdsEnabled());
    }

    [Fact]
    public void AdvertShowsAtTheFifthDeath()
    {
        new Player().resetDeathCount();
        PlayerPrefs.SetInt("removeAdverts", 0);
        int before = Advertisement.shown;
        Run("StartGame\n" + Deaths(9));
        PlayerPrefs.SetInt("removeAdverts", 1);
        Run("StartGame\n" + Deaths(5));
        // Of the nine deaths with adverts allowed, one advert is expected; the five with
        // removeAdverts set add none because ShowAdvert checks that flag.
        Assert.Equal(before + 1, Advertisement.shown);
    }

    [Fact]
    public void HiscoreSubmission()
    {
        // Port 0 takes any free port; as the default proxy this listener receives the WWW post
        // whatever its URL.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        HttpClient.DefaultProxy = new WebProxy("http://" + listener.LocalEndpoint);
        Task<string> server = Task.Run(() => {
            using Socket client = listener.AcceptSocket();
            byte[] buffer = new byte[4096];
            string request = "";
            // Reads until the form body with the name arrives or the peer closes (Receive returns
            // 0); starting read at 1 lets the loop begin.
            for (int read = 1; read > 0 && !request.Contains("username=Ann"); ) {
                request += Encoding.ASCII.GetString(buffer, 0, read = client.Receive(buffer));
            }
            // An empty 200 reply is enough for WWW to leave error null.
            client.Send(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\n\r\n"));
            return request;
        });
        string submit = crash + "type Ann\ndeathScreenSubmitHelper\n";
        PlayerPrefs.SetInt("player_hiscore", 0);
        Assert.Contains("(Your hiscore has been submitted!)", Run(submit));
        Assert.Contains("score=2&username=Ann", server.Result);
        listener.Stop();
        // With the listener stopped the proxy connection fails, so WWW stores the exception
        // message as its error.
        Assert.Contains("(There was an error with submitting your score.", Run(submit));
    }
}
