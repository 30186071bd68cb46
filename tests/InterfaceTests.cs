/*
 * Starts the menu or a game scene and checks animations, locks and scene order through the
 * transforms, materials and printed output. Paid content is gated by the static
 * MainInterface.ownsGame, which World resets before each test.
 */
using System.Linq;
using EduUtils.Events;
using EduUtils.Interface;
using EduUtils.Interface.Navigation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu, its chapters, buy box and intro, the close button and the end of a game.</summary>
public class InterfaceTests : World
{
    [Fact]
    public void MenuButtonsPopInPulseAndTiltWithSoundWhenHovered()
    {
        Host.Start("Interface");
        var chapter = Named("cap1game2").transform;
        // Menu buttons start at scale 0 and reach 1 after 1.5 seconds. By 3.2 seconds they pulse
        // above 1.01.
        Assert.Equal(0, chapter.localScale.x);
        Host.Wait(1.5f);
        Assert.Equal(1, chapter.localScale.x, 3);
        Host.Wait(1.7f);
        Assert.True(chapter.localScale.x > 1.01f);
        Host.Wait(1);

        Host.Hover("cap1game2");
        Host.Wait(0.5f);
        Assert.Same(chapter, Named("highlight").transform.parent);
        // Hovering tilts the button by 10 degrees either way and plays the "hover" clip.
        Assert.Equal(10, System.Math.Abs(Signed(chapter.eulerAngles.z)), 2);
        Assert.Contains(Find<AudioSource>().gameObject.GetComponents<AudioSource>(), s => s.clip.name == "hover" && s.isPlaying);

        Host.Hover("intro");
        Host.Wait(0.5f);
        Assert.Equal(0, Signed(chapter.eulerAngles.z), 2);
    }

    /// <summary>
    /// Maps Unity's 0 to 360 euler range to a signed one, so 350 reads as -10.
    /// </summary>
    static float Signed(float angle) => angle > 180 ? angle - 360 : angle;

    [Fact]
    public void FreeChapterPlaysItsIntroMovieThenItsGame()
    {
        Host.Start("Interface");
        Host.Wait(1.5f);
        Host.Click("cap1game1");
        Host.Wait(1.5f);
        // The free chapter loads the video scene, plays its intro movie, and then loads the game
        // scene.
        Assert.Contains("scene VideoPlayer\nmovie c1i1.mp4\nscene cap1game1", Output.Replace("\r", ""));
        Assert.NotNull(Find<ChristmasTree>());
    }

    [Fact]
    public void PaidChapterIsGreyAndShowsTheBuyBoxWhileUnpaid()
    {
        Host.Start("Interface");
        // Unpaid chapters use the grayscale material, and the free chapter 1 games do not.
        Assert.Equal("EDUGrayscale", Named("cap2game1").GetComponent<SpriteRenderer>().material.name);
        Assert.NotEqual("EDUGrayscale", Named("cap1game2").GetComponent<SpriteRenderer>().material.name);
        Host.Wait(1.5f);
        Host.Click("cap2game1");
        Host.Wait(1.5f);
        Assert.True(Find<MainInterface>().buyBox.activeSelf);
        Assert.DoesNotContain("scene VideoPlayer", Output);
    }

    [Fact]
    public void IntroIsLockedWhileUnpaidAndPlaysWhenPaid()
    {
        Host.Start("Interface");
        // While unpaid the intro button is not interactable. Clicking it plays no movie and shows
        // no buy box.
        Assert.False(Named("intro").GetComponent<Button>().interactable);
        Host.Click("intro");
        Host.Wait(1.5f);
        Assert.DoesNotContain("movie", Output);
        Assert.False(Find<MainInterface>().buyBox.activeSelf);

        MainInterface.ownsGame = true;
        Host.Start("Interface");
        Host.Click("intro");
        Host.Wait(1.5f);
        Assert.Contains("scene VideoPlayer\nmovie intro.mp4\nscene Interface", Output.Replace("\r", ""));
    }

    [Fact]
    public void CloseLoadsTheMenuOnceEvenWhenClickedAgainWhileLoading()
    {
        Host.Start("cap1game1");
        var close = Named("close").GetComponent<MouseEventSystem>();
        Host.Click("close");
        // The first click starts loading. Raising a second click during loading must not load the
        // menu twice.
        Assert.True(Navigator.getInstance().isLoading);
        close.Raise(MouseEventType.CLICK);
        Host.Frames(3);
        Assert.Single(Output.Split('\n'), line => line.Trim() == "scene Interface");
        Assert.False(Navigator.getInstance().isLoading);
    }

    [Fact]
    public void DieChoosesTheWinOrLoseMovieOnceThenTheMenu()
    {
        Host.Start("cap1game1");
        Find<ChristmasTree>().die(1);
        AssertMovieThenMenu("c1o1g.mp4");

        Host.Start("cap1game1");
        var game = Find<ChristmasTree>();
        game.die(0);
        game.die(1);
        // A second die call only warns, so the first result decides the movie.
        Assert.Contains("Warning: Cannot call die more than 1 time!!!", Output);
        AssertMovieThenMenu("c1o1b.mp4");
        // Nothing after the lose movie mentions the win movie.
        Assert.DoesNotContain("c1o1g", Output.Substring(Output.IndexOf("c1o1b")));
    }
}
