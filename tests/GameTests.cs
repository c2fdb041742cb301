/*
 * xUnit tests that drive the game through Player, the same way a player would. The constructor
 * points PlayerPrefs at a fresh temporary file, captures the console in a StringWriter and calls
 * Player.Start. Each test then feeds command lines such as click, drag, pause or quit to
 * Player.Type and checks scene objects, PlayerPrefs values and the captured text. The helpers look
 * objects up with GameObject.Find, so null means that no active object has that name. Dispose
 * restores the console and fails the test if any "Exception in" line was printed, which is how the
 * engine loop reports a script that threw. Tests run one at a time because they share the console,
 * the environment variable and the engine's static object list.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the start does, on a PlayerPrefs file of its own, and plays typed lines.
public class GameTests : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public GameTests()
    {
        // GetTempFileName creates an empty file, so PlayerPrefs starts with no keys and reloads at
        // its next call, because the path has changed.
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.GetTempFileName());
        // Captured before Player.Start, so whatever the game prints from its first frame lands in
        // Said.
        Console.SetOut(output);
        Player.Start();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.DoesNotContain("Exception in", Said);
    }

    static void Type(params string[] lines) { foreach (string line in lines) Player.Type(line); }
    static GameObject Find(string name) { return GameObject.Find(name); }
    /// <summary>
    /// Map steps are objects named by their level number, so StepOf(3) finds the object named "3".
    /// </summary>
    static Step StepOf(int level) { return Find(level.ToString()).GetComponent<Step>(); }
    static bool Enabled(string name) { return Find(name).GetComponent<UIButton>().isEnabled; }
    static string Text(string name) { return Find(name).GetComponent<UILabel>().text; }
    /// <summary>
    /// Slot(20) is the entry at index 20 of Level.level_list, not the object named Cell20; in level
    /// 2 that entry is expected to be Cell26.
    /// </summary>
    static CellData Slot(int index) { return Level.level_list[index].GetComponent<CellData>(); }
    string Said { get { return output.ToString(); } }

    static void Buy(string product)
    {
        // Skips the stub store, whose InitiatePurchase always fails, and hands a made-up product
        // straight to the purchaser on GameController, with both its id and store id set to the
        // given name.
        Find("GameController").GetComponent<CompleteProject.Purchaser>().ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition(product, product), true)));
    }

    [Fact]
    public void MapShowsProgressAndAnOpenStepOpensItsLevel()
    {
        // Set before the map opens, so the map reads one won level.
        PlayerPrefs.SetInt("win_level", 1);
        Type("click ButtonPlay");
        Assert.True(StepOf(1).done_img.activeSelf);
        Assert.True(StepOf(2).next_img.activeSelf);
        Assert.True(StepOf(3).closed_img.activeSelf);

        // A closed step must open nothing, while the open step 2 replaces the map with the level
        // window.
        Type("click 3");
        Assert.Null(Find("LevelWnd"));
        Type("click 2");
        Assert.NotNull(Find("LevelWnd"));
        Assert.Null(Find("MapWnd"));
        Assert.Equal("Cell26", Level.level_list[20].name);
    }

    [Fact]
    public void OpenAllToggleOpensEveryStepAndBack()
    {
        Type("click ButtonPlay", "click OpenLevels");
        Assert.True(Enabled("3"));
        Assert.True(StepOf(3).next_img.activeSelf);
        Type("click OpenLevels");
        Assert.False(Enabled("3"));
        Assert.True(StepOf(3).closed_img.activeSelf);
    }

    [Fact]
    public void DragSwapsMobileCellsWithinReachOnly()
    {
        Type("click ButtonPlay", "click OpenLevels", "click 2");
        // Positions are read first so the refused drags can be shown to leave both cells exactly
        // where they were.
        Vector3 start = Find("Cell26").transform.localPosition, fixedCell = Find("Cell19").transform.localPosition;
        Type("drag Cell26 300 81", "drag Cell19 140 81");
        Assert.Equal(start, Find("Cell26").transform.localPosition);
        Assert.Equal(fixedCell, Find("Cell19").transform.localPosition);
        // No move has been accepted yet, so no half-done level is recorded.
        Assert.Equal(0, PlayerPrefs.GetInt("start_level_flag"));

        // This drop is near enough, so Cell26 trades places with slot 26. The new layout is saved
        // under level_cell20, and the half-done flag is set.
        Type("drag Cell26 140.25 81");
        Assert.Equal(26, Slot(26).cell_ID);
        Assert.Equal(27, Slot(20).cell_ID);
        Assert.True(Slot(26).joint_red);
        Assert.True(Slot(26).GetComponent<CellGetChild>().light_img[5].activeSelf);
        Assert.False(Slot(20).GetComponent<CellGetChild>().light_img[0].activeSelf);
        Assert.Equal(27, PlayerPrefs.GetInt("level_cell20"));
        Assert.Equal(1, PlayerPrefs.GetInt("start_level_flag"));
    }

    [Fact]
    public void WinningALevelRunsTheMechanismAndMarksTheMap()
    {
        Type("click ButtonPlay", "click 1", "drag Cell27 140.25 -81");
        Assert.Contains("banner 320x50 shown", Said);
        Assert.Equal(1, PlayerPrefs.GetInt("win_level"));
        Assert.Equal(0, PlayerPrefs.GetInt("start_level_flag"));
        // The third argument compares to three decimal places, so a float that only rounds to 0.4
        // still passes.
        Assert.Equal(0.4f, Find("Mechanism1").GetComponentInChildren<TweenColor>().duration, 3);
        Assert.Equal(4f, Slot(27).GetComponent<CellGetChild>().light_img[3].GetComponent<TweenColor>().duration);
        // The pattern fixes the order: the interstitial is shown first and a new one is loaded
        // after it, with only whitespace between the two lines.
        Assert.Matches("interstitial shown\\s+Admob: interstitial loaded", Said);

        Type("click ButtonMap");
        Assert.True(StepOf(1).done_img.activeSelf);
        Assert.True(StepOf(2).next_img.activeSelf);
    }

    [Fact]
    public void HalfDoneLevelIsOfferedAtTheNextStartAndRestartsAnew()
    {
        Type("click ButtonPlay", "click OpenLevels", "click 2", "drag Cell26 140.25 81");
        // A second start on the same PlayerPrefs file acts as a new launch, which must offer the
        // saved layout through ButtonContinue.
        Player.Start();
        Type("click ButtonContinue");
        Assert.Equal(27, Slot(20).cell_ID);
        Assert.Equal(26, Slot(26).cell_ID);

        Type("click ButtonRestart");
        Assert.Equal(26, Slot(20).cell_ID);
        Assert.Contains("Restarted / Level number: 1.2", Said);
    }

    [Fact]
    public void HintsSendACellHomeAndFixIt()
    {
        Type("click ButtonPlay", "click OpenLevels", "click 2", "click ButtonPrompt");
        Assert.NotNull(Find("ShopWnd"));
        Assert.Contains("banner removed", Said);

        // Set directly instead of bought. Two hints let one be spent and one be left, which Label
        // then shows as "1".
        PlayerPrefs.SetInt("CountPrompt", 2);
        Type("click CloseShop", "click ButtonPrompt", "click Cell26");
        Assert.Equal(26, Slot(26).cell_ID);
        Assert.Equal("cell_fixed", Slot(26).GetComponent<CellGetChild>().normalImg.GetComponent<UISprite>().spriteName);
        Assert.Equal(1, PlayerPrefs.GetInt("CountPrompt"));
        Assert.Equal("1", Text("Label"));
        Assert.Null(Find("Armed"));

        // With -1, a hint is used without lowering the count and the label is empty, the same
        // display as after buying promptunlim.
        PlayerPrefs.SetInt("CountPrompt", -1);
        Type("click ButtonPrompt", "click Cell27");
        Assert.NotNull(Find("WinPanel"));
        Assert.Equal(-1, PlayerPrefs.GetInt("CountPrompt"));
        Assert.Equal("", Text("Label"));
        // Once the level is won, the hint button must arm nothing.
        Type("click ButtonPrompt");
        Assert.Null(Find("Armed"));
    }

    [Fact]
    public void ShopShowsItsStateOverTheLevel()
    {
        Type("click ButtonPlay", "click 1", "click ButtonPrompt");
        Assert.Equal("0", Text("CountPromptShop"));
        Assert.NotNull(Find("TutorialShare"));
        Assert.Null(Find("MechanismWnd"));
        Assert.True(Enabled("ButtonShare") && Enabled("ButtonVideo"));

        Type("click CloseShop");
        Assert.Null(Find("ShopWnd"));
        Assert.NotNull(Find("MechanismWnd"));
    }

    [Fact]
    public void PurchasesStayUnpaidUnlessCompleted()
    {
        // Each purchase click goes through the stub store and fails, and restoring is refused on
        // Android, so neither hints nor ad removal are stored.
        Type("click ButtonPlay", "click 1", "click ButtonPrompt", "click Prompt10", "click AdDelete", "click ButtonRestore");
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'prompt10a'", Said);
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", Said);
        Assert.Equal(0, PlayerPrefs.GetInt("CountPrompt"));
        Assert.Equal(0, PlayerPrefs.GetInt("ad_delete"));

        Buy("prompt10a");
        Assert.Equal("10", Text("CountPromptShop"));
        Buy("promptunlim");
        Assert.Equal("", Text("CountPromptShop"));
        Buy("addelete");
        Type("click CloseShop");
        Assert.Equal("", Text("Label"));

        // Only output after this point is checked, so ads shown earlier in the test don't count
        // against the bought ad removal.
        int before = Said.Length;
        Type("click ButtonRestart", "drag Cell27 140.25 -81");
        Assert.Equal(1, PlayerPrefs.GetInt("win_level"));
        Assert.DoesNotContain("Admob", Said.Substring(before));
    }

    [Fact]
    public void RewardedVideoAddsAHintOnceADay()
    {
        Type("click ButtonPlay", "click 1", "click ButtonPrompt", "click ButtonVideo");
        Assert.Equal(1, PlayerPrefs.GetInt("CountPrompt"));
        Assert.Equal("1", Text("CountPromptShop"));
        Assert.False(Enabled("ButtonVideo"));

        // Resetting the count shows that a second video in the same run gives no hint, because the
        // button stays disabled.
        PlayerPrefs.SetInt("CountPrompt", 0);
        Type("click CloseShop", "click ButtonPrompt", "click ButtonVideo");
        Assert.False(Enabled("ButtonVideo"));
        Assert.Equal(0, PlayerPrefs.GetInt("CountPrompt"));
    }

    [Fact]
    public void ShareAddsTwoHintsOnceADay()
    {
        Type("click ButtonPlay", "click 1", "click ButtonPrompt", "click ButtonShare");
        Assert.Contains("shared https://example.com/game", Said);
        Assert.Equal(2, PlayerPrefs.GetInt("CountPrompt"));
        Assert.False(Enabled("ButtonShare"));
    }

    [Fact]
    public void ShareLinksOpenEscapedAddresses()
    {
        // Each address goes through Application.OpenURL, which the stub only prints. The expected
        // text has spaces as + and &, : and / percent-escaped, as WebUtility.UrlEncode gives them.
        Type("click ButtonVK", "click ButtonTwitter", "click ButtonFacebook");
        Assert.Contains("share.php?title=Hex+tubes&description=Swap+the+cells+%26+run+the+mechanism&image=https%3A%2F%2Fexample.com%2Fgame.png", Said);
        Assert.Contains("tweet?text=Swap+the+cells+%26+run+the+mechanism&url=https%3A%2F%2Fexample.com%2Fgame", Said);
        Assert.Contains("feed?app_id=1234567890&link=https%3A%2F%2Fexample.com%2Fgame", Said);
    }

    [Fact]
    public void SoundSwitchesAreKeptAndPauseStopsTheMusic()
    {
        Type("click MusicOn", "click SoundOn");
        // A new start checks that both switches were kept: the off buttons show and both volumes
        // are zero.
        Player.Start();
        AudioSource music = Find("GameController").GetComponent<AudioSource>();
        Assert.Null(Find("MusicOn"));
        Assert.NotNull(Find("SoundOff"));
        Assert.Equal(0f, music.volume);
        Assert.Equal(0f, NGUITools.soundVolume);

        // Switching the music back on restores its volume to 0.6. Pausing must stop it through the
        // stub AudioSource, and resuming must start it again.
        Type("click MusicOff", "pause");
        Assert.Equal(0.6f, music.volume);
        Assert.NotNull(Find("MusicOn"));
        Assert.False(music.isPlaying);
        Type("resume");
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void LabelsShowLevelAndScore()
    {
        PlayerPrefs.SetInt("win_level", 2);
        // Set before a second start, so the new launch reads it when it fills the Score label.
        Player.Start();
        Assert.Equal("2/150", Text("Score"));
        Type("click ButtonPlay", "click 3");
        Assert.Equal("Level: 3", Text("LevelLabel"));
    }

    [Fact]
    public void AnalyticsLogsTheSessionAndLevelEvents()
    {
        Type("click ButtonPlay", "click 1", "click ButtonPrompt", "click CloseShop", "drag Cell27 140.25 -81", "quit");
        Assert.Contains("Analytics: screen Game", Said);
        Assert.Contains("Prompts / Level number: 1.1", Said);
        Assert.Contains("Won / Level number: 1.1", Said);
        // EndsWith, with the trailing newline, checks that this is the very last line printed,
        // after quit.
        Assert.EndsWith("Analytics: session stopped" + Environment.NewLine, Said);
    }

    [Fact]
    public void PayScreenSendsTheTypedProductAndShowsTheAnswer()
    {
        // The typed product name must reach the payment request, and a result line is expected
        // even though no payment is made.
        Type("type coins", "press Call Pay");
        Assert.Contains("Facebook: purchaseitem of 1 'coins' asked", Said);
        Assert.Contains("Result: no payment can be made", Said);
    }
}
