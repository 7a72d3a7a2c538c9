/*
 * Drives the truck and crane in the Crane scene through Do commands such as press, click, axis,
 * drag, stick and wait. Results come from the wheel colliders, lamps, clock text and named
 * transforms. The car property reads Car.GetInstance on each access, so it follows scene reloads.
 */
using UnityEngine;
using Xunit;

public class TruckTests : Play {
    static Car car { get { return Car.GetInstance(); } }
    static string Clock { get { return Get<tk2dTextMesh>("Timetext").text; } }
    static void Near(Vector3 a, Vector3 b) { Assert.True((a - b).magnitude < 1e-3f, a + " " + b); }
    /// <summary>
    /// Unity reports Euler angles from 0 to 360, so a turn of −30° reads 330, as in the rocker
    /// check.
    /// </summary>
    static float X(string name) { return Find(name).transform.localRotation.eulerAngles.x; }
    static float Y(string name) { return Find(name).transform.localRotation.eulerAngles.y; }

    [Fact]
    public void PlaysTheChosenLevel() {
        GameData.currentLevel = 6;
        GameData.loadingPlayerPrefs = Scenes.loading;
        GameData.InstantiateLoading();
        Load("Crane");
        Assert.Equal("Crane", Application.loadedLevelName);
        Assert.NotNull(Find("Terrain"));
        Assert.Contains("scene Level6", log.ToString());
        Assert.Null(Find("LoadingWidget(Clone)"));
        Assert.Contains("AdsHandler: an ad was asked for", log.ToString());
        // The asserted clocks fit 199 + 50 × ((level − 1) / 5) in integer division: level 5 gives
        // 199, level 6 gives 249 and level 11 gives 299.
        Assert.Equal("Time:249s", Clock);
        Do("wait 1");
        Assert.Equal("Time:248s", Clock);
    }

    [Fact]
    public void ClockGivesFiftyMoreForEachFullFiveLevels() {
        foreach (int level in new[] { 5, 11 }) {
            GameData.currentLevel = level;
            Load("Crane");
            Assert.Equal(level == 5 ? "Time:199s" : "Time:299s", Clock);
        }
    }

    [Fact]
    public void GasDrivesAndLettingGoBrakes() {
        Load("Crane");
        // Gas drives only the front wheels at maxMoto with no rear brake; letting go zeroes torque
        // and brakes all four wheels at carBreakToque.
        Do("press gasButton", "wait 0.1");
        Assert.Equal(car.maxMoto, car.wfl.motorTorque);
        Assert.Equal(car.maxMoto, car.wfr.motorTorque);
        Assert.Equal(0, car.wbl.brakeTorque);
        Do("release gasButton", "wait 0.1");
        Assert.Equal(0, car.wfr.motorTorque);
        foreach (WheelCollider w in new[] { car.wfl, car.wfr, car.wbl, car.wbr }) Assert.Equal(car.carBreakToque, w.brakeTorque);
    }

    [Fact]
    public void ReverseAndBrakeLights() {
        Load("Crane");
        // The TierodButton click turns gas into reverse torque; braking puts 20 on the rear right
        // wheel and lights both lamps until released.
        Do("click TierodButton", "press gasButton", "wait 0.1");
        Assert.Equal(-car.maxMoto, car.wfl.motorTorque);
        Assert.Equal(-car.maxMoto, car.wfr.motorTorque);
        Do("release gasButton", "press breakeButton", "wait 0.1");
        Assert.Equal(20, car.wbr.brakeTorque);
        Assert.True(car.leftLight.enabled && car.rightLight.enabled);
        Do("release breakeButton", "wait 0.1");
        Assert.False(car.leftLight.enabled || car.rightLight.enabled);
    }

