/*
 * Checks the EduUtils helpers that the games rely on, without any scene: drawing numbers, fading,
 * mouse events and child sequences. Each helper is built in the test, and frames are advanced with
 * the host. The mouse and fade tests create a camera first, since the fade screen and the mouse's
 * screen points use it.
 */
using System.Collections.Generic;
using System.Linq;
using EduUtils.Events;
using EduUtils.GameUtil;
using EduUtils.Visual;
using EduUtils.Visual.FadeScreen;
using UnityEngine;
using Xunit;

/// <summary>The EduUtils rules that the games rest on.</summary>
public class RuleTests : World
{
    [Fact]
    public void RandomizerDrawsEachNumberOnceARoundAndRestartsOnlyWhenAllowed()
    {
        // The range 5 to 9 is inclusive, and restart is off. After five draws nothing is left and
        // getRandom returns -1.
        var once = new Randomizer(5, 9, false);
        Assert.Equal(new[] { 5, 6, 7, 8, 9 }, Enumerable.Range(0, 5).Select(_ => once.getRandom()).OrderBy(n => n));
        Assert.False(once.randomRule.hasNumbersLeft());
        Assert.Equal(-1, once.getRandom());

        // An array of three gives the numbers 0 to 2. With restart on, each round of three draws
        // covers all of them again.
        var again = new Randomizer(new object[3], true);
        for (int round = 0; round < 3; round++)
            Assert.Equal(new[] { 0, 1, 2 }, Enumerable.Range(0, 3).Select(_ => again.getRandom()).OrderBy(n => n));
    }

    [Fact]
    public void RandomizerWithoutRepeatNeverStartsARoundWithTheLastNumberUnlessItIsTheOnlyOne()
    {
        var two = new Randomizer(0, 1, true);
        for (int i = 0; i < 50; i++)
        {
            // Each loop body draws two full rounds of two. The last number of one round is
            // compared with the first of the next.
            two.getRandom(false);
            int last = two.getRandom(false);
            Assert.NotEqual(last, two.getRandom(false));
            two.getRandom(false);
        }
        // With a single number the repeat rule cannot hold, so 0 is drawn again.
        var one = new Randomizer(0, 0, true);
        Assert.Equal(0, one.getRandom(false));
        Assert.Equal(0, one.getRandom(false));
    }

    [Fact]
    public void FadeScreenRaisesItsCoveredStatesInOrderThenInvisibleWhenClear()
    {
        new GameObject("camera").AddComponent<Camera>();
        var screen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
        var overlay = screen.GetComponent<SpriteRenderer>();
        var seen = new List<(FadeState, float)>();
        screen.FadeEvent += (target, state) => seen.Add((state, overlay.color.a));
        Assert.Equal(0, overlay.color.a);
        // A fade in over 0.4 and out over 0.7 fits within the 60 frames that follow.
        screen.FadeInOut(0.4f, 0.7f);
        Host.Frames(60);
        Assert.Equal(new[] { FadeState.FADEIN, FadeState.FADED, FadeState.FADED_OUT, FadeState.AFTER_FADE_OUT, FadeState.INVISIBLE }, seen.Select(s => s.Item1));
        // The first four states are raised while the overlay is fully opaque, and INVISIBLE only
        // once it is clear.
        Assert.All(seen.Take(4), s => Assert.Equal(1, s.Item2, 3));
        Assert.Equal(0, seen[4].Item2, 3);
    }

    static GameObject Listener(string name, float x, List<string> events)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, 0, 0);
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<MouseEventSystem>().MouseEvent += (target, type) => events.Add(target.name + " " + type);
        return go;
    }

    static void Mouse(GameObject over, bool held)
    {
        // The mouse is placed at the object's screen point, and one frame is run so the processor
        // sees the change.
        Input.SetMouse(Camera.main.WorldToScreenPoint(over.transform.position), held);
        Host.Frames(1);
    }

    [Fact]
    public void MouseProcessorClicksOnlyWhereTheButtonWentDownAndHoversOnlyWhileCapturing()
    {
        new GameObject("camera").AddComponent<Camera>();
        var events = new List<string>();
        GameObject a = Listener("a", -2, events), b = Listener("b", 2, events);
        // With move capture off, a press on a and a release over b gives only a's MouseDown and no
        // click.
        MouseEventProccessor.Instance.captureMouseMouveEvents = false;
        Mouse(a, false);
        Mouse(a, true);
        Mouse(b, false);
        Assert.Equal(new[] { "a MouseDown" }, events);

        events.Clear();
        // A press and release on the same object gives MouseDown, CLICK and LEFT_CLICK in that
        // order.
        Mouse(a, true);
        Mouse(a, false);
        Assert.Equal(new[] { "a MouseDown", "a CLICK", "a LEFT_CLICK" }, events);

        events.Clear();
        MouseEventProccessor.Instance.captureMouseMouveEvents = true;
        // With capture on, moving over a and then b gives enter, over, and exit events for each
        // object in turn.
        Mouse(a, false);
        Mouse(a, false);
        Mouse(b, false);
        Assert.Equal(new[] { "a ENTER", "a OVER", "a EXIT", "b ENTER", "b OVER" }, events);
    }

    static ObjectSequence Sequence(Transform parent, int shown)
    {
        var go = new GameObject("seq");
        go.transform.SetParent(parent);
        for (int i = 0; i < 3; i++)
        {
            var child = new GameObject("child" + i);
            child.transform.SetParent(go.transform);
            child.SetActive(i == shown);
        }
        // The component is added after its children exist and while its parent may be inactive.
        return go.AddComponent<ObjectSequence>();
    }

    [Fact]
    public void ObjectSequenceWorksWhileHiddenAndOnAnInstantiatedCopy()
    {
        var hidden = new GameObject("hidden");
        hidden.SetActive(false);
        var seq = Sequence(hidden.transform, 1);
        Assert.Equal(1, seq.CurrentChildIndex);
        seq.setCurrentChildIndex(2);
        Assert.Equal(new[] { false, false, true }, seq.children.Select(c => c.activeSelf));
        Assert.Same(seq.children[2], seq.CurrentChild);

        // The copy gets its own children. Changing the copy leaves the original showing child 2.
        var copy = Object.Instantiate(seq);
        Assert.Equal(2, copy.CurrentChildIndex);
        Assert.All(copy.children, c => Assert.Same(copy.transform, c.transform.parent));
        copy.setCurrentChildIndex(0);
        Assert.True(copy.children[0].activeSelf);
        Assert.Equal(2, seq.CurrentChildIndex);
        Assert.False(seq.children[0].activeSelf);
    }
}
