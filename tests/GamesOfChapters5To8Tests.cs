/*
 * Plays each game of chapters 5 to 8 to its win movie, and once to a loss. Each test reads the
 * answer from the game's fields or from spawned clones. The driving tests poll frames until the
 * zebra stops and its light settles, then answer.
 */
using System.Linq;
using DG.Tweening;
using EduUtils.Visual;
using UnityEngine;
using Xunit;

/// <summary>Each game of chapters 5 to 8 played right to its win movie, through the example's scenes.</summary>
public class GamesOfChapters5To8Tests : World
{
    [Fact]
    public void ShapeRectangleCountWinsByCountingEachShapesRectangles()
    {
        Host.Start("cap5game2");
        // Six rounds are played. The round count is written into the test rather than read from
        // the game.
        for (int round = 0; round < 6; round++)
        {
            int child = Named("shape(Clone)").GetComponent<ObjectSequence>().CurrentChildIndex;
            // The shape's child index picks the answer: 0 to 4 give "answer1", 5 to 9 give
            // "answer2", and above 9 "answer3". Child 7 clicks "answer2".
            Host.Click("answer" + (child <= 4 ? 1 : child <= 9 ? 2 : 3));
            Host.Wait(1.2f);
        }
        AssertMovieThenMenu("c5o2g.mp4");
    }

    [Fact]
    public void RearrangeItemsWinsByPuttingTheItemsOnTheSquaresBySize()
    {
        Host.Start("cap6game1");
        var game = Find<RearrangeItems>();
        for (int round = 0; round < game.toAsk; round++)
        {
            for (int square = 0; square < game.squares.Length; square++)
            {
                // The item for each square is the one whose inner sequence index equals the
                // square's index.
                var item = game.items.First(i => i.CurrentChild.GetComponent<ObjectSequence>().CurrentChildIndex == square);
                float distance = Vector3.Distance(item.transform.position, game.squares[square].transform.position);
                Host.Click(item.name);
                // The wait grows with the distance to the square plus 0.1 seconds. A distance of 3
                // with itemMoveTime 0.2 waits 0.7 seconds.
                Host.Wait(distance * game.itemMoveTime + 0.1f);
            }
            Host.Wait(2);
        }
        AssertMovieThenMenu("c6o1g.mp4");
    }

    [Fact]
    public void MatchTicketWinsByPickingTheTicketOfTheShownKind()
    {
        Host.Start("cap6game2");
        var game = Find<MatchTicket>();
        for (int round = 0; round < game.toAsk; round++)
        {
            var shown = game.topTickets.Single(t => t.gameObject.activeSelf);
            Host.Click(game.bottomTickets.First(t => t.CurrentChildIndex == shown.CurrentChildIndex).name);
            Host.Wait(3.1f);
        }
        AssertMovieThenMenu("c6o2g.mp4");
    }

    /// <summary>Waits until the zebra has stopped and the light is settled; the light's child index.</summary>
    static int StoppedLight()
    {
        // Gives up after 600 frames rather than looping forever.
        for (int frame = 0; frame < 600; frame++)
        {
            var zebra = Named("zebra(Clone)");
            var light = Named("stopSign(Clone)")?.GetComponent<ObjectSequence>();
            // The zebra counts as stopped at (0, -1.5, 0). Light index 1 is treated as not yet
            // settled.
            if (zebra != null && light != null && zebra.transform.position == new Vector3(0, -1.5f, 0) && light.CurrentChildIndex != 1)
                return light.CurrentChildIndex;
            Host.Frames(1);
        }
        throw new Xunit.Sdk.XunitException("the zebra did not stop");
    }

    static void ClickRightSign(int light)
    {
        var zebra = Named("zebra(Clone)");
        // Light index 2 wants the green sign, and any other settled index wants red.
        Host.Click(light == 2 ? "green" : "red");
        while (zebra != null) Host.Frames(1);
    }

    [Fact]
    public void DrivingWinsByAnsweringEachLightOnceTheZebraStops()
    {
        Host.Start("cap7game1");
        var game = Find<Driving>();
        // All rounds but the last wait for the zebra to leave. The final answer ends the game, so
        // the test waits for the movie instead.
        for (int round = 0; round < game.toAsk - 1; round++) ClickRightSign(StoppedLight());
        Host.Click(StoppedLight() == 2 ? "green" : "red");
        Host.Wait(2.5f);
        AssertMovieThenMenu("c7o1g.mp4");
    }

    [Fact]
    public void DrivingCostsOneLifeAtMostPerLight()
    {
        Host.Start("cap7game1");
        var lives = Find<Driving>().lifeHUD;
        for (int light = 0; light < 3; light++)
        {
            int shown = StoppedLight();
            // Two wrong clicks on the same light take only one life, so lives read 2, 1, then 0.
            Host.Click(shown == 2 ? "red" : "green");
            Host.Click(shown == 2 ? "red" : "green");
            Assert.Equal(2 - light, Lives(lives));
            // After the third loss the game is over, so no right answer follows.
            if (light < 2) ClickRightSign(shown);
        }
        AssertMovieThenMenu("c7o1b.mp4");
    }

    [Fact]
    public void JobVehiclesWinsByPickingEachJobsVehicle()
    {
        Host.Start("cap7game2");
        var game = Find<JobVehicles>();
        for (int round = 0; round < game.toAsk; round++)
        {
            Host.Click(game.vehicles.First(v => v.CurrentChildIndex == game.job.CurrentChildIndex).name);
            Host.Wait(2.2f);
        }
        AssertMovieThenMenu("c7o2g.mp4");
    }

    [Fact]
    public void FindBigVehiclesWinsByPickingTheCarsOfTheTopCarsType()
    {
        Host.Start("cap8game1");
        var game = Find<FindBigVehicles>();
        for (int round = 0; round < game.topCar.children.Length; round++)
        {
            int kind = game.topCar.CurrentChildIndex, type = game.topCarTypes[kind].CurrentChildIndex;
            // The cars to pick are those whose type for the top car's kind matches the top car's
            // type.
            foreach (int car in Enumerable.Range(0, game.cars.Length).Where(c => game.carTypes[c][kind].CurrentChildIndex == type).ToList())
                Host.Click(game.cars[car].name);
            Host.Wait(0.6f);
        }
        AssertMovieThenMenu("c8o1g.mp4");
    }

    [Fact]
    public void MatchTheVehiclesWinsBySendingEachBigVehicleToItsZone()
    {
        Host.Start("cap8game2");
        var game = Find<MatchTheVehicles>();
        for (int round = 0; round < game.smallVehicles.Length; round++)
        {
            Host.Wait(0.6f);
            // The zone to click is named after the big vehicle type currently shown, prefixed with
            // "zone-".
            Host.Click("zone-" + game.bigVehicleTypes[game.bigVehicle.CurrentChildIndex].name);
            Host.Wait(0.8f);
        }
        AssertMovieThenMenu("c8o2g.mp4");
    }
}
