/*
 * Checks level pieces, the tutorial, the loading screen, the flash and the picture taking. Each
 * case loads a scene or builds objects by hand, plays time forward with Do commands and reads
 * results by object name.
 */
using UnityEngine;
using Xunit;

public class PiecesTests : Play {
    // Sees whether the HUD shows in LateUpdate, before the frame ends.
    class Late : MonoBehaviour {
        public bool hud;
        /// <summary>
        /// Only "pan" is checked, and each LateUpdate overwrites the field, so a read after a wait
        /// reflects the last frame played.
        /// </summary>
        void LateUpdate() { hud = GameObject.Find("pan") != null; }
    }

    static bool Is(Vector3 v, float x, float y, float z) { return v == new Vector3(x, y, z); }

    static GameObject Box(string name, Vector3 at, float size) {
        GameObject g = new GameObject(name);
        g.AddComponent<Collider>();
        g.transform.position = at;
        g.transform.localScale = Vector3.one * size;
        return g;
    }

    [Fact]
    public void LevelPiecesSetThemselves() {
        Load("Crane");
        // A step of Terrain under vertex 60 only, 0.2 above the floor.
        Box("Terrain", new Vector3(-3f, 0.1f, 9.75f), 0.2f);
        GameObject goods = Box("Goods", new Vector3(20, 0, 20), 1);
        goods.AddComponent<Rigidbody>();
        GoodsControl g = goods.AddComponent<GoodsControl>();
        // Starting just under 1, the offset is later expected between 0.01 and 0.1, so it must
        // wrap past 1 instead of growing.
        Get<ArrowControl>("Arrow").materialOffset.y = 0.995f;
        Do("wait 0.1");
        Transform road = Find("Road").transform;
        Assert.True(Is(road.position, 12, 0.01f, 10) && Is(road.localScale, 8, 8, 12));
        Assert.Equal(1.2f, road.renderer.material.mainTextureScale.y, 4);
        Vector3[] v = Get<MeshFilter>("Decal").mesh.vertices;
        // Vertex 60, over the step, is expected 0.2 above vertex 0 in local space, which is the
        // step's height.
        Assert.Equal(0, v[60].y, 4);
        Assert.Equal(-0.2f, v[0].y, 4);
        Assert.Equal(0.4f, Find("Decal").transform.position.y, 4);
        Assert.InRange(Get<Renderer>("Arrow").material.mainTextureOffset.y, 0.01f, 0.1f);
        Assert.False(Get<Renderer>("Out").enabled);
        Assert.Equal(1.6666f, Get<Camera>("LevelCamera").aspect);
        Assert.True(g.drop);
    }

    [Fact]
    public void TutorialPagesThrough() {
        Load("Crane");
        // Clicks one and two each shrink widget i − 1 to zero scale and show widget i at full
        // scale; a third click closes the tutorial.
        for (int i = 1; i < 3; i++) {
            Do("click buttons[0]");
            Assert.True(Find("widgets[" + (i - 1) + "]").transform.localScale == Vector3.zero);
            Assert.True(Find("widgets[" + i + "]").transform.localScale == Vector3.one);
        }
        Do("click buttons[0]", "wait 0.02");
        Assert.Null(Find("DisplayWidgetsControl"));
    }

    [Fact]
    public void LoadingScreenShowsProgress() {
        // This is set before the component is added, so the name is in place when it runs; 0.04 s
        // later the text reads 0.25.
        changeScene.changeSceneName = "ChooseLevel";
        changeScene c = new GameObject("Loading").AddComponent<changeScene>();
        c.text = c.gameObject.AddComponent<tk2dTextMesh>();
        Do("wait 0.04");
        Assert.Equal("0.25", c.text.text);
        Do("wait 0.1");
        Assert.Equal("ChooseLevel", Application.loadedLevelName);
    }

    [Fact]
    public void FlashAlternatesAndStops() {
        FlashControl f = new GameObject("Flash").AddComponent<FlashControl>();
        tk2dSprite s = f.flashSprite = f.gameObject.AddComponent<tk2dSprite>();
        s.color = new Color(1, 1, 1, 0);
        f.StartFlash();
        Do("wait 0.02");
        // The alpha starts at 0 and reads 1 after 0.02 s, then 0.5 and 1 at 0.1 s steps; after
        // StopFlash it settles at 0.5.
        foreach (float a in new[] { 1, 0.5f, 1 }) {
            Assert.Equal(a, s.color.a);
            Do("wait 0.1");
        }
        f.StopFlash();
        Do("wait 0.1");
        Assert.Equal(0.5f, s.color.a);
        f.SetAttachState(true);
        Assert.Equal(0.1f, f.transform.localPosition.x);
        f.SetAttachState(false);
        Assert.Equal(0.19f, f.transform.localPosition.x);
    }

    [Fact]
    public void PictureHidesHudTillFrameEnds() {
        Load("Crane");
        string[] hud = { "stopButton", "Timetext", "changeViewButton", "breakeButton", "gasButton", "pan", "TierodButton" };
        Late late = new GameObject("Late").AddComponent<Late>();
        // Buttons are hidden first, and the picture coroutine then hides every HUD item at once;
        // late.hud stays false through the wait, yet all items are back after it.
        GameMain.GetInstance().SetButtonVisibility(false);
        Car car = Get<Car>("Car");
        car.StartCoroutine(car.getPicture());
        Assert.All(hud, n => Assert.Null(Find(n)));
        Do("wait 0.02");
        Assert.False(late.hud);
        Assert.All(hud, n => Assert.NotNull(Find(n)));
    }
}
