// Scene builders of the games of chapters 1 to 5: the objects each script's fields need,
// named so that `look` and `click NAME` can play them.
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EduUtils.Visual;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The boot row and the table row both use this array, so child index k is the same kind on
    /// both rows.
    /// </summary>
    static readonly string[] CandyKinds = { "lollipop", "candycane", "chocolate", "gum" };

    /// <summary>Boot candies above, one of them hidden each round; the same kinds on the table below.</summary>
    static void FindCandy()
    {
        // Game builds the camera, the lives, the hidden effect prefab and the close button, then
        // adds the script. The returned lives and effect are wired into the script's fields.
        var (g, lives, effect) = Game<FindCandy>();
        g.lifeHUD = lives;
        g.goodEffect = effect;
        // The game gets no voice clips: an empty array rather than null.
        g._clips = new AudioClip[0];
        // The x value -4 + i * 4 gives -4, 0 and 4, so boot i stands at y 2 straight above table
        // candy i at y -2. Each boot starts showing child 0, "lollipop", because Seq shows child 0
        // by default.
        g.bootCandies = Enumerable.Range(0, 3).Select(i => Seq("boot" + i, null, -4 + i * 4, 2, CandyKinds, true)).ToArray();
        g.tableCandies = Enumerable.Range(0, 3).Select(i => Seq("candy" + i, null, -4 + i * 4, -2, CandyKinds, true)).ToArray();
    }

    /// <summary>A crate of one kind; candies of every kind, each kind itself a sequence of types.</summary>
    static void PickupCandy()
    {
        var (g, lives, effect) = Game<PickupCandy>();
        g.lifeHUD = lives;
        g.goodEffect = effect;
        g._clips = new AudioClip[0];
        string[] kinds = { "red", "green", "blue", "yellow" };
        g.crate = Seq("crate", null, 0, 3, kinds, true);
        g.candies = new ObjectSequence[9];
        g.candyTypes = new MultiDimensionalSpriteArray[9];
        for (int i = 0; i < 9; i++)
        {
            // i % 3 picks the column and i / 3 the row. For i = 5 that is x = -3 + 2 * 3 = 3 and y
            // = 0.5 - 1 * 1.7 = -1.2. The nine candies fill a 3 by 3 grid with rows at 0.5, -1.2
            // and -2.9.
            g.candies[i] = Seq("candy" + i, null, -3 + (i % 3) * 3, 0.5f - (i / 3) * 1.7f, kinds, true);
            // Nest turns each of the candy's four colour children into a sequence of the four
            // types, so candyTypes[i].elements[c] is the type sequence under colour c of candy i.
            g.candyTypes[i] = new MultiDimensionalSpriteArray { elements = Nest(g.candies[i], new[] { "round", "striped", "wrapped", "heart" }) };
        }
    }

    /// <summary>Houses under the moving trees pass through the detection zone by Santa's sleigh.</summary>
    static void SantaClaus()
    {
        var (g, lives, effect) = Game<SantaClaus>();
        g.lifeHUD = lives;
        g.goodEffect = effect;
        g._clips = new AudioClip[0];
        // Santa stands at (-2, 3). The two deer are to his right at x 0.5 and 2, slightly higher.
        g.santaTransform = Image("santa", null, -2, 3, 2, 1).transform;
        g.deerOneTransform = Image("deer1", null, 0.5f, 3.2f).transform;
        g.deerTwoTransform = Image("deer2", null, 2, 3.2f).transform;
        g.cloudParent = Obj("clouds").transform;
        g.snowParent = Obj("snow").transform;
        g.treesParent = Obj("trees").transform;
        // This is made clickable only to get a 1.5 by 3 BoxCollider2D, centred on Santa's x of -2
        // below him.
        g.houseDetectionZone = Image("zone", null, -2, -2, 1.5f, 3, true);
        // A trigger collider reports overlaps instead of blocking, so houses can pass through the
        // zone.
        g.houseDetectionZone.GetComponent<BoxCollider2D>().isTrigger = true;
        g.obstacles = Enumerable.Range(0, 6).Select(i =>
        {
            // Houses are children of the trees holder, so they move with it. They start at x 6,
            // 14, and so on up to 46, all to the right of the zone.
            var house = Seq("house" + i, g.treesParent, 6 + i * 8, -2, new[] { "dark", "lit" }, true);
            // The "House" tag marks houses among the colliders the zone meets. Seq adds its
            // collider with no size, so the size is set on the next line.
            house.tag = "House";
            house.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
            return house;
        }).ToArray();
        // The gift is built under the inactive prefab holder, so it stays out of play.
        g.giftPrefab = Seq("gift", prefabs, 0, 0, new[] { "box" });
    }

    /// <summary>Road forms to put in the order of the forms above; a path from the start to each road form,
    /// from each road form to each other one and to the road's end.</summary>
    static void FindTheWayForSanta()
    {
        var (g, lives, effect) = Game<FindTheWayForSanta>();
        g.lifeHUD = lives;
        g.goodEffect = effect;
        g._clips = new AudioClip[0];
        string[] forms = { "star", "heart", "circle", "square" };
        // Santa and the road end sit at the same height, y -3, at opposite sides of the scene.
        g.santaTransform = Image("santa", null, -7, -3).transform;
        g.roadEndTransform = Obj("roadEnd", null, 7, -3).transform;
        // The upper forms sit at x -2, 0 and 2. The road forms below sit at x -4, 0 and 4. Both
        // rows use the same forms list, so a child index means the same form on both rows.
        g.upForms = Enumerable.Range(0, 3).Select(i => Seq("up" + i, null, -2 + i * 2, 3.5f, forms, true)).ToArray();
        g.roadForms = Enumerable.Range(0, 3).Select(i => Seq("road" + i, null, -4 + i * 4, -1, forms, true)).ToArray();
        g.roadFormController = g.roadForms.Select(r => r.gameObject.AddComponent<FormsController>()).ToArray();
        // Each controller starts with an empty list here rather than null.
        foreach (var controller in g.roadFormController) controller.cantBeInSequence = new List<int>();
        // Path places an object at `from` and adds `to` as a waypoint of its DOTweenPath.
        GameObject Path(string name, Vector3 from, Vector3 to)
        {
            var path = Obj(name);
            path.transform.position = from;
            path.AddComponent<DOTweenPath>().wps.Add(to);
            return path;
        }
        // startingPaths[i] runs from Santa's position to road form i.
        g.startingPaths = g.roadForms.Select((r, i) => Path("start-" + i, g.santaTransform.position, r.transform.position)).ToArray();
        // paths[a].elements holds one path to each road form b, including b equal to a, and then
        // one more path to the road end. With three road forms, paths[1].elements[3] is
        // "path1-end".
        g.paths = g.roadForms.Select((from, a) => new MultiDimensionalGameObjectArray { elements = g.roadForms
            .Select((to, b) => Path("path" + a + "-" + b, from.transform.position, to.transform.position))
            .Append(Path("path" + a + "-end", from.transform.position, g.roadEndTransform.position)).ToArray() }).ToArray();
    }

    /// <summary>Four items, each good or bad, each side a sequence of kinds whose pictures are clicked;
    /// nine places in the box.</summary>
    static void TraditionalItemsInBox()
    {
        var (g, lives, effect) = Game<TraditionalItemsInBox>();
        g.lifeHUD = lives;
        g.goodEffect = effect;
        string[] good = { "star", "angel", "bell", "candle", "wreath", "sock", "gift", "snowman", "holly" };
        string[] bad = { "pumpkin", "egg", "kite" };
        g.positionAboveBox = Obj("aboveBox", null, 0, -1).transform;
        // The nine box positions run in a row at y -3.5, from x -4 to 4 in steps of 1.
        g.positionsInBox = Enumerable.Range(0, 9).Select(i => Obj("inBox" + i, null, -4 + i, -3.5f).transform).ToArray();
        g.items = new ObjectSequence[4];
        g.goodOrBadItems = new MultiDimensionalSpriteArray[4];
        for (int i = 0; i < 4; i++)
        {
            // An empty child list gives the item no images of its own, so its only children are
            // the good and bad sequences added next. Items sit at x -5, -1.7, 1.6 and 4.9.
            var item = g.items[i] = Seq("item" + i, null, -5 + i * 3.3f, 1.5f, new string[0]);
            // elements[0] is the good side and elements[1] the bad side. Both sit at the item's
            // origin.
            g.goodOrBadItems[i] = new MultiDimensionalSpriteArray { elements = new[] {
                Seq("good", item.transform, 0, 0, good), Seq("bad", item.transform, 0, 0, bad) } };
            foreach (var side in g.goodOrBadItems[i].elements)
                foreach (Transform picture in side.transform) picture.gameObject.AddComponent<BoxCollider2D>();
            // Every item starts with its bad side hidden, showing only its good side.
            g.goodOrBadItems[i][1].gameObject.SetActive(false);
            // The controller is given a reference back to the sequence it sits on.
            item.gameObject.AddComponent<TraditionalItemController>().thisSequence = item;
        }
    }

    /// <summary>Seven left forms, one a map colour; seven map zones, each with the form of its colour.</summary>
    static void RomanianMap()
    {
        var (g, lives, effect) = Game<RomanianMap>();
        g.lifeHUD = lives;
        g.goodEffect = effect;
        string[] forms = { "circle", "square", "star", "heart", "moon", "drop", "leaf" };
        g.leftForms = Enumerable.Range(0, 7).Select(i =>
        {
            // The left forms make a column at x -7, from y 3 down to -3.
            var left = Seq("left" + i, null, -7, 3 - i, forms, true);
            // Each form child gets its own "marker" image, hidden at the start.
            foreach (Transform form in left.transform) Image("marker", form).SetActive(false);
            return left;
        }).ToArray();
        g.mapColoredMapZones = new ColoredMapZones[7];
        g.mapForms = new ObjectSequence[7];
        for (int i = 0; i < 7; i++)
        {
            // i % 4 picks the column, giving x -3, -0.5, 2 or 4.5, and i / 4 picks the row, giving
            // y 2 or -1. The seven zones fill four places in the top row and three in the bottom.
            var zone = g.mapColoredMapZones[i] = Image("zone" + i, null, -3 + (i % 4) * 2.5f, 2 - (i / 4) * 3, 2, 2, true).AddComponent<ColoredMapZones>();
            // Because 3 and 7 share no factor, i * 3 % 7 for i = 0 to 6 gives 0, 3, 6, 2, 5, 1, 4.
            // That uses each value from 0 to 6 exactly once, in shuffled order.
            zone.mapColorsEnum = (MapColorsEnum)(i * 3 % 7);
            // Look prints a sprite's name only when it is not empty. Naming this sprite "coloured"
            // makes it show in Look's output once a renderer displays it.
            zone.coloredSprite = Blank(2, 2);
            zone.coloredSprite.name = "coloured";
            // Each zone holds a form sequence built from the same forms list as the left forms, so
            // their indices match.
            g.mapForms[i] = Seq("mapForm", zone.transform, 0, 0, forms);
        }
        g.mapColors = g.mapColoredMapZones.Select(z => z.gameObject).ToArray();
    }

    /// <summary>Four big and four small circles, circle i numbered i + 1; as many woods as numbers.</summary>
    static void CountWood()
    {
        var (g, lives, effect) = Game<CountWood>();
        g.lifeHUD = lives;
        g.goodEffect = effect;
        string[] numbers = { "1", "2", "3", "4" }, colours = { "plain", "red", "green" };
        foreach (string size in new[] { "big", "small" })
        {
            // The big row sits at y 1 and the small row at y -3.5. Each wood pile sits two units
            // above its row.
            float y = size == "big" ? 1 : -3.5f;
            var pile = Image(size + "Woods", null, 0, y + 2, 4, 1, true).transform;
            // The four woods sit inside their pile at local x -1.5, -0.5, 0.5 and 1.5.
            var woods = numbers.Select((n, i) => Image("wood" + i, pile, -1.5f + i, 0, 0.8f, 0.8f)).ToArray();
            // Circles are named by size and number, such as "big3", and placed at x -6, -2, 2 and
            // 6.
            var circles = numbers.Select((n, i) => Seq(size + n, null, -6 + i * 4, y, colours, true)).ToArray();
            // Passing i as the shown index makes label i show number i + 1. Each label sits 0.8
            // units below its circle.
            var labels = numbers.Select((n, i) => Seq(size + "Number", null, -6 + i * 4, y - 0.8f, numbers, false, i)).ToArray();
            if (size == "big") { g.bigWoods = woods; g.bigCircleSequences = circles; g.bigNumberSequences = labels; }
            else { g.smallWoods = woods; g.smallCircleSequences = circles; g.smallNumberSequences = labels; }
        }
    }

    /// <summary>Four numbered colour circles; two forms whose parts each have a colour and a number.</summary>
    static void ColorizeByNumbers()
    {
        var (g, lives, effect) = Game<ColorizeByNumbers>();
        g.lifeHUD = lives;
        g.goodEffect = effect;
        string[] colours = { "red", "yellow", "green", "blue" }, numbers = { "1", "2", "3", "4" };
        // For n = 1 to 4 the circles sit at x -7 and y 2.5, 1, -0.5 and -2.
        g.coloredCircles = Enumerable.Range(1, 4).Select(n => Seq("circle" + n, null, -7, 4 - n * 1.5f, colours, true)).ToArray();
        // Each check mark sits one unit right of its circle, at the same height.
        g.coloredCirclesChecked = Enumerable.Range(1, 4).Select(n => Image("check" + n, null, -6, 4 - n * 1.5f, 0.5f, 0.5f)).ToArray();
        // The "Mark" tag lets Look list the checks while they are shown, even though they have no
        // collider. All of them start hidden.
        foreach (var check in g.coloredCirclesChecked) { check.tag = "Mark"; check.SetActive(false); }
        var shapes = new Dictionary<string, ColorsEnum[]> {
            ["house"] = new[] { ColorsEnum.RED, ColorsEnum.BLUE, ColorsEnum.GREEN },
            ["tree"] = new[] { ColorsEnum.GREEN, ColorsEnum.YELLOW, ColorsEnum.RED } };
        // The form has one child per shape, in key order, and the house shows first. Below, child
        // f is matched to the f-th shape, which relies on Keys and the foreach enumerating in the
        // same order.
        g.form = Seq("form", null, 1, 0, shapes.Keys.ToArray());
        g.formColors = new MultiDimensionalColoredFormArray[shapes.Count];
        g.formNumbers = new MultiDimensionalSpriteArray[shapes.Count];
        int f = 0;
        foreach (var shape in shapes)
        {
            var parts = shape.Value.Select((colour, i) =>
            {
                // Part i of a shape is named with the shape and i + 1, such as "house2". Each is a
                // clickable 2 by 2 image at x -3, 0 or 3 under the shape's child.
                var part = Image(shape.Key + (i + 1), g.form.transform.GetChild(f), -3 + i * 3, 0, 2, 2, true).AddComponent<ColoredForm>();
                part.colorsEnum = colour;
                part.coloredSprite = Blank(2, 2);
                part.coloredSprite.name = "coloured";
                return part;
            }).ToArray();
            g.formColors[f] = new MultiDimensionalColoredFormArray { elements = parts };
            // f is increased only after both arrays are filled for this shape. Every part gets its
            // own number sequence, "1" to "4".
            g.formNumbers[f++] = new MultiDimensionalSpriteArray { elements = parts.Select(p => Seq("number", p.transform, 0, 0, numbers)).ToArray() };
        }
    }
}
