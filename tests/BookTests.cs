/*
 * Drives the book example's scene and helpers directly and checks the results through the printed
 * output and component state. The page area tests need the "Book" scene. Metadata, storage and the
 * colour helper are built or called without it. The storage test deletes its file before
 * asserting, so a run never starts with a leftover "high_score" from an earlier one.
 */
using System;
using System.IO;
using System.Linq;
using EduUtils.Interface.VirtualRevista.Areas.Internal;
using UnityEngine;
using Xunit;

/// <summary>The book example's page areas and metadata, UGSInit, storage and the colour helper.</summary>
public class BookTests : World
{
    [Fact]
    public void PageAreaReportsClickHoverAndExitOnlyWhileCapturingAndMatchesItsRect()
    {
        Host.Start("Book");
        var area = Named("rightArea").GetComponent<ClickablePageArea>();
        var overlay = area.GetComponent<SpriteRenderer>();
        // The cast shows the collider's two-dimensional size as a vector with z 0, so the area's
        // collider is 2 by 1.
        Assert.Equal(new Vector3(2, 1, 0), (Vector3)area.GetComponent<BoxCollider2D>().size);
        Host.Click("rightArea");
        Assert.Equal(0.25f, overlay.color.a);
        Host.Hover("page");
        Assert.Equal(0, overlay.color.a);
        // Clicking first reports the pointer over area 5_1 and then the click, and hovering the
        // page reports the exit. Carriage returns are removed so the check also holds with Windows
        // line endings.
        Assert.EndsWith("over area 5_1\nclicked area 5_1\nleft the area", Output.Replace("\r", "").TrimEnd());

        // With capturing off, the same click and hover leave the overlay clear and print nothing
        // more.
        area.CaptureEvents = false;
        string before = Output;
        Host.Click("rightArea");
        Assert.Equal(0, overlay.color.a);
        Host.Hover("page");
        Assert.Equal(before, Output);
    }

    [Fact]
    public void MetadataIsPageAndIndexWithRightSideAreasOnTheFacingPage()
    {
        var generator = ScriptableObject.CreateInstance<VirtualBookMetadataGenerator>();
        // The id is page then one-based index, and a right-side area moves to the next page. Page
        // 4, index 1, right gives "5_2"; page 4, index 0, left gives "4_1".
        Assert.Equal("5_2", generator.Generate(new DrawnArea { Side = DrawnArea.AreaSide.RIGHT }, 4, 1));
        Assert.Equal("4_1", generator.Generate(new DrawnArea { Side = DrawnArea.AreaSide.LEFT }, 4, 0));
    }

    [Fact]
    public void StorageKeepsKeysInFilesAndRefusesOtherCharacters()
    {
        // The key "high score" is stored in the file "high_score" under the persistent data path.
        string file = Path.Combine(Application.persistentDataPath, "high_score");
        if (File.Exists(file)) File.Delete(file);
        Assert.False(AndroidSecondaryStorage.Exists("high score"));
        // Surrounding spaces are trimmed, so " high score " and "high score" name the same key. A
        // missing key returns the given default.
        Assert.Equal("none", AndroidSecondaryStorage.GetKey(" high score ", "none"));
        AndroidSecondaryStorage.SetKey(" high score ", "42 ✓");
        Assert.True(File.Exists(file));
        Assert.True(AndroidSecondaryStorage.Exists("high score"));
        Assert.Equal("42 ✓", AndroidSecondaryStorage.GetKey("high score", "none"));
        // A slash is refused with FormatException by all three calls, whether reading, writing or
        // checking.
        Assert.Throws<FormatException>(() => AndroidSecondaryStorage.SetKey("a/b", "x"));
        Assert.Throws<FormatException>(() => AndroidSecondaryStorage.GetKey("a/b", "x"));
        Assert.Throws<FormatException>(() => AndroidSecondaryStorage.Exists("a/b"));
    }

    [Fact]
    public void UGSInitCompletesOnceOnTheFirstFrameToAStartSubscriber()
    {
        Host.Start("Book");
        Assert.Contains("UGS init complete: True", Output);
        Host.Wait(1);
        // One more second of frames adds no second completion line.
        Assert.Single(Output.Split('\n'), line => line.StartsWith("UGS init complete"));
    }

    [Fact]
    public void SetColorWithChildrenTintsTheRendererAndEveryChildHiddenOnesIncluded()
    {
        var parent = new GameObject("parent").AddComponent<SpriteRenderer>();
        var child = new GameObject("child");
        child.transform.SetParent(parent.transform);
        // The child is made inactive before its renderer is added, to show that hidden children
        // are tinted too.
        child.SetActive(false);
        var hidden = child.AddComponent<SpriteRenderer>();
        parent.SetColorWithChildren(new Color(1, 0, 0, 0.5f));
        Assert.Equal(new Color(1, 0, 0, 0.5f), parent.color);
        Assert.Equal(new Color(1, 0, 0, 0.5f), hidden.color);
    }
}
