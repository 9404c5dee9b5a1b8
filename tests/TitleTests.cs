/*
 * Loads the Intro title scene and drives its buttons by tap messages, with progress flags,
 * `GL_MODE` and billing set beforehand. It checks which dialogs and buttons are active, which ads,
 * analytics events and URLs appear in the log, and which level loads next. The explosion sequence
 * is stepped frame by frame until its confetti appears.
 */
using System.Linq;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

public class TitleTests : GameTest
{
    /// <summary>
    /// Looked up again on each access, so it follows each reload of Intro.
    /// </summary>
    IntroButtons Title => Find<IntroButtons>();

    [Fact]
    public void TitleStartShowsVersionWinsSoundsAndTheUpsell()
    {
        Load("Intro");

        Assert.Equal(typeof(IntroButtons).Assembly.GetName().Version.ToString(), Title.versionText.text);
        // With no wins, the wins label stays empty.
        Assert.Equal("", Title.totalWins.text);
        Assert.True(Find<AudioSource>().isPlaying);
        Assert.Contains("Playing introSnd on Main Camera", Log);
        Assert.Contains("Playing operaSnd", Log);
        Assert.True(Title.upsellDialog.activeSelf);
        // By default the upsell dialog opens and hides the start, video and debug buttons.
        Assert.False(Title.debugButton.activeSelf || Title.startButton.activeSelf || Title.videoButton.activeSelf);
        Assert.Equal("Get 4 Lives\nEVERY TIME YOU PLAY!\n(Lasts 24 Hours)\n\nOnly $0.99", Title.priceField.text);
    }

    [Fact]
    public void TheOpeningDialogFollowsTheLastResult()
    {
        Globals.totalWins = 3;
        Globals.lostGlGame = true;
        Load("Intro");
        Assert.Equal("Total Wins: 3", Title.totalWins.text);
        // A lost game opens the info dialog instead of the upsell.
        Assert.True(Title.infoDialog.activeSelf);
        Assert.False(Title.upsellDialog.activeSelf || Title.winDialog.activeSelf);

        Globals.wonGlGame = true;
        Load("Intro");
        // When won and lost are both set, the win dialog takes precedence.
        Assert.True(Title.winDialog.activeSelf);
        Assert.False(Title.upsellDialog.activeSelf || Title.infoDialog.activeSelf);
    }

    [Fact]
    public void TheButtonsFollowTheModeAndTheLevelsReached()
    {
        Globals.passedLevel10 = true;
        Load("Intro");
        Tap("ClosePressed");
        Assert.True(Title.videoButton.activeSelf);
        // Passing level 10 shows the video button and hides the life extender.
        Assert.False(Title.lifeExtenderButton.activeSelf);

        Globals.GL_MODE = true;
        Load("Intro");
        Tap("ClosePressed");
        // In GL mode both buttons stay hidden and no helper ad is requested.
        Assert.False(Title.videoButton.activeSelf || Title.lifeExtenderButton.activeSelf);
        Assert.DoesNotContain("helper ad", Log);
    }

    [Fact]
    public void AfterLevel5TheHelperAdIsAskedForAndBlocksEndGame()
    {
        Globals.passedLevel5 = true;
        Load("Intro");
        Tap("EndGame");

        // After level 5, ending the game asks for the helper ad instead of leaving Intro.
        Assert.Contains("AdsorbAds helper ad: Need more lives?", Log);
        Assert.True(Globals.isFGLLoading);
        Assert.Equal("Intro", Application.loadedLevelName);
        // The only level load logged is the initial Intro load.
        Assert.Single(Log.Split('\n'), l => l.StartsWith("Loaded level"));
    }

    [Fact]
    public void DialogsOpenAndClosingRestoresTheButtons()
    {
        Load("Intro");
        Tap("ClosePressed");
        Assert.True(Title.startButton.activeSelf && Title.lifeExtenderButton.activeSelf);
        Assert.False(Title.upsellDialog.activeSelf);

        Tap("InfoPressed");
        Assert.True(Title.infoDialog.activeSelf);
        Assert.False(Title.startButton.activeSelf || Title.lifeExtenderButton.activeSelf);

        Tap("UpsellPressed");
        // The 1.5 s run lets the banner's closing scale finish at zero.
        Tap("ClosePressed", 1.5f);
        Assert.False(Title.infoDialog.activeSelf || Title.upsellDialog.activeSelf);
        Assert.True(Title.startButton.activeSelf);
        Assert.Equal(0f, Title.bannerPop.transform.localScale.x);
    }

