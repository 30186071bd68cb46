/*
 * Plays the Christmas tree game from its scene through the host's clicks and waits. One test wins
 * each round and the other loses every life.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChristmasTreeTests : World
{
    [Fact]
    public void PuttingAsManyBallsAsThePaperSaysEachRoundWins()
    {
        Host.Start("cap1game1");
        var game = Find<ChristmasTree>();
        for (int round = 0; round < game.toAsk; round++)
        {
            Host.Wait(1);
            // The paper's child index is one less than the ball count, so index 2 means three
            // clicks on "ball".
            for (int i = 0; i <= game.numberOnPaper.CurrentChildIndex; i++)
            {
                Host.Click("ball");
                Host.Wait(0.6f);
            }
            Host.Click("ok");
            Host.Wait(1.5f);
        }
        Assert.Equal(3, Lives(game.lifeHUD));
        AssertMovieThenMenu("c1o1g.mp4");
    }

    [Fact]
    public void AWrongCountCostsALifeAndTheLastEndsTheGame()
    {
        Host.Start("cap1game1");
        var game = Find<ChristmasTree>();
        Host.Wait(1);
        // Clicking "ok" with no balls is wrong and costs a life, so lives count 2, 1, 0. One ball
        // is then added. When the paper asks for exactly one, a second ball keeps the next answer
        // wrong.
        for (int life = 2; life >= 0; life--)
        {
            Host.Click("ok");
            Assert.Equal(life, Lives(game.lifeHUD));
            Host.Wait(0.1f);
            Host.Click("ball");
            Host.Wait(0.6f);
            if (game.numberOnPaper.CurrentChildIndex == 0) { Host.Click("ball"); Host.Wait(0.6f); }
        }
        AssertMovieThenMenu("c1o1b.mp4");
    }
}
