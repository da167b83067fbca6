/*
 * Runs one scene's game loop and menus: Start loads saved coins and the best score and shows the
 * start panel, StartTheGame switches to play, and Update advances the score while playing,
 * refreshes the coin and timer labels and watches for the crash. It polls TimeUntilReward on the
 * daily-reward and watch-for-coins controllers to toggle their buttons and retry ad loading, and
 * the Grab and Watch handlers reset those timers. Coins and the high score persist under the
 * PlayerPrefs keys "Monedas" and "HighScore".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System;

public class GameManager : MonoBehaviour
{

    public static GameManager instance;

    public int applicationFrameRate;

    public string rateURL;

    [Space(4)]
    public static bool startGame;
    public bool gameOver;

    public Text crashedText;

    /// <summary>
    /// Tracks the rounded score so the score animation plays once per whole-number change; starting
    /// at 1 matches the initial score, so nothing plays at launch.
    /// </summary>
    private int lastNumber = 1;


    public Animator rewardAnim;
    public Animator scoreAnim;

    public Text dailyRewardTxt;
    public Text watchForCoinsTxt;
    public Text earnedCoinsTxt;

    public GameObject watchUI;

    public GameObject rewardUI;

    public int monedas;
    public Text monedasTxt;

    public DailyRewardController dailyRewardController;
    public WatchForCoinsController watchforCoins;



    public RawImage crashImage;

    public GameObject startGamePanel;
    public GameObject gameOverPanel;
    public GameObject optionsPanel;
    public GameObject gamePanel;


    public float score;
    public Text scoreTxt;
    public Text bestTxt;


    /// <summary>
    /// Latches the game-over branch in Update so it runs once per scene.
    /// </summary>
    public bool can;
    /// <summary>
    /// Cleared after an ad request and set back by Reset ten seconds later, so a missing video is
    /// requested at most every ten seconds.
    /// </summary>
    public bool reload;

    void Awake()
    {
        instance = this;
        
    }

    private void Start()
    {
        //Monedas
        monedas = PlayerPrefs.GetInt("Monedas");

        score = 1;
        gameOver = false;

        reload = true;
        can = true;

        bestTxt.text = "BEST \n<color=#ffffffff>" + PlayerPrefs.GetFloat("HighScore").ToString("F0") + "</color>";

        scoreTxt.gameObject.SetActive(false);
        startGame = false;

        startGamePanel.SetActive(true);
        gameOverPanel.SetActive(false);
        // Hides every options child and the panel's Image so the menu starts closed while the
        // panel object stays active.
        for (int i = 0; i < optionsPanel.transform.childCount; i++)
        {
            optionsPanel.transform.GetChild(i).gameObject.SetActive(false);
        }
        optionsPanel.GetComponent<Image>().enabled = false;

        Application.targetFrameRate = applicationFrameRate;

    }


    // Update is called once per frame
    void Update()
    {
        crashedText.text = "CRASHED! \n <size=150>SCORED <color=#ffa500ff>" + score.ToString("F0") + "</color></size>";

        if (lastNumber != Mathf.RoundToInt(score))
        {
            scoreAnim.Play("ScoreAnim");
            lastNumber = Mathf.RoundToInt(score);
        }

        // Pressing F deletes all PlayerPrefs keys; the in-memory coin count is left as it is.
        if (Input.GetKeyDown(KeyCode.F))
        {
            PlayerPrefs.DeleteAll();
        }

        monedasTxt.text = monedas.ToString("F0");

        TimeSpan dailyReward = dailyRewardController.TimeUntilReward;
        TimeSpan watchReward = watchforCoins.TimeUntilReward;

        if (dailyReward <= TimeSpan.Zero)
        {
            dailyRewardTxt.text = "GRAB!";
            // The trigger is set on every frame the condition holds.
            rewardAnim.SetTrigger("Reward");
        }
        else
        {
            dailyRewardTxt.text = string.Format("{0:00}:{1:00}:{2:00}", dailyReward.Hours, dailyReward.Minutes, dailyReward.Seconds);
            rewardAnim.SetTrigger("Idle");
        }


        if (watchReward <= TimeSpan.Zero && WatchForCoins.instance.rewardBasedVideo.IsLoaded())
        {
            watchUI.SetActive(true);
            watchForCoinsTxt.text = "<color=#ffffffff>WATCH FOR</color> \nCOINS!";
        }
        else
        {
            watchUI.SetActive(false);
            watchForCoinsTxt.text = string.Format("{0:00}:{1:00}:{2:00}", watchReward.Hours, watchReward.Minutes, watchReward.Seconds);
        }

        // The cooldown is over but no ad is loaded, so one is requested and further requests wait
        // on reload.
        if (watchReward <= TimeSpan.Zero && !WatchForCoins.instance.rewardBasedVideo.IsLoaded() && reload)
        {
            WatchForCoins.instance.RequestRewardBaseVideo();
            StartCoroutine(Reset());
            reload = false;
        }

        if (startGame && !gameOver && !PlayerController.playerCrashed)
        {
            // Adds 1.5 points per second; after 10 s of play the score is 1 + 15 = 16 and shows as
            // "16".
            score += 1.5f * Time.deltaTime;
            scoreTxt.text = score.ToString("F0");
        }

        // Game over waits until the crashed player's Rigidbody is fully at rest (velocity exactly
        // zero).
        if (PlayerController.playerCrashed && FindObjectOfType<PlayerController>().GetComponent<Rigidbody>().velocity == Vector3.zero && can)
        {
            gameOverPanel.SetActive(true);
            gameOver = true;

            SetScore();

            can = false;
        }

    }

    /// <summary>
    /// Saves score as HighScore only when it is strictly greater; e.g. stored 40 and score 52.3
    /// saves 52.3 and shows "52".
    /// </summary>
    public void SetScore()
    {
        if(PlayerPrefs.GetFloat("HighScore") < score)
        {
            PlayerPrefs.SetFloat("HighScore", score);
        }
        bestTxt.text = "BEST \n<color=#ffffffff>" + PlayerPrefs.GetFloat("HighScore").ToString("F0") + "</color>";
    }

    public void StartTheGame()
    {
        scoreTxt.gameObject.SetActive(true);
        startGame = true;
        startGamePanel.SetActive(false);
        VehicleManager.instance.engineSound.Play();
        if (OptionsController.instance.soundState)
        {
            VehicleManager.instance.engineSound.mute = false;
        }
        else
        {
            VehicleManager.instance.engineSound.mute = true;
        }
    }

    public void RestartGame()
    {
        SceneManager.LoadScene(0);
    }

    public void LoadGarage()
    {
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// Passing true hides the game panel and shows the options children; the panel Image is toggled
    /// inside the loop, so with no children it keeps its state.
    /// </summary>
    public void LoadOptions(bool active)
    {
        gamePanel.SetActive(!active);
        for (int i = 0; i < optionsPanel.transform.childCount; i++)
        {
            optionsPanel.transform.GetChild(i).gameObject.SetActive(active);
            optionsPanel.GetComponent<Image>().enabled = active;
        }
    }

    public void Rate()
    {
        Application.OpenURL(rateURL);
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void GrabDailyReward()
    {
        // Pays out only after the cooldown; the next reward time is set before the coroutine
        // credits the coins.
        if (dailyRewardController.TimeUntilReward <= TimeSpan.Zero)
        {
            rewardUI.SetActive(true);

            float reward = UnityEngine.Random.Range(dailyRewardController.minRewardValue, dailyRewardController.maxRewardValue);

            dailyRewardController.SetNextRewardTime(dailyRewardController.rewardIntervalHours, dailyRewardController.rewardIntervalMinutes, dailyRewardController.rewardIntervalSeconds);

            StartCoroutine(SetRewardAmount(2f, reward, 3f));

        }
    }

    public void WatchTheVideo()
    {
        if(watchforCoins.TimeUntilReward <= TimeSpan.Zero)
        {
            WatchForCoins.instance.WatchVideo();
            watchforCoins.SetNextRewardTime(watchforCoins.rewardIntervalHours, watchforCoins.rewardIntervalMinutes, watchforCoins.rewardIntervalSeconds);
        }
    }

    /// <summary>
    /// Each frame moves shownAmount by monedaSpeed * deltaTime of the remaining gap; at 60 fps with
    /// speed 3 that is 5% per frame, so after 2 s about 0.2% remains and 100 displays as "100".
    /// </summary>
    IEnumerator SetRewardAmount(float duration, float totalAmount, float monedaSpeed)
    {
        float shownAmount = 0;
        float elapsed = 0f;

        while(elapsed < duration)
        {
            shownAmount = Mathf.Lerp(shownAmount, totalAmount, monedaSpeed * Time.deltaTime);
            // Child 2 holds the amount text; child 1 appears when counting ends, and HideRewardUI
            // hides children 0 and 1.
            rewardUI.transform.GetChild(2).GetComponent<Text>().text = shownAmount.ToString("F0");
            elapsed += Time.deltaTime;
            yield return null;
        }
        // Convert.ToInt32 rounds to the nearest integer, so a reward of 57.6 adds 58 coins.
        monedas += Convert.ToInt32(totalAmount);
        PlayerPrefs.SetInt("Monedas", monedas);

        if (OptionsController.instance.soundState)
        {
            SoundController.instance.audioSource.PlayOneShot(SoundController.instance.reward.effect);
        }

        rewardUI.transform.GetChild(1).gameObject.SetActive(true);
    }
   
    public void HideRewardUI()
    {
        rewardUI.SetActive(false);
        rewardUI.transform.GetChild(0).gameObject.SetActive(false);
        rewardUI.transform.GetChild(1).gameObject.SetActive(false);
    }

    IEnumerator Reset()
    {
        yield return new WaitForSeconds(10);
        reload = true;
    }
}