    [Fact]
    public void LinksOpenTheirPages()
    {
        Load("Intro");
        foreach (var link in new[] { "TermsPressed", "PrivacyPressed", "GooglePlayPressed", "iTunesPressed" }) Tap(link);

        // Only the last path segment of each opened URL is compared, in tap order.
        Assert.Equal(new[] { "terms.jsp", "privacypolicy.jsp", "upsell-main-android", "upsell-main-ios" },
            Log.Split('\n').Where(l => l.StartsWith("OpenURL http://")).Select(l => l.Trim().Split('/').Last()));
    }

    [Fact]
    public void BuyGoodiesUnpaidLogsTheFailureAndGrantsNothing()
    {
        Load("Intro");
        Tap("BuyGoodies");
        Assert.True(Title.buyDialog.activeSelf);
        Tap("BuyPressed");

        Assert.Contains("Flurry event Buy Goodies Shown", Log);
        Assert.Contains("Flurry event Buy Goodies Pressed", Log);
        Assert.Contains("Flurry event Failed Purchase LE", Log);
        // An unpaid purchase logs the failure event and leaves the extender deadline at zero.
        Assert.Equal(0, Globals.lifeExtenderTimeLeft);
        Assert.False(Globals.DEBUG_MODE);
    }

    [Fact]
    public void APaidPurchaseActivatesTheLifeExtender()
    {
        Billing.PaidForTest = true;
        Load("Intro");
        Tap("BuyGoodies");
        Tap("BuyPressed", 1f);
        double deadline = Globals.lifeExtenderTimeLeft;
        Globals.lifeExtenderTimeLeft = 0;
        Globals.Load();

        Assert.Contains("Flurry event Successful Purchase LE", Log);
        // The deadline is 24 hours past the current real time, with 60 s allowed, and `Load`
        // restores it, so it was saved.
        Assert.InRange(deadline - Globals.GetRealTime(), 24 * 3600 - 60, 24 * 3600);
        Assert.Equal(deadline, Globals.lifeExtenderTimeLeft);
        // The label starts a 24-hour countdown, and the button's collider is disabled.
        Assert.StartsWith("Life Extender ACTIVATED!\n23:59.", Title.lifeExtenderLabel.text);
        Assert.False(Title.lifeExtenderButton.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void LoadGameShowsTheIndicatorUntilMainHasLoaded()
    {
        Load("Intro");
        // Running zero seconds shows the indicator while Intro is still loaded; the next frame
        // reaches Main.
        Tap("LoadGame", 0f);
        Assert.Contains("Activity indicator on", Log);
        Assert.Equal("Intro", Application.loadedLevelName);

        Engine.Run(0.02f);
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.Contains("Stopped audio on Main Camera", Log);
        Assert.False(Globals.GetContinueGame());
    }

    [Fact]
    public void LeavingTheTitleLoadsItsLevel()
    {
        Load("Intro");
        Tap("ContinueGame");
        // Continuing offers the neutral video ad and sets both the continue and offered-ad flags.
        Assert.True(Globals.offeredVideoAd && Globals.GetContinueGame());
        Assert.Contains("AdsorbAds neutral ad", Log);

        Tap("ContinueGameQA");
        Assert.Equal("Main", Application.loadedLevelName);

        Load("Intro");
        Tap("TestGyro");
        Assert.Equal("Gyro", Application.loadedLevelName);

        Globals.GL_MODE = true;
        Load("Intro");
        Tap("EndGame");
        // In GL mode, ending the game loads IntroGL instead of asking for the helper ad.
        Assert.Equal("IntroGL", Application.loadedLevelName);
    }

    [Fact]
    public void AWinRunsTheExplosionToTheFinalScreen()
    {
        Globals.wonGlGame = true;
        Load("Intro", 0.5f);
        Assert.True(Title.winDialog.activeSelf);
        Assert.False(Title.explosion.activeSelf);

        // The first sprite returned is skipped, so `frames` holds only the ones after it.
        var frames = Title.explosion.GetComponentsInChildren<UISprite>().Skip(1).ToList();
        // Steps 20 ms frames, for at most 200 frames (4 s), until the confetti appears. At that
        // moment only frame 05 is fully opaque.
        for (int i = 0; i < 200 && !Title.confetti.activeSelf; i++) Engine.Run(0.02f);
        Assert.Contains("Playing explode", Log);
        Assert.Equal(new[] { "explode-05" }, frames.Where(f => f.color.a == 1f).Select(f => f.spriteName));

        Engine.Run(1f);
        // One second later the final screen replaces the explosion, and frame 08 is the only
        // opaque frame left.
        Assert.False(Title.explosion.activeSelf || Title.confetti.activeSelf || Title.winLabel.activeSelf);
        Assert.True(new[] { Title.winLabel1, Title.storeBtn1, Title.storeBtn2, Title.closeBtn, Title.winOwl, Title.winBurst }.All(g => g.activeSelf));
        Assert.Equal("explode-08", frames.Single(f => f.color.a == 1f).spriteName);
    }
}