    [Fact]
    public void SteersByAxisOrDial() {
        Load("Crane");
        // A full right axis gives maxSteer on both front wheels and lights only the right lamp; a
        // full left axis swaps the lamps.
        Do("axis Horizontal 1", "press gasButton", "wait 0.1");
        Assert.Equal(car.maxSteer, car.wfl.steerAngle);
        Assert.Equal(car.maxSteer, car.wfr.steerAngle);
        Assert.True(car.rightLight.enabled && !car.leftLight.enabled);
        Do("axis Horizontal -1", "wait 0.1");
        Assert.True(car.leftLight.enabled && !car.rightLight.enabled);
        // With isPC false, a 0.5 s drag from 30 px right of the dial's screen centre to 30 px
        // above it should steer to −7.5; after 3 s idle the wheels come back near straight.
        GameData.isPC = false;
        PanCtrl pan = Get<PanCtrl>("pan");
        Vector3 p = pan.UIcamera.WorldToScreenPoint(pan.transform.position);
        Do($"drag {p.x + 30} {p.y} {p.x} {p.y + 30} 0.5");
        Assert.Equal(-7.5f, car.wfl.steerAngle, 1);
        Do("wait 3");
        Assert.InRange(car.wfr.steerAngle, -0.1f, 0.1f);
    }

    [Fact]
    public void ViewToggleSwapsGodAndFirstPersonCameras() {
        Load("Crane");
        CameraFollow god = Get<CameraFollow>("GameMain.godCamera");
        Do("click changeViewButton", "wait 0.1");
        Assert.False(god.gameObject.activeSelf);
        Assert.True(car.fistCamera.enabled && car.fistCamera.gameObject.activeSelf);
        Do("click changeViewButton", "wait 0.1");
        Assert.True(god.enabled && god.gameObject.activeSelf);
        Assert.False(car.fistCamera.enabled || car.fistCamera.gameObject.activeSelf);
    }

    [Fact]
    public void GodCameraKeepsNearAndInFrontOfWalls() {
        Load("Crane");
        Transform god = Find("GameMain.godCamera").transform;
        // From (20, 0.5, 0) the god camera is expected at (15, 8, −12). A trigger wall leaves it
        // at (5, 8, −12), while a solid one pulls it to z −6.5 on the camera's side and logs the
        // wall's name.
        car.transform.position = new Vector3(20, 0.5f, 0);
        Do("wait 0.1");
        Near(new Vector3(15, 8, -12), god.position);
        car.transform.position = new Vector3(0, 0.5f, 0);
        GameObject wall = new GameObject("Wall");
        wall.transform.position = new Vector3(0, 5, -6);
        wall.transform.localScale = new Vector3(12, 4, 1);
        Collider c = wall.AddComponent<Collider>();
        c.isTrigger = true;
        Do("wait 0.1");
        Near(new Vector3(5, 8, -12), god.position);
        c.isTrigger = false;
        Do("wait 0.02");
        Assert.Equal(-6.5f, god.position.z, 3);
        Assert.Contains(" Name : Wall", log.ToString());
    }

    [Fact]
    public void PauseStopsTheClockAndRetryReloads() {
        Load("Crane");
        // While paused, StopMenu reaches full scale and the clock holds for 2 s; continue removes
        // the menu and lets the clock run again.
        Do("click stopButton", "wait 0.5");
        string at = Clock;
        Near(Vector3.one, Find("StopMenu").transform.localScale);
        Do("wait 2");
        Assert.Equal(at, Clock);
        Do("click continueButton", "wait 1.5");
        Assert.Null(Find("StopMenu"));
        Assert.NotEqual(at, Clock);
        Do("click stopButton", "wait 0.5", "click StopMenu.retryButton", "wait 0.1");
        // Split yields one more piece than there are matches, so two "scene Crane" lines mean the
        // retry reloaded the scene.
        Assert.Equal(2, log.ToString().Split("scene Crane").Length - 1);
        Assert.Equal("Time:199s", Clock);
    }

    [Fact]
    public void PauseMenuLeadsToChooserAndStart() {
        // Each pass reloads Crane: back leads to StartSurface and choose leads to ChooseLevel.
        foreach (string item in new[] { "choose", "back" }) {
            Load("Crane");
            Do("click stopButton", $"click StopMenu.{item}Button", "wait 0.1");
            Assert.Equal(item == "back" ? "StartSurface" : "ChooseLevel", Application.loadedLevelName);
        }
    }

