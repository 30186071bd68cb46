/*
 * Plays each game of chapters 1 to 5 by reading the game's own fields to find the right answer,
 * then clicking objects by name. The waits give each round's animations time to finish before the
 * next state is read. Most tests start the game scene directly. The paid chapter goes through the
 * menu with the game owned.
 */
using System.Linq;
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

/// <summary>Each game of chapters 1 to 5 played right to its win movie, through the example's scenes.</summary>
public class GamesOfChapters1To5Tests : World
{
    /// <summary>
    /// Finds the visible sequence showing the wanted child. Hidden copies with the same index are
    /// skipped.
    /// </summary>
    static ObjectSequence Showing(ObjectSequence[] among, int index) => among.First(s => s.gameObject.activeSelf && s.CurrentChildIndex == index);

    [Fact]
    public void FindCandyWinsByPickingTheTableCandyMissingFromTheBoots()
    {
        Host.Start("cap1game2");
        var game = Find<FindCandy>();
        for (int round = 0; round < game.toAsk; round++)
        {
            // Exactly one boot candy is hidden, and its child index names the missing candy kind.
            var hidden = game.bootCandies.Single(b => !b.gameObject.activeSelf);
            Host.Click(Showing(game.tableCandies, hidden.CurrentChildIndex).name);
            Host.Wait(3);
        }
        AssertMovieThenMenu("c1o2g.mp4");
    }

    [Fact]
    public void PickupCandyWinsByPickingTheCandiesOfTheCratesKind()
    {
        // The game must be owned for the paid chapter 2 button to open the game instead of the buy
        // box.
        MainInterface.ownsGame = true;
        Host.Start("Interface");
        Host.Wait(1.5f);
        Host.Click("cap2game1");
        Host.Wait(1.5f);
        var game = Find<PickupCandy>();
        for (int round = 0; round < game.toAsk; round++)
        {
            // The list is copied first, because clicking a candy may change the candies while they
            // are enumerated.
            foreach (var candy in game.candies.Where(c => c.CurrentChildIndex == game.crate.CurrentChildIndex).ToList())
            {
                Host.Click(candy.name);
                Host.Wait(0.6f);
            }
            Host.Wait(1.6f);
        }
        AssertMovieThenMenu("c2o1g.mp4");
    }

    /// <summary>
    /// A house counts as under Santa when its x lies within 1.5 units of the detection zone's x.
    /// </summary>
    static bool InZone(SantaClaus game, ObjectSequence house) =>
        System.Math.Abs(house.transform.position.x - game.houseDetectionZone.transform.position.x) < 1.5f;

    [Fact]
    public void SantaClausWinsByDroppingGiftsOnLitHousesAndLosesWithNoGift()
    {
        Host.Start("cap2game2");
        var game = Find<SantaClaus>();
        int gifts = 0;
        // Frames advance until a movie line is printed, which happens once the game ends.
        while (!Output.Contains("movie"))
        {
            var house = game.obstacles.FirstOrDefault(h => InZone(game, h));
            // Gifts are dropped only on houses showing child 1, the lit ones.
            if (house != null && house.CurrentChildIndex == 1)
            {
                Host.Click("zone");
                gifts++;
                while (InZone(game, house)) Host.Frames(1);
            }
            Host.Frames(1);
        }
        // Every lit house got exactly one gift and no life was lost.
        Assert.Equal(game.obstacles.Count(h => h.CurrentChildIndex == 1), gifts);
        Assert.Equal(3, Lives(game.lifeHUD));
        AssertMovieThenMenu("c2o2g.mp4");

        // A second run with no clicks at all loses within 11 seconds.
        Host.Start("cap2game2");
        Host.Wait(11);
        AssertMovieThenMenu("c2o2b.mp4");
    }

