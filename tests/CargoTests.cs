/*
 * Drives the crane level through scripted input and checks its outcomes: lifting and setting down
 * cargo, the cargo dropping on contact while turning, pausing, winning with a saved star grade,
 * the clock running out, other ways to lose, and obstacle time penalties. Each test loads the
 * Crane scene first and reads results from GameData, PlayerPrefs, scene objects and the shared
 * log. The helpers build on one another: Lift loads the scene and lowers the disc onto the cargo
 * through Down, Unload swings the crane and releases the load, and WinAt jumps straight to a won
 * state.
 */
using System;
using UnityEngine;
using Xunit;

public class CargoTests : Play {
    static Transform T(string name) { return Find(name).transform; }
    /// <summary>
    /// A menu or marker counts as shown when its local scale is exactly one; the unload marker is
    /// expected at scale zero once the cargo is set down.
    /// </summary>
    static bool One(string name) { return T(name).localScale == Vector3.one; }

    // Opens the crane and pulls the disc stick up over the cargo, then runs the rest.
    static void Down(params string[] then) {
        Do("click controlModeChangeButton", "wait 5.5", "stick discStick 0 1", "wait 0.1", "stick discStick 0 0");
        Do(then);
    }

    static void Lift() {
        Load("Crane");
        Down("wait 3");
    }

    /// <summary>
    /// Holds the crane stick right for 3 s to swing away, then pulses the disc stick down for 0.1 s
    /// and allows 4 s for the drop; it expects the cargo to be hanging from the disc, as Lift
    /// leaves it.
    /// </summary>
    static void Unload() {
        Do("stick craneJoyStick 1 0", "wait 3", "stick craneJoyStick 0 0",
            "stick discStick 0 -1", "wait 0.1", "stick discStick 0 0", "wait 4");
    }

    // Wins at once with t s left: the cargo stands unloaded in the unload area.
    static void WinAt(float t) {
        Load("Crane");
        T("Cargo").position = T("UnloadArea").position;
        Get<Cargocontrol>("Cargo").unloaded = true;
        GameData.gameTime = t;
        Do("wait 0.1");
    }

    /// <summary>
    /// Waits 1 s before checking, which gives the game over menu time to appear.
    /// </summary>
    static void Over() {
        Do("wait 1");
        Assert.True(One("GameOverMenu"));
    }

    [Fact]
    public void DiscPicksUpAndSetsDownCargo() {
        Lift();
        Transform cargo = T("Cargo");
        // A grabbed cargo is parented to the disc, and a height above 1 shows that it was lifted.
        Assert.Equal(T("Disc"), cargo.parent);
        Assert.True(cargo.position.y > 1);
        Unload();
        Assert.Null(cargo.parent);
        Assert.True(Get<Cargocontrol>("Cargo").unloaded);
        Assert.True(T("UnloadArea.marker").localScale == Vector3.zero);
    }

    [Fact]
    public void UnloadedCargoIsNotGrabbed() {
        Load("Crane");
        Get<Cargocontrol>("Cargo").unloaded = true;
        Down("wait 3");
        Assert.Null(T("Cargo").parent);
        Assert.Null(Get<DiscControl>("Disc").currentCargo);
    }

    [Fact]
    public void CargoTouchedWhileTurningDrops() {
        // The first touch comes before any turning and must not drop the cargo; the same touch
        // after 0.5 s of crane turning must detach it.
        Lift();
        Transform cargo = T("Cargo"), body = T("DongtaiBody");
        Vector3 away = body.position;
        body.position = cargo.position;
        Do("wait 0.1");
        Assert.Equal(T("Disc"), cargo.parent);
        body.position = away;
        Do("stick craneJoyStick 1 0", "wait 0.5");
        body.position = cargo.position;
        Do("wait 0.1");
        Assert.Null(cargo.parent);
    }

    [Fact]
    public void PauseHoldsTheDisc() {
        Load("Crane");
        Down("click stopButton", "wait 0.5");
        // While paused, the disc must stay above 1.6, and 2.5 s later the cargo must still be
        // unparented, so no grab happens during the pause.
        Assert.True(T("Disc").position.y > 1.6f);
        Do("wait 2.5");
        Assert.Null(T("Cargo").parent);
    }

