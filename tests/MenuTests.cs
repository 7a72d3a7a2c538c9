/*
 * Checks the menu scenes through scripted clicks, keys and drags. Covered are the start screen and
 * its settings panel, the sound and music switches stored in PlayerPrefs, the opening box, page
 * swiping on the help and chooser screens, and the locks and stars on level buttons. X reads a
 * world x and LocalX a local x, and these are compared to fixed positions to two or three
 * decimals. NextStart stands for a later launch, so a test can check what the start screen reads
 * back from stored values.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Play {
    static float X(string name) { return Find(name).transform.position.x; }
    static float LocalX(string name) { return Find(name).transform.localPosition.x; }

    static void NextStart() {
        Restart();
        Load("StartSurface");
        Do("wait 1");
    }

    // Lock shown: -1; else the number of stars shown.
    static int Stars(int level) {
        LevelButtonControl b = Get<LevelButtonControl>("Button_" + level);
        // A button counts as locked when its lock renderer is enabled; stars are counted only when
        // no lock is shown.
        if (b.lockLevel.renderer.enabled) return -1;
        int n = 0;
        foreach (tk2dSprite s in new[] { b.star1, b.star2, b.star3 }) if (s.renderer.enabled) n++;
        return n;
    }

    [Fact]
    public void StartScreenOpensScenesAndEscapeQuits() {
        // Each button is clicked from a fresh load of StartSurface, because each of these clicks
        // leaves the scene.
        Load("StartSurface");
        Do("click b_StartGame", "wait 0.1");
        Assert.Equal("ChooseLevel", Application.loadedLevelName);
        Load("StartSurface");
        Do("click b_Help", "wait 0.1");
        Assert.Equal("Help", Application.loadedLevelName);
        Load("StartSurface");
        Do("key Escape", "wait 0.1");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void SettingPanelSlidesInAndBackAndEscapeHideIt() {
        Load("StartSurface");
        Do("click b_Setting", "wait 1");
        // The position is compared as a string, so each axis must match to two decimals.
        Assert.Equal("(-1.02, 0.32, 7.00)", Find("settingGameObject").transform.position.ToString());
        Do("click back", "wait 1");
        Assert.Equal(-3, X("settingGameObject"), 2);
        // With the panel open, Escape hides it just as back does and must not quit, unlike Escape
        // on the bare start screen.
        Do("click b_Setting", "wait 1", "key Escape", "wait 1");
        Assert.Equal(-3, X("settingGameObject"), 2);
        Assert.False(Engine.quitRequested);
    }

    [Fact]
    public void SwitchesSaveOffAndNextStartReadsThemBack() {
        Load("StartSurface");
        Do("wait 1", "click sound", "click Bgm", "wait 1");
        // The default of 1 means a missing key would fail the test, so turning a switch off must
        // write 0.
        Assert.Equal(0, PlayerPrefs.GetFloat("SoundValue", 1));
        Assert.Equal(0, PlayerPrefs.GetFloat("BgmValue", 1));
        // The switch knob sits at local x 0.155 when off; the first-run test expects -0.14 when
        // on.
        Assert.Equal(0.155, LocalX("sound"), 3);
        Assert.True(Camera.main.audio.mute);
        NextStart();
        Assert.False(GameData.isOnSound);
        Assert.False(GameData.isOnBgm);
        Assert.Equal(0.155, LocalX("sound"), 3);
        Assert.Equal(0.155, LocalX("Bgm"), 3);
        Assert.True(Camera.main.audio.mute);
        Assert.False(Camera.main.audio.isPlaying);
    }

    [Fact]
    public void FirstRunAndStoredValuesAboveZeroAreOn() {
        Load("StartSurface");
        Do("wait 1");
        Assert.True(GameData.isOnSound && GameData.isOnBgm);
        Assert.Equal(-0.14, LocalX("sound"), 3);
        Assert.True(Camera.main.audio.isPlaying);
        // A stored 0.5 must count as on, because any value above zero turns a switch on.
        PlayerPrefs.SetFloat("SoundValue", 0.5f);
        PlayerPrefs.SetFloat("BgmValue", 0.5f);
        NextStart();
        Assert.True(GameData.isOnSound && GameData.isOnBgm);
        Assert.Equal(-0.14, LocalX("Bgm"), 3);
        Assert.False(Camera.main.audio.mute);
    }

    [Fact]
    public void BoxIsHiddenThenOpens() {
        Load("StartSurface");
        // Both stay at scale zero until the box is clicked; opening plays the Open clip, and after
        // 1.5 s both are at full scale.
        Assert.Equal(Vector3.zero, Find("t_Pic").transform.localScale);
        Assert.Equal(Vector3.zero, Find("t_txt").transform.localScale);
        Do("click box");
        tk2dSpriteAnimator a = Get<tk2dSpriteAnimator>("animator");
        Assert.Equal("Open", a.CurrentClip);
        Assert.True(a.Playing);
        Do("wait 1.5");
        Assert.Equal("(1.00, 1.00, 1.00)", Find("t_Pic").transform.localScale.ToString());
        Assert.Equal("(1.00, 1.00, 1.00)", Find("t_txt").transform.localScale.ToString());
    }

    [Fact]
    public void HelpQuickSwipesTurnPages() {
        Load("Help");
        // A short drag lasting 0.1 s turns one page, moving pagesParent from 0 to -3.5; the
        // reverse swipe brings it back to 0.
        Do("drag 480 320 380 320 0.1", "wait 1.5");
        Assert.Equal(-3.5, X("pagesParent"), 2);
        Do("drag 380 320 480 320 0.1", "wait 1.5");
        Assert.Equal(0, X("pagesParent"), 2);
    }

    [Fact]
    public void HelpSlowDragPastHalfSettlesOnThatPage() {
        Load("Help");
        // This drag lasts 1 s, too slow to count as a swipe, so the page changes only because the
        // drag passes half a page.
        Do("drag 480 320 250 320 1", "wait 1.5");
        Assert.Equal(-3.5, X("pagesParent"), 2);
        Do("drag 250 320 480 320 1", "wait 1.5");
        Assert.Equal(0, X("pagesParent"), 2);
    }

    [Fact]
    public void HelpBackEscapeAndMoreGames() {
        Load("Help");
        Do("click b_moregames");
        Assert.Contains("MoreGame", log.ToString());
        Do("click b_Goback", "wait 0.1");
        Assert.Equal("StartSurface", Application.loadedLevelName);
        Load("Help");
        Do("key Escape", "wait 0.1");
        Assert.Equal("StartSurface", Application.loadedLevelName);
    }

    [Fact]
    public void ChooserShowsGradesAndLoadsAnOpenLevel() {
        PlayerPrefs.SetInt("Level1", 2);
        PlayerPrefs.SetInt("Level2", 0);
        Load("ChooseLevel");
        // Level1 at grade 2 shows two stars, Level2 at grade 0 shows an open button with no stars,
        // and level 3 stays locked because level 2 has no grade above zero.
        Assert.Equal(new[] { 2, 0, -1 }, new[] { Stars(1), Stars(2), Stars(3) });
        // Clicking the locked button must neither show a loading widget nor leave the chooser.
        Do("click Button_3", "wait 2.5");
        Assert.Null(Find("LoadingWidget(Clone)"));
        Assert.Equal("ChooseLevel", Application.loadedLevelName);
        Do("click Button_2");
        Assert.NotNull(Find("LoadingWidget(Clone)"));
        // The scene must switch between 1.9 and 2.2 s after the click on the open level.
        Do("wait 1.9");
        Assert.Equal("ChooseLevel", Application.loadedLevelName);
        Do("wait 0.3");
        Assert.Equal("Crane", Application.loadedLevelName);
        Assert.Equal(2, GameData.currentLevel);
        Assert.Contains("scene Level2", log.ToString());
    }

    [Fact]
    public void LevelOneIsOpenAndNextOpensAfterAGradeAboveZero() {
        Load("ChooseLevel");
        // With nothing saved, level 1 is open with no stars and level 2 is locked; a saved grade
        // of 1 opens level 2.
        Assert.Equal(new[] { 0, -1 }, new[] { Stars(1), Stars(2) });
        PlayerPrefs.SetInt("Level1", 1);
        Load("ChooseLevel");
        Assert.Equal(new[] { 1, 0 }, new[] { Stars(1), Stars(2) });
    }

    [Fact]
    public void ChooserPagesTurnStopAtTheLastAndBackGoesHome() {
        Load("ChooseLevel");
        Do("drag 480 320 380 320 0.1", "wait 1.5");
        Assert.Equal(-3.5, X("pagesParent"), 2);
        Do("drag 380 320 480 320 0.1", "wait 1.5");
        Assert.Equal(0, X("pagesParent"), 2);
        // Five swipes from the first page stop at -14, which is four pages of 3.5, so the fifth
        // swipe and the slow drag after it must not move past the last page.
        for (int i = 0; i < 5; i++) Do("drag 480 320 380 320 0.1", "wait 1.5");
        Assert.Equal(-14, X("pagesParent"), 2);
        Do("drag 480 320 250 320 1", "wait 1.5");
        Assert.Equal(-14, X("pagesParent"), 2);
        Do("click b_Goback", "wait 0.1");
        Assert.Equal("StartSurface", Application.loadedLevelName);
    }
}
