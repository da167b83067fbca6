/*
 * Xunit tests of the game scene that SceneTest builds. Each test drives the scene with commands
 * passed to Run, such as "click start", "run 2", "mouse 1", "touch 20" or "key F". It then asserts
 * on the UI text, panels, saved PlayerPrefs values, sounds and object positions that result.
 * Values can be put into PlayerPrefs before Commands.Start, as the first test does, so that the
 * start screen is built from them. Crashes are staged by placing an obstacle ahead of the car and
 * letting play run on.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests : SceneTest
{
    /// <summary>
    /// Shorthand for the audio source whose oneShots list the tests read to see which effects were
    /// played.
    /// </summary>
    static AudioSource Sounds => SoundController.instance.audioSource;

    [Fact]
    public void StartScreenShowsSavedBestCoinsAndOptions()
    {
        // The asserts below expect Music 1 to mute the soundtrack and Shadows 1 to disable
        // shadows.
        PlayerPrefs.SetFloat("HighScore", 42);
        PlayerPrefs.SetInt("Monedas", 7);
        PlayerPrefs.SetInt("Music", 1);
        PlayerPrefs.SetInt("Shadows", 1);
        Commands.Start();
        Assert.True(Game.startGamePanel.activeSelf);
        // bestTxt wraps the number in markup, so the check looks for 42 between > and <.
        Assert.Contains(">42<", Game.bestTxt.text);
        Assert.Equal("7", Game.monedasTxt.text);
        Assert.True(OptionsController.instance.soundState);
        Assert.True(VehicleManager.instance.soundtrack.mute);
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.Equal("GRAB!", Game.dailyRewardTxt.text);
        Assert.Equal("00:00:00", Game.watchForCoinsTxt.text);
    }

    [Fact]
    public void StartHidesThePanelAndPlaysTheEngineMutedWhenSoundIsOff()
    {
        // Sound is turned off before starting, which is why the engine sound must play yet be
        // muted.
        Run("click sound", "click start");
        Assert.False(Game.startGamePanel.activeSelf);
        Assert.True(Game.scoreTxt.gameObject.activeSelf);
        Assert.True(VehicleManager.instance.engineSound.isPlaying);
        Assert.True(VehicleManager.instance.engineSound.mute);
    }

    [Fact]
    public void DrivingRampsSpeedScoreCameraAndPitchAndMouseAndTouchSteer()
    {
        Run("click start", "run 2");
        Assert.InRange(Car.currentSpeed, 10, 10.5);
        Assert.InRange(Game.score, 3.9, 4.2);
        Assert.Equal("ScoreAnim", Game.scoreAnim.state);
        // The follow camera is expected to sit exactly 10 units behind the car on z, to 3
        // decimals.
        Assert.Equal(Car.transform.position.z - 10, Camera.FindObjectOfType<PlayerFollow>().transform.position.z, 3);
        // The expected pitch is Lerp(0.8, 1.6, speed / maxSpeed). At half the top speed that is
        // 0.8 + 0.4 = 1.2.
        Assert.Equal(Mathf.Lerp(0.8f, 1.6f, Car.currentSpeed / Car.maxSpeed), VehicleManager.instance.engineSound.pitch, 3);
        // mouse 1 turns the car until its forward x passes 0.1. A touch at 20 then turns it
        // further, and a touch at 0 must hold the heading.
        Run("mouse 1", "run 0.5");
        float turned = Car.transform.forward.x;
        Assert.True(turned > 0.1f);
        Run("mouse 0", "touch 20", "run 0.5");
        Assert.True(Car.transform.forward.x > turned + 0.1f);
        turned = Car.transform.forward.x;
        Run("touch 0", "run 0.5");
        Assert.Equal(turned, Car.transform.forward.x, 3);
    }

    [Fact]
    public void EnteringTheRoadPieceLaysFourMoreAndPiecesWithNothingBelowGo()
    {
        // Before the start, seven road pieces are active under pistasParent, and exactly one of
        // them carries the Road tag.
        Assert.Equal(7, Active(Roads.pistasParent).Length);
        GameObject tagged = Active(Roads.pistasParent).Single(piece => piece.tag == "Road");
        GameObject coin = Roads.GetFromPool(Roads.coinsQueue);
        // The coin and the skid mark put at x = 100 must be gone after the run: the coin inactive
        // and the mark out of Engine.objects.
        coin.transform.position = new Vector3(100, 0.7f, 0);
        GameObject mark = UnityEngine.Object.Instantiate(Car.skidMarkTrailer, new Vector3(100, 0, 0), Quaternion.identity);
        ClearObstacles();
        Run("click start", "run 7");
        Assert.Equal("Normal", tagged.tag);
        // The farthest active piece must reach z = 374 (10 × 37.4), to 2 decimals.
        Assert.Equal(10 * 37.4f, Active(Roads.pistasParent).Max(piece => piece.transform.position.z), 2);
        Assert.False(coin.activeSelf);
        Assert.DoesNotContain(mark, Engine.objects);
    }

    [Fact]
    public void DrivingThroughACoinCountsSavesAndPoolsIt()
    {
        Run("click start");
        // A pooled coin is placed on the car's path, and 1.5 of run must collect it once, raising
        // both the count and the saved Monedas value.
        GameObject coin = PlaceAhead(Roads.GetFromPool(Roads.coinsQueue), 3, 0.7f);
        int before = Game.monedas;
        Run("run 1.5");
        Assert.Equal(before + 1, Game.monedas);
        Assert.Equal(before + 1, PlayerPrefs.GetInt("Monedas"));
        Assert.False(coin.activeSelf);
        Assert.Contains(SoundController.instance.coin.effect, Sounds.oneShots);
    }

    [Fact]
    public void AHeldDragLaysSkidMarksThatStayWhenLetGo()
    {
        // While the drag is held, each tire carries one skid mark as a child. On release both
        // marks move to Roads.wheelSkidMarks and stay in the scene.
        Run("click start", "touch 0", "run 0.5");
        Assert.Equal(1, Car.LeftTire.transform.childCount);
        Assert.Equal(1, Car.righTire.transform.childCount);
        Assert.True(Car.carSkidFX.isPlaying);
        Run("release", "run 0.1");
        Assert.Equal(0, Car.LeftTire.transform.childCount);
        Assert.Equal(2, Roads.wheelSkidMarks.Count);
        Assert.All(Roads.wheelSkidMarks, mark => Assert.Contains(mark, Engine.objects));
        Assert.False(Car.carSkidFX.isPlaying);
    }

    [Fact]
    public void ACrashCapturesThePictureAndEndsTheRunOnceTheCarRests()
    {
        Run("click start");
        PlaceAhead(Rock("Obstacle"), 4);
        Run("run 1.5");
        Assert.True(PlayerController.playerCrashed);
        Assert.False(VehicleManager.instance.engineSound.isPlaying);
        Assert.Contains(SoundController.instance.crash.effect, Sounds.oneShots);
        Assert.NotNull(Game.crashImage.texture);
        // 0xFF 0xD8 opens every JPEG, so this checks that shared.gif holds JPEG data.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "shared.gif")).Take(2));
        Assert.False(Game.gameOverPanel.activeSelf);
        // The game-over panel appears only after a further 5 of run, and the saved high score is
        // this run's score.
        Run("run 5");
        Assert.True(Game.gameOverPanel.activeSelf);
        // F0 formats the score with no decimals, as the crash text shows it.
        Assert.Contains("SCORED <color=#ffa500ff>" + Game.score.ToString("F0"), Game.crashedText.text);
        Assert.Equal(Game.score, PlayerPrefs.GetFloat("HighScore"));
    }

    /// <summary>
    /// Runs once for the Rig prefab and once for Traffic, each found by name in Roads.obstacles.
    /// </summary>
    [Theory]
    [InlineData("Rig")]
    [InlineData("Traffic")]
    public void ACrashKnocksTrafficAndTrailersLoose(string name)
    {
        Run("click start");
        GameObject vehicle = UnityEngine.Object.Instantiate(Roads.obstacles.First(o => o.name == name));
        PlaceAhead(vehicle, 8);
        Run("run 4");
        Assert.True(PlayerController.playerCrashed);
        Assert.True(vehicle.GetComponent<TrafficIA>().crashed);
        // A vehicle knocked loose has its rigidbody constraints set back to None.
        Assert.Equal(RigidbodyConstraints.None, vehicle.GetComponent<Rigidbody>().constraints);
    }

    [Fact]
    public void RestartReloadsResetRebuildsAndGarageIsNotInTheBuild()
    {
        Run("click start", "run 1");
        GameManager before = Game;
        // Restart must give a new GameManager and the start screen again. Reset after a crash
        // brings the car back near z = 0 with seven road pieces.
        Run("click restart");
        Assert.NotSame(before, Game);
        Assert.False(GameManager.startGame);
        Assert.True(Game.startGamePanel.activeSelf);
        Run("click start");
        PlaceAhead(Rock("Obstacle"), 3);
        Run("run 5", "click reset");
        Assert.False(PlayerController.playerCrashed);
        Assert.InRange(Car.transform.position.z, 0, 0.1f);
        Assert.False(Game.gameOverPanel.activeSelf);
        Assert.Equal(7, Active(Roads.pistasParent).Length);
        // The garage click must leave the seven pieces as they are.
        Run("click garage");
        Assert.Equal(7, Active(Roads.pistasParent).Length);
    }

    [Fact]
    public void OptionsFlipSaveAndApplyEachSetting()
    {
        OptionsController options = OptionsController.instance;
        Run("click options");
        Assert.True(Game.optionsPanel.GetComponent<Image>().enabled);
        Assert.False(Game.gamePanel.activeSelf);
        // Flipping music saves Music as 1, mutes the soundtrack and shows the Desactivated sprite;
        // a second click undoes it.
        Run("click music", "click shadow");
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
        Assert.True(VehicleManager.instance.soundtrack.mute);
        Assert.Same(options.Music.Desactivated, options.Music.button.GetComponent<Image>().sprite);
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Run("click music");
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.False(VehicleManager.instance.soundtrack.mute);
        // Sound is flipped by calling ChangeOption directly rather than by a click.
        options.ChangeOption("Sound");
        Assert.True(options.soundState);
        Run("click close");
        Assert.True(Game.gamePanel.activeSelf);
        Assert.False(Game.optionsPanel.GetComponent<Image>().enabled);
    }

    [Fact]
    public void TheDailyRewardPaysOnceAndRestartsTheTimer()
    {
        Run("click daily", "run 3");
        int coins = Game.monedas;
        // The reward is between 10 and 50 coins and is saved at once, with the next one more than
        // 23 hours away. A second claim adds nothing.
        Assert.InRange(coins, 10, 50);
        Assert.Equal(coins, PlayerPrefs.GetInt("Monedas"));
        Assert.True(Game.rewardUI.transform.GetChild(1).gameObject.activeSelf);
        Assert.Contains(SoundController.instance.reward.effect, Sounds.oneShots);
        Assert.True(Game.dailyRewardController.TimeUntilReward > TimeSpan.FromHours(23));
        Run("click daily", "run 3");
        Assert.Equal(coins, Game.monedas);
        Run("click hide");
        Assert.False(Game.rewardUI.activeSelf);
    }

    [Fact]
    public void WatchingTheAdPaysItsRewardAndRestartsTheCooldown()
    {
        Run("run 0.1");
        Assert.True(Game.watchUI.activeSelf);
        Run("click watch");
        // Starting from zero, the ad pays exactly 50 coins, shows +50 and restarts a cooldown of
        // more than 4 minutes.
        Assert.Equal(50, Game.monedas);
        Assert.Equal(50, PlayerPrefs.GetInt("Monedas"));
        Assert.Equal("+50", Game.earnedCoinsTxt.text);
        Assert.True(Game.earnedCoinsTxt.gameObject.activeSelf);
        Assert.False(Game.watchUI.activeSelf);
        Assert.True(Game.watchforCoins.TimeUntilReward > TimeSpan.FromMinutes(4));
    }

    [Fact]
    public void ShareHandsTheCrashPictureAndScoreToTheShareSheet()
    {
        Run("click start");
        PlaceAhead(Rock("Cerca"), 3);
        Run("run 1.5", "click share");
        // The share text with the score, and the picture's path, are read from the captured
        // output.
        Assert.Contains("SCORED " + Game.score.ToString("F0") + " #", output.ToString());
        Assert.Contains("shared.gif (exists) type image/jpg", output.ToString());
    }

    [Fact]
    public void RateOpensTheStorePageAndExitQuits()
    {
        Run("click rate");
        // The store link is only recorded in the output, and exit sets Application.quit.
        Assert.Contains("OpenURL: " + Game.rateURL, output.ToString());
        Run("click exit");
        Assert.True(Application.quit);
    }

    [Fact]
    public void KeyFWipesSavedValuesAndWritesAScreenCapture()
    {
        PlayerPrefs.SetInt("Monedas", 5);
        // key F clears all saved values, so Monedas reads back as the default 0. It also writes a
        // new JPEG capture.
        Run("key F");
        Assert.Equal(0, PlayerPrefs.GetInt("Monedas"));
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "shared.gif")).Take(2));
    }

    [Fact]
    public void ClicksTapOnlyWhileSoundIsOn()
    {
        Run("click hide");
        // A click plays the tap effect exactly once while sound is on. The list is cleared after
        // sound is turned off, so only later sounds count.
        Assert.Single(Sounds.oneShots, SoundController.instance.tap.effect);
        Run("click sound");
        Sounds.oneShots.Clear();
        Run("click hide");
        Assert.Empty(Sounds.oneShots);
    }

    [Fact]
    public void IconPreviewMakesAnIconForEachSprite()
    {
        IconPreview preview = UnityEngine.Object.FindObjectOfType<IconPreview>();
        // IconPreview must hold one child per sprite, named icon plus its index and showing that
        // sprite.
        Assert.Equal(preview.icons.Length, preview.transform.childCount);
        Assert.Equal("icon2", preview.transform.GetChild(2).name);
        Assert.Same(preview.icons[2], preview.transform.GetChild(2).GetComponent<Image>().sprite);
    }
}
