// Scene builders of the games of chapters 5 to 8: the objects each script's fields need,
// named so that `look` and `click NAME` can play them.
using System.Linq;
using DG.Tweening;
using EduUtils.Visual;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>A shape prefab of 13 children (0-4 hold one rectangle, 5-9 two, 10-12 three); answers 1, 2, 3.</summary>
    static void ShapeRectangleCount()
    {
        var (g, lives, effect) = Game<ShapeRectangleCount>();
        g._lifeHUD = lives;
        g._goodEffect = effect;
        g._shapePrefab = Seq("shape", prefabs, 0, 1, Names("oneRectangle", 5).Concat(Names("twoRectangles", 5)).Concat(Names("threeRectangles", 3)).ToArray(), true);
        g._shapePrefab.transform.position = new Vector3(0, 1.5f, 0);
        g._answerButtons = Enumerable.Range(1, 3).Select(n =>
        {
            var button = Obj("answer" + n, null, -3 + (n - 1) * 3, -3);
            button.AddComponent<BoxCollider2D>();
            Image("label", button.transform);
            return button;
        }).ToArray();
        g._defaultMaterial = new Material(Shader.Find("Sprites/Default"));
        g._matGrayscaleMaterial = new Material(Shader.Find("EDUGrayscale"));
    }

    /// <summary>Three squares, small to large; three items, each kind a sequence of one size per square.</summary>
    static void RearrangeItems()
    {
        var (g, lives, effect) = Game<RearrangeItems>();
        g.lifeHUD = lives;
        g.goodEffect = effect;
        g.squares = Enumerable.Range(0, 3).Select(i => Image("square" + i, null, -4 + i * 4, -2.5f, 1 + i * 0.5f, 1 + i * 0.5f, true)).ToArray();
        g.items = Enumerable.Range(0, 3).Select(i => Seq("item" + i, null, -4 + i * 4, 1, new[] { "teddy", "ball", "doll" }, true)).ToArray();
        g.itemSizes = g.items.Select(item => new MultiDimensionalSpriteArray { elements = Nest(item, new[] { "small", "medium", "large" }) }).ToArray();
    }

    /// <summary>Two top tickets (one hidden behind the question), bottom tickets to choose from; each ticket
    /// kind is a sequence of parts; top0 shows the stub and top1 the stamp, the two halves of one ticket.</summary>
    static void MatchTicket()
    {
        var (g, lives, effect) = Game<MatchTicket>();
        g.lifeHUD = lives;
        g.goodEffect = effect;
        g._clips = new AudioClip[0];
        string[] kinds = { "bus", "train", "plane", "boat" }, parts = { "stub", "stamp" };
        ObjectSequence Ticket(string name, float x, float y)
        {
            var ticket = Seq(name, null, x, y, kinds, true);
            foreach (var part in Nest(ticket, parts)) if (name == "top1") part.setCurrentChildIndex(1);
            return ticket;
        }
        g.topTickets = new[] { Ticket("top0", -2, 2.5f), Ticket("top1", 2, 2.5f) };
        g.bottomTickets = Enumerable.Range(0, 3).Select(i => Ticket("ticket" + i, -4 + i * 4, -2)).ToArray();
        g.quastionPanelTransform = Image("questionPanel", null, 0, 2.5f, 2, 1.5f).transform;
        g.quastionPanelRenderer = g.quastionPanelTransform.GetComponent<SpriteRenderer>();
        g.quastionRenderer = Image("question", g.quastionPanelTransform).GetComponent<SpriteRenderer>();
    }

    /// <summary>A prefab under the scene's prefab holder, moved to an end point when it wakes.</summary>
    static GameObject Mover(GameObject prefab, Vector3 end, float duration)
    {
        prefab.transform.SetParent(prefabs, false);
        var move = prefab.AddComponent<DOTweenAnimation>();
        move.endValueV3 = end;
        move.duration = duration;
        move.easeType = Ease.Linear;
        return prefab;
    }

    /// <summary>The road: a zebra crossing drives in and stops with a light for the child; green lets the
    /// cars go when the light shows the red man, red stops them when it shows the green man.</summary>
    static void Driving()
    {
        var (g, lives, effect) = Game<Driving>();
        g.lifeHUD = lives;
        g.goodEffect = effect;
        g.zebraPrefab = Mover(Image("zebra", null, 0, 0, 2, 1, true), new Vector3(0, -1.5f, 0), 2);
        g.stopSignPrefab = Mover(Seq("stopSign", null, 0, 0, new[] { "greenMan", "amber", "redMan" }, true, 2).gameObject, new Vector3(1.5f, 0.5f, 0), 1.5f);
        g.childPrefab = Mover(Image("child", null, 0, 0, 0.5f, 1), new Vector3(-1.5f, 0.5f, 0), 1.5f);
        g.housePrefabs = Enumerable.Range(0, 2).Select(i => Mover(Image("house" + i), new Vector3(-14, 3 + i * 0.5f, 0), 6)).ToArray();
        g.treePrefabs = Enumerable.Range(0, 2).Select(i => Mover(Image("tree" + i), new Vector3(-14, 2.5f + i * 0.5f, 0), 6)).ToArray();
        g.spotPrefabs = Enumerable.Range(0, 2).Select(i => Mover(Image("spot" + i), new Vector3(-14, -3 - i * 0.5f, 0), 6)).ToArray();
        g.zebraSpawnPosition = Obj("zebraSpawn", null, 11, -1.5f).transform;
        g.stopSignSpawnPosition = Obj("stopSignSpawn", null, 12, 0.5f).transform;
        g.childSpawnPosition = Obj("childSpawn", null, -11, 0.5f).transform;
        g.houseSpawnPositions = Enumerable.Range(0, 2).Select(i => Obj("houseSpawn" + i, null, 11, 3 + i * 0.5f).transform).ToArray();
        g.treeSpawnPositions = Enumerable.Range(0, 2).Select(i => Obj("treeSpawn" + i, null, 11, 2.5f + i * 0.5f).transform).ToArray();
        g.spotSpawnPositions = Enumerable.Range(0, 2).Select(i => Obj("spotSpawn" + i, null, 11, -3 - i * 0.5f).transform).ToArray();
        g.signs = new[] { Image("green", null, -6, -4, 1, 1, true), Image("red", null, -4, -4, 1, 1, true) };
    }

    /// <summary>A job, and four vehicles whose type i is the vehicle of job i.</summary>
    static void JobVehicles()
    {
        var (g, lives, effect) = Game<JobVehicles>();
        g.lifeHUD = lives;
        g.goodEffect = effect;
        g.job = Seq("job", null, 0, 3, new[] { "firefighter", "doctor", "police", "farmer", "postman" }, true);
        g.vehicles = Enumerable.Range(0, 4).Select(i => Seq("vehicle" + i, null, -6 + i * 4, -2.5f, new[] { "firetruck", "ambulance", "policecar", "tractor", "mailvan" }, true)).ToArray();
        g.middlePoint = Obj("middle", null, 0, 0).transform;
    }

    /// <summary>A top car of a kind and type; six cars, each kind a sequence of types, each type a filter.</summary>
    static void FindBigVehicles()
    {
        var (g, lives, effect) = Game<FindBigVehicles>();
        g.lifeHUD = lives;
        g.goodEffect = effect;
        string[] kinds = { "truck", "bus" }, types = { "big", "small" };
        g.topCar = Seq("topCar", null, 0, 3, kinds, true);
        g.topCarTypes = Nest(g.topCar, types);
        g.cars = Enumerable.Range(0, 6).Select(i => Seq("car" + i, null, -5 + (i % 3) * 5, -0.5f - (i / 3) * 2.5f, kinds, true)).ToArray();
        g.carTypes = g.cars.Select(car => new MultiDimensionalSpriteArray { elements = Nest(car, types) }).ToArray();
        foreach (var type in g.carTypes.SelectMany(row => row.elements)) Nest(type, new[] { "plain", "green" });
    }

    /// <summary>A big vehicle of three kinds (the train shown once), a zone for each kind named after its
    /// type sequence, and five small vehicles, two slots a kind.</summary>
    static void MatchTheVehicles()
    {
        var (g, lives, effect) = Game<MatchTheVehicles>();
        g.lifeHUD = lives;
        g.goodEffect = effect;
        string[] kinds = { "car", "boat", "train" };
        string[][] types = { new[] { "red", "blue" }, new[] { "sail", "motor" }, new[] { "steam" } };
        ObjectSequence Vehicle(string name, float x, float y)
        {
            var vehicle = Seq(name, null, x, y, kinds, true);
            for (int k = 0; k < kinds.Length; k++) Sequence(vehicle.transform.GetChild(k).gameObject, types[k]);
            return vehicle;
        }
        g.girl = Seq("girl", null, -7, -3, new[] { "normal", "happy", "sad" });
        g.bigVehicle = Vehicle("bigVehicle", 0, 2.5f);
        g.bigVehicleTypes = g.bigVehicle.transform.Cast<Transform>().Select(t => t.GetComponent<ObjectSequence>()).ToArray();
        g.zones = kinds.Select((kind, k) => Image("zone-" + kind, null, -5 + k * 5, 0, 3, 1, true)).ToArray();
        g.smallVehicles = Enumerable.Range(0, 5).Select(i => Vehicle("small" + i, -6 + i * 3, -2.5f)).ToArray();
        g.smallVehicleByZone = new[] { new[] { 0, 1 }, new[] { 2, 3 }, new[] { 4, 4 } }
            .Select(slots => new MultiDimensionalSpriteArray { elements = slots.Select(i => g.smallVehicles[i]).ToArray() }).ToArray();
    }
}