    [Fact]
    public void WinShowsMenuWithStars() {
        Lift();
        Unload();
        Do("wait 2");
        // The full run earns all three stars, saved as 3 under Level1; the default of -1 would
        // show that nothing was written.
        Assert.Contains("GameWin", log.ToString());
        Assert.Equal(T("tk2dUIManager"), T("WinMenu(Clone)").parent);
        Assert.True(One("s1") && One("s2") && One("s3"));
        Assert.Equal(3, PlayerPrefs.GetInt("Level1", -1));
        Do("click nextButton", "wait 2");
        Assert.Contains("scene Level2", log.ToString());
    }

    [Fact]
    public void GradeKeepsBestByThresholds() {
        // The grade steps up between 40.01 and 40.03, between 70.01 and 70.03, and between 100.01
        // and 100.03 s left. The last case, a one-star time after a three-star save, checks that
        // the best grade is kept. Each WinAt reloads the scene, while PlayerPrefs carries over.
        float[] left = { 40.01f, 40.03f, 70.01f, 70.03f, 100.01f, 100.03f, 40.03f };
        int[] saved = { 0, 1, 1, 2, 2, 3, 3 };
        for (int i = 0; i < left.Length; i++) {
            WinAt(left[i]);
            Assert.Equal(saved[i], PlayerPrefs.GetInt("Level1", -1));
        }
    }

    [Fact]
    public void NextPastLastOpensChooser() {
        // This is set before WinAt loads the scene, so the won level is the last one, and next
        // must go to the chooser without a loading widget.
        GameData.currentLevel = GameData.totalLevel;
        WinAt(150);
        Do("click nextButton", "wait 2");
        Assert.Equal("ChooseLevel", Application.loadedLevelName);
        Assert.Null(Find("LoadingWidget(Clone)"));
    }

    [Fact]
    public void ClockRunningOutEndsGame() {
        foreach (string[] p in new[] { new[] { "retry", "Crane" }, new[] { "choose", "ChooseLevel" }, new[] { "back", "StartSurface" } }) {
            Load("Crane");
            GameData.gameTime = 0.01f;
            Over();
            Assert.Contains("Time Over", log.ToString());
            // Clearing the log stops the scene check below from matching an entry from an earlier
            // round of the loop.
            log.GetStringBuilder().Clear();
            Do("click GameOverMenu." + p[0] + "Button", "wait 2");
            Assert.Contains("scene " + p[1], log.ToString());
        }
    }

    [Fact]
    public void MishapsEndGame() {
        // Each round reloads the scene and applies one mishap. It moves the AutoLan, the
        // DongtaiBody retagged as Trailer, or the JingtaiBody onto the disc's position, or it
        // places the Car at (0, -1, 0) or the Cargo at (0, -5, 0). Every mishap must end in the
        // game over menu.
        foreach (Action<Vector3> a in new Action<Vector3>[] {
            d => T("AutoLan").position = d,
            d => { Find("DongtaiBody").tag = "Trailer"; T("DongtaiBody").position = d; },
            d => T("JingtaiBody").position = d,
            d => T("Car").position = Vector3.down,
            d => T("Cargo").position = Vector3.down * 5 }) {
            Load("Crane");
            a(T("Disc").position);
            Over();
        }
    }

    [Fact]
    public void ObstaclesCostTimeAndSweep() {
        Load("Crane");
        Transform body = T("DongtaiBody"), lan = T("AutoLan");
        Vector3 away = body.position, car = T("Car").position;
        float t = GameData.gameTime;
        // The body touches the car, separates, then touches it again, making two separate
        // contacts.
        body.position = car;
        Do("wait 0.1");
        body.position = away;
        Do("wait 0.1");
        body.position = car;
        Do("wait 0.1");
        // The clock must be 3.3 s lower, to two decimals, after the three 0.1 s waits and the two
        // contacts.
        Assert.Equal(t - 3.3f, GameData.gameTime, 2);
        float lo = 360, hi = 0;
        // Over 500 frames the AutoLan's local yaw must sweep from about 220 to about 300 degrees,
        // within half a degree at each end.
        for (int i = 0; i < 500; i++) {
            Engine.Frame();
            lo = Math.Min(lo, lan.localRotation.eulerAngles.y);
            hi = Math.Max(hi, lan.localRotation.eulerAngles.y);
        }
        Assert.InRange(lo, 219.5f, 220.5f);
        Assert.InRange(hi, 299.5f, 300.5f);
    }
}