    [Fact]
    public void FindTheWayForSantaWinsByFollowingTheFormsInOrder()
    {
        Host.Start("cap3game1");
        var game = Find<FindTheWayForSanta>();
        foreach (var up in game.upForms)
        {
            // The roads are clicked in the order of the shapes shown above.
            Host.Click(Showing(game.roadForms, up.CurrentChildIndex).name);
            Host.Wait(1.2f);
        }
        Host.Wait(0.9f);
        // After the last form Santa stands exactly at the road's end.
        Assert.Equal(game.roadEndTransform.position, game.santaTransform.position);
        AssertMovieThenMenu("c3o1g.mp4");
    }

    [Fact]
    public void TraditionalItemsInBoxWinsByBoxingTheGoodItems()
    {
        Host.Start("cap3game2");
        var game = Find<TraditionalItemsInBox>();
        for (int round = 0; round < game.toAsk; round++)
        {
            Host.Wait(1.1f);
            foreach (var item in game.items.Where(i => i.CurrentChildIndex == 0).ToList())
            {
                var picture = item.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.transform;
                Host.Click(item.name);
                Host.Wait(0.6f);
                // The emptied place answers nothing: the boxed picture stays where it is.
                Vector3 boxed = picture.position;
                Host.Click(item.name);
                Host.Wait(0.6f);
                Assert.Equal(boxed, picture.position);
            }
            Host.Wait(1.1f);
        }
        AssertMovieThenMenu("c3o2g.mp4");
    }

    [Fact]
    public void RomanianMapWinsByGivingEachZoneTheLeftFormOfItsShape()
    {
        Host.Start("cap4game1");
        var game = Find<RomanianMap>();
        for (int i = 0; i < game.mapForms.Length; i++)
        {
            // For the last zone a wrong form is tried first, and the correct pair follows in the
            // same pass.
            if (i == game.mapForms.Length - 1)
            {
                // A zone clicked with a wrong form takes the right one afterwards, even as the last zone.
                Host.Click(game.leftForms.First(l => l.CurrentChildIndex != game.mapForms[i].CurrentChildIndex).name);
                Host.Click(game.mapColors[i].name);
            }
            Host.Click(game.leftForms.First(l => l.CurrentChildIndex == game.mapForms[i].CurrentChildIndex).name);
            Host.Click(game.mapColors[i].name);
            Host.Wait(0.6f);
        }
        AssertMovieThenMenu("c4o1g.mp4");
    }

    [Fact]
    public void CountWoodWinsByPickingTheCirclesNumberedLikeTheWoods()
    {
        Host.Start("cap4game2");
        var game = Find<CountWood>();
        for (int round = 0; round < game.toAsk; round++)
        {
            // The answer circles are named by count: three visible big woods means clicking
            // "big3".
            Host.Click("big" + game.bigWoods.Count(w => w.activeSelf));
            Host.Click("small" + game.smallWoods.Count(w => w.activeSelf));
            Host.Wait(2.2f);
        }
        AssertMovieThenMenu("c4o2g.mp4");
    }

    [Fact]
    public void ColorizeByNumbersWinsByColouringEveryPartWithItsNumbersCircle()
    {
        Host.Start("cap5game1");
        var game = Find<ColorizeByNumbers>();
        for (int form = 0; form < game.form.children.Length; form++)
        {
            int selected = -1;
            // The form being coloured is the one whose first part is active in the hierarchy.
            var parts = game.formColors.Select(f => f.elements).First(p => p[0].gameObject.activeInHierarchy);
            foreach (var part in parts)
            {
                int number = part.GetComponentInChildren<ObjectSequence>().CurrentChildIndex;
                // Circle names are one-based, so number 0 clicks "circle1". The circle is clicked
                // again only when the number changes from the last part's.
                if (number != selected) Host.Click("circle" + (number + 1));
                selected = number;
                Host.Click(part.name);
            }
            Host.Wait(0.6f);
        }
        AssertMovieThenMenu("c5o1g.mp4");
    }
}
