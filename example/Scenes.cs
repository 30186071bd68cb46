// The host's stand-in for the scene files: a builder for each scene, making the objects that the
// scripts' fields need. Sprites are blank placeholders of the right size.
using System;
using System.Linq;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Register pairs the name at index i with the builder at index i, and Interface makes one
    /// button per name, in this order.
    /// </summary>
    public static readonly string[] GameScenes = {
        "cap1game1", "cap1game2", "cap2game1", "cap2game2", "cap3game1", "cap3game2", "cap4game1", "cap4game2",
        "cap5game1", "cap5game2", "cap6game1", "cap6game2", "cap7game1", "cap7game2", "cap8game1", "cap8game2" };

    public static void Register()
    {
        Engine.RegisterScene("Interface", Interface);
        Engine.RegisterScene("VideoPlayer", VideoPlayer);
        Engine.RegisterScene("Book", Book);
        // The sixteen builders line up with the sixteen names, so "cap1game1" builds ChristmasTree
        // and "cap8game2" builds MatchTheVehicles.
        Action[] games = { ChristmasTree, FindCandy, PickupCandy, SantaClaus, FindTheWayForSanta, TraditionalItemsInBox, RomanianMap, CountWood,
            ColorizeByNumbers, ShapeRectangleCount, RearrangeItems, MatchTicket, Driving, JobVehicles, FindBigVehicles, MatchTheVehicles };
        for (int i = 0; i < games.Length; i++) Engine.RegisterScene(GameScenes[i], games[i]);
    }

    // ---- building blocks ----

    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        // The position is set after parenting, so x and y are local to the parent, or world
        // coordinates when there is none.
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>A blank sprite of w by h units.</summary>
    static Sprite Blank(float w, float h) => Sprite.Create(new Texture2D((int)(w * 100), (int)(h * 100)), new Rect(0, 0, w * 100, h * 100), new Vector2(0.5f, 0.5f));

    /// <summary>An object with a blank sprite of w by h units, and a collider when it is clicked.</summary>
    public static GameObject Image(string name, Transform parent = null, float x = 0, float y = 0, float w = 1, float h = 1, bool clickable = false)
    {
        var go = Obj(name, parent, x, y);
        // The texture is w * 100 by h * 100 pixels. Sprite.Create's default of 100 pixels per unit
        // turns that back into w by h units, centred on the pivot.
        go.AddComponent<SpriteRenderer>().sprite = Blank(w, h);
        // Only clickable images get a collider, sized to match the sprite.
        if (clickable) go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return go;
    }

    /// <summary>A sequence of image children (child `shown` shown), with a collider when it is clicked.</summary>
    public static ObjectSequence Seq(string name, Transform parent, float x, float y, string[] children, bool clickable = false, int shown = 0)
    {
        var go = Obj(name, parent, x, y);
        // The collider is added without a size, unlike the one Image adds.
        if (clickable) go.AddComponent<BoxCollider2D>();
        return Sequence(go, children, shown);
    }

    static ObjectSequence Sequence(GameObject go, string[] children, int shown = 0)
    {
        // Every child is built, but only the one at index `shown` stays active. A shown index
        // outside the list leaves them all hidden.
        for (int i = 0; i < children.Length; i++) Image(children[i], go.transform).SetActive(i == shown);
        // The ObjectSequence is added only after its children exist.
        return go.AddComponent<ObjectSequence>();
    }

    /// <summary>Makes each child of a sequence itself a sequence of the given children.</summary>
    public static ObjectSequence[] Nest(ObjectSequence outer, string[] children) =>
        outer.transform.Cast<Transform>().Select(child => Sequence(child.gameObject, children)).ToArray();

    /// <summary>
    /// For example, Names("oneRectangle", 5) gives oneRectangle0 to oneRectangle4.
    /// </summary>
    public static string[] Names(string prefix, int count) => Enumerable.Range(0, count).Select(i => prefix + i).ToArray();

    /// <summary>
    /// Each clip is one second of mono audio at 44100 Hz, not streamed.
    /// </summary>
    public static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);

    static void Camera()
    {
        var cam = Obj("Main Camera");
        cam.transform.position = new Vector3(0, 0, -10);
        // The "MainCamera" tag is what lets Camera.main, which Host uses for screen points, find
        // this camera.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<EDUCam>();
    }

    /// <summary>The hidden holder of the current game scene's prefabs.</summary>
    static Transform prefabs;

    /// <summary>What every game scene holds: camera, three lives, the goodEffect prefab (under a hidden
    /// holder, out of play) and the close button; then the game's script.</summary>
    public static (T game, LifeHUD lives, ParticleSystemCleaner effect) Game<T>() where T : FendeTo_MainGameScript
    {
        Camera();
        var lives = Obj("lives", null, -8, 4.5f).AddComponent<LifeHUD>();
        // The three life images sit at x 0, 0.6 and 1.2 inside the lives object.
        for (int i = 1; i <= 3; i++) Image("life" + i, lives.transform, (i - 1) * 0.6f, 0, 0.5f, 0.5f);
        // The holder is rebuilt for each game scene. Keeping it inactive holds every prefab under
        // it out of play.
        prefabs = Obj("prefabs").transform;
        prefabs.gameObject.SetActive(false);
        var goodEffect = Obj("goodEffect", prefabs);
        goodEffect.AddComponent<ParticleSystem>().duration = 0.5f;
        var effect = goodEffect.AddComponent<ParticleSystemCleaner>();
        Image("close", null, 8.6f, 4.6f, 0.5f, 0.5f, true).AddComponent<FendeTo_GameCloseButton>();
        // The script is added last, after every object it is wired to already exists.
        return (Obj("game").AddComponent<T>(), lives, effect);
    }

    // ---- scenes ----

    static void Interface()
    {
        Camera();
        var main = Obj("MainInterface").AddComponent<MainInterface>();
        // The buy box starts hidden. Its "Mark" tag lets Look list it when shown, since it has no
        // collider.
        main.buyBox = Image("buyBox", main.transform, 0, 0, 6, 4);
        main.buyBox.tag = "Mark";
        main.buyBox.SetActive(false);
        var buttons = GameScenes.Select((scene, i) =>
        {
            // i % 4 gives x -6, -2, 2 or 6, and i / 4 gives y 2.5, 0.5, -1.5 or -3.5. Each button
            // is named after the scene it opens.
            var button = Image(scene, null, -6 + (i % 4) * 4, 2.5f - (i / 4) * 2, 1.5f, 1.5f, true);
            button.AddComponent<FendeTo_CapButton>();
            return button.transform;
        }).ToList();
        var intro = Obj("intro", null, 0, -4.5f);
        // The intro has a UI Button and no collider, so Host.Click calls its onClick instead of
        // using the mouse.
        intro.AddComponent<Button>();
        intro.AddComponent<FendeTo_CapButton>();
        buttons.Add(intro.transform);
        var controller = Obj("InterfaceController").AddComponent<InterfaceController>();
        controller._mouseOverClip = Clip("hover");
        controller._mouseOverTarget = Image("highlight", null, 0, 0, 1.7f, 1.7f).transform;
        // The focus list holds the sixteen scene buttons followed by the intro button.
        controller._clickableButtons = buttons.ToArray();
        controller._focusTime = 3;
        controller._focusRepeatTime = 3;
    }

    static void VideoPlayer()
    {
        Camera();
        Obj("MoviePlayer").AddComponent<MoviePlayer>();
    }

    static void ChristmasTree()
    {
        var (g, lives, effect) = Game<ChristmasTree>();
        g.lifeHUD = lives;
        g.goodEffect = effect;
        // ChristmasTree is given real clips for voice, good, bad and click, unlike the other
        // games' empty clip arrays.
        g._clips = new[] { Clip("put the balls on the tree") };
        g._goodFXClip = Clip("good");
        g._badFXClip = Clip("bad");
        g._clickFXClip = Clip("click");
        g.girl = Seq("girl", null, -7, -2, new[] { "normal", "happy", "sad" });
        g.paperTransform = Image("paper", null, 5, 0, 3, 4).transform;
        g.numberOnPaper = Seq("number", g.paperTransform, 0, 1, new[] { "1", "2", "3" }, true);
        string[] colours = { "red", "blue", "gold" };
        g.ballOnPaper = Seq("ball", g.paperTransform, 0, -1, colours, true);
        // The sixteen tree balls form a 4 by 4 grid, with x from -3 to 0.6 and y from 3 down to
        // -1.5.
        g.ballsOnTree = Enumerable.Range(0, 16).Select(i => Seq("treeBall" + i, null, -3 + (i % 4) * 1.2f, 3 - (i / 4) * 1.5f, colours, true)).ToArray();
        g.okButton = Image("ok", null, 5, -3.5f, 1.5f, 1, true);
    }
}
