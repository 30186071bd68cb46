// The book example: the caller's part for the page areas, their metadata and UGSInit, which are made
// for a virtual book viewer and the app's start-up that are not in this repository.
using System;
using System.Linq;
using EduUtils.Interface.VirtualRevista.Areas.Internal;
using UnityEngine;

/// <summary>Writes a line for each page area event and for the end of UGSInit.</summary>
public class BookPage : MonoBehaviour
{
    public ClickablePageArea[] areas;
    public UGSInit ugsInit;

    void Start()
    {
        foreach (var area in areas)
        {
            area.OnAreaClick += metadata => Console.WriteLine("clicked area " + metadata);
            area.OnAreaOver += metadata => Console.WriteLine("over area " + metadata);
            area.OnAreaExit += () => Console.WriteLine("left the area");
        }
        ugsInit.UGSInitComplete += ok => Console.WriteLine("UGS init complete: " + ok);
    }
}

public static partial class Scenes
{
    /// <summary>Two areas drawn on left page 4, one on each side, with the metadata the generator makes.</summary>
    static void Book()
    {
        Camera();
        var generator = ScriptableObject.CreateInstance<VirtualBookMetadataGenerator>();
        var drawn = new[] {
            new DrawnArea { Side = DrawnArea.AreaSide.LEFT, Rect = new Rect(-6, -1, 3, 2) },
            new DrawnArea { Side = DrawnArea.AreaSide.RIGHT, Rect = new Rect(2, 0, 2, 1) } };
        var page = Obj("page").AddComponent<BookPage>();
        page.areas = drawn.Select(d =>
        {
            var area = Obj(d.Side == DrawnArea.AreaSide.LEFT ? "leftArea" : "rightArea").AddComponent<ClickablePageArea>();
            area.InitArea(d.Rect, generator.Generate(d, 4, 0));
            return area;
        }).ToArray();
        page.ugsInit = Obj("UGSInit").AddComponent<UGSInit>();
    }
}
