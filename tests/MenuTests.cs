/*
 * Checks the scene's menu-level flow: the loading bar with its no-network and status-server
 * branches, the persistent music box, the Play Game interstitial, the full guided first run
 * through stages 0 to 9, free play, and the level-complete window with its ad on every third OK.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void LoadingFillsTheBarThenOpensTheMainMenu()
    {
        Start();
        // After 234 frames the bar is at least 0.9 but the menu is not up. The menu must appear
        // within the next 42 frames, at 4.6 s in total, which is also what ToScroll waits.
        Wait(3.9f);
        Assert.InRange(ImageOf("LoadBar").fillAmount, 0.9f, 1f);
        Assert.Null(Find("MainMenu"));
        Wait(0.7f);
        Assert.NotNull(Find("MainMenu"));
        Assert.Null(Find("Loading"));
    }

    [Fact]
    public void WithoutNetworkTheNoNetworkWindowOpensAtHalfAndRestartLoadsAgain()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        Start();
        // Without network the window must appear between 1.9 and 2.1 s, and a second later the bar
        // is still held near one half.
        Wait(1.9f);
        Assert.Null(Find("NoNetwork"));
        Wait(0.2f);
        Assert.NotNull(Find("NoNetwork"));
        Wait(1);
        Assert.InRange(ImageOf("LoadBar").fillAmount, 0.5f, 0.51f);
        // Restart closes the window and starts the bar again from near zero.
        Call("RestartButton");
        Wait(0.5f);
        Assert.Null(Find("NoNetwork"));
        Assert.InRange(ImageOf("LoadBar").fillAmount, 0f, 0.05f);
    }

    [Theory]
    [InlineData("0", false)]
    [InlineData("1", true)]
    public void TheStatusServerDecidesWhetherLoadingGoesOn(string answer, bool opens)
    {
        using (StatusServer server = new StatusServer(0, answer))
        {
            // Routes the game's HTTP traffic through the local status server, which answers with
            // the given text. An answer of "1" lets loading reach the menu and "0" does not.
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
            Start();
            // Real time for the download to arrive; LoadingManager prints what it read.
            for (int i = 0; i < 200 && !Output.Contains(opens ? "True" : "False"); i++)
            {
                Engine.Step(Commands.Frame);
                Thread.Sleep(20);
            }
            Wait(5);
        }
        Assert.Equal(opens, Find("MainMenu") != null);
    }

    [Fact]
    public void OneMusicBoxLoopsTheLevelMusicThroughSceneReloads()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        Start();
        Wait(2.2f);
        GameObject box = Find("MusicBox");
        AudioSource music = box.GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal("level music", music.clip.name);
        Call("RestartButton");
        Wait(1);
        // The box found before the restart must be the only MusicBox afterwards, and it must still
        // be playing.
        Assert.Same(box, Assert.Single(Engine.All(), go => go.name == "MusicBox"));
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void PlayGameShowsTheInterstitialAndOpensTheGameWindow()
    {
        Start();
        Wait(4.6f);
        Call("PlayGame");
        // The interstitial is printed during the PlayGame call itself, before any frame is
        // stepped.
        Assert.Contains("interstitial shown", Output);
        Wait(1);
        Assert.NotNull(Find("GameWindow"));
        Assert.Null(Find("MainMenu"));
    }

    [Fact]
    public void TheGuidedFirstRunWalksToEachWaypointAndLeadsThroughEveryStageIntoFreePlay()
    {
        ToScroll();
        // Nine seconds let the player walk past Door 0. At each checkpoint only the light of the
        // next stage to play is on.
        Wait(9);
        Assert.True(At("Player").x > At("Door 0").x);
        Assert.Equal(new[] { "light 0" }, Lights());
        OpenStage(0);
        Finish1();
        Done();
        Assert.NotNull(Find("sign 0"));
        Assert.Equal(new[] { "light 1" }, Lights());
        OpenStage(1);
        Finish2();
        Done();
        OpenStage(2);
        Finish3(5);
        Done();
        OpenStage(3);
        Finish4();
        Done();
        Assert.Equal("truck 0", SpriteOf("scroll truck"));
        Assert.NotNull(Find("sign 3"));
        Wait(6);
        Assert.InRange(At("Player").x, -0.18f, -0.16f);
        OpenStage(4);
        Finish5();
        Done();
        OpenStage(5);
        Finish6();
        Done();
        OpenStage(6);
        Sweep(new Vector2(1, 0), 4);
        Done();
        Assert.Null(Find("scroll puddle"));
        Wait(6);
        Assert.InRange(At("Player").x, 5.76f, 5.78f);
        OpenStage(7);
        // Stage 7 ends with Exit after the egg opens, not with the completion window.
        OpenEgg();
        Call("Buttons", "Exit");
        Wait(1.5f);
        OpenStage(8);
        Finish9();
        Done();
        Assert.NotNull(Find("Stage 9"));
        Assert.Equal(new[] { "10 coin" }, Money());
        FinishCash();
        Done();
        // After the last OK, 14 s lead back to the main menu with the tutorial flag saved as 0.
        Wait(14);
        Assert.Equal(0, PlayerPrefs.GetInt("isTutorial"));
        Assert.NotNull(Find("MainMenu"));
        Assert.Null(Find("Loading"));
    }

    /// <summary>
    /// Every stage in the guided run must show the completion window before OK is pressed.
    /// </summary>
    static void Done()
    {
        Assert.True(Completed);
        Ok();
    }

    static string[] Lights() => Engine.All().Where(go => go.activeInHierarchy && go.name.StartsWith("light ")).Select(go => go.name).ToArray();

    [Fact]
    public void InFreePlayThePlayerFollowsTheTargetAndEightFinishedStagesReload()
    {
        FreePlay();
        ToScroll();
        // In free play all nine stage lights are on from the start.
        Assert.Equal(9, Lights().Length);
        Transform target = Find("PlayerTarget").transform;
        target.position = new Vector2(3, target.position.y);
        Wait(6);
        Assert.InRange(At("Player").x, 2.8f, 3.2f);
        // Eight rounds of opening and exiting stage 7 are enough for its sign to show and its
        // light to go out.
        for (int i = 0; i < 8; i++)
        {
            OpenStage(7);
            Call("Buttons", "Exit");
            Wait(1);
        }
        Assert.NotNull(Find("sign 7"));
        Assert.DoesNotContain("light 7", Lights());
        OpenStage(6);
        Sweep(new Vector2(1, 0), 4);
        // In free play, OK after a finished stage returns to the main menu.
        Call("OkeyButton");
        Wait(1);
        Assert.NotNull(Find("MainMenu"));
        Assert.Null(Find("GameWindow"));
    }

    [Fact]
    public void LevelCompleteShowsStarsWaitsForOkAfterPlayGameAndEveryThirdOkShowsAnAd()
    {
        ToScroll();
        OpenStage(6);
        Sweep(new Vector2(1, 0), 4);
        Wait(2);
        Assert.NotNull(Find("Pers"));
        Assert.NotNull(Find("Stars"));
        Call("OkeyButton");
        Wait(1);
        Assert.False(Completed);
        Assert.Null(Find("Stage 6"));
        OpenStage(3);
        Finish4();
        Ok();
        OpenStage(4);
        Finish5();
        Call("OkeyButton");
        Wait(0.6f);
        Assert.NotNull(Find("AdsWindow"));
        Wait(1);
        // Two interstitials are expected: one from PlayGame and one from the ad window that the
        // third OK opened.
        Assert.Equal(2, Output.Split("interstitial shown").Length - 1);
        Wait(1);
        Assert.False(Completed);
        Assert.NotNull(Find("MainScroll"));
    }
}