    [Fact]
    public void CraneUnfoldsAndFoldsBack() {
        Load("Crane");
        // Crane mode freezes the truck body and hides the toggle and god camera while it unfolds;
        // 5.5 s later the leg is down, the hander is at 11° and the toggle is back.
        Do("click controlModeChangeButton", "wait 0.1");
        Assert.NotNull(Find("craneMenu"));
        Assert.Null(Find("truckMenu"));
        Assert.Equal(RigidbodyConstraints.FreezeAll, car.rigidbody.constraints);
        Assert.Null(Find("controlModeChangeButton"));
        Assert.Null(Find("GameMain.godCamera"));
        Do("wait 5.5");
        Assert.Equal(-0.41f, Find("leg").transform.localPosition.y, 3);
        Assert.Equal(11, X("hander"), 3);
        Assert.NotNull(Find("controlModeChangeButton"));
        Do("click controlModeChangeButton", "wait 5");
        Assert.NotNull(Find("truckMenu"));
        Assert.Null(Find("craneMenu"));
        Assert.Equal(RigidbodyConstraints.None, car.rigidbody.constraints);
        Assert.Equal(0, Find("leg").transform.localPosition.y, 3);
        Assert.Equal(3.71f, X("hander"), 3);
        Assert.NotNull(Find("GameMain.godCamera"));
    }

    [Fact]
    public void CraneWaitsForTheTruckToStop() {
        Load("Crane");
        // At a speed of 4 along z the toggle click is ignored; once the truck has stopped, the
        // same click opens crane mode.
        car.rigidbody.velocity = new Vector3(0, 0, 4);
        Do("wait 0.1", "click controlModeChangeButton", "wait 0.1");
        Assert.Null(Find("craneMenu"));
        car.rigidbody.velocity = Vector3.zero;
        Do("wait 0.1", "click controlModeChangeButton", "wait 0.1");
        Assert.NotNull(Find("craneMenu"));
    }

    [Fact]
    public void StickTurnsTheCraneAndTiltsTheRocker() {
        Load("Crane");
        // A full stick held for 1 s turns the body to 30°, raises the hander to 19–22° and tilts
        // the rocker to (30, 330, 0).
        Do("click controlModeChangeButton", "wait 5.5", "stick craneJoyStick 1 1", "wait 1");
        Assert.Equal(30, Y("body"), 2);
        Assert.InRange(X("hander"), 19, 22);
        Near(new Vector3(30, 330, 0), Find("rocker").transform.localRotation.eulerAngles);
        // Each line sits midway between its points and points along them, with a y scale of half
        // their distance: points 4 apart give 2.
        foreach (string l in new[] { "line1", "line2" }) {
            Vector3 a = Find(l + ".point1").transform.position, b = Find(l + ".point2").transform.position;
            Transform t = Find(l).transform;
            Near((a + b) / 2, t.position);
            Assert.Equal(Vector3.Distance(a, b) / 2, t.localScale.y, 4);
            Near((a - b).normalized, t.up);
        }
    }

    [Fact]
    public void ArmStopsAtItsLimitsAndFoldsFromAnyPose() {
        Load("Crane");
        // Holding the stick down stops the hander at 10–11°, and holding it up for 10 s stops it
        // at 59–60°.
        Do("click controlModeChangeButton", "wait 5.5", "stick craneJoyStick 0 -1", "wait 3");
        Assert.InRange(X("hander"), 10, 11);
        Do("stick craneJoyStick 1 1", "wait 10");
        Assert.InRange(X("hander"), 59, 60);
        // When folding from full raise, the leg is still down after 6 s; only by 9 s are the body,
        // hander, leg and constraints back in the truck pose.
        Do("stick craneJoyStick 0 0", "wait 0.1", "click controlModeChangeButton", "wait 6");
        Assert.Equal(-0.41f, Find("leg").transform.localPosition.y, 3);
        Do("wait 3");
        Assert.Equal(0, Y("body"), 3);
        Assert.Equal(3.71f, X("hander"), 3);
        Assert.Equal(0, Find("leg").transform.localPosition.y, 3);
        Assert.Equal(RigidbodyConstraints.None, car.rigidbody.constraints);
    }
}
