// The host's part of the example: runs frames of 1/30 s and turns the commands click, hover, wait and
// look into mouse input and printed lines.
using System;
using System.Globalization;
using System.Linq;
using EduUtils.Visual;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public const float Frame = 1f / 30;
    static bool ready;

    /// <summary>Starts afresh at the given scene, with every scene builder registered.</summary>
    public static void Start(string scene)
    {
        Engine.Reset();
        if (!ready)
        {
            ready = true;
            SceneManager.sceneLoaded += (s, mode) => Console.WriteLine("scene " + s.name);
            Scenes.Register();
        }
        SceneManager.LoadScene(scene);
        Frames(1);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Tick(Frame);
    }

    public static void Wait(float seconds) => Frames((int)Math.Ceiling(seconds / Frame - 1e-3));

    /// <summary>Runs one command line; false for one it does not know.</summary>
    public static bool Command(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "click": Click(arg); return true;
            case "hover": Hover(arg); return true;
            case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); return true;
            case "look": Look(); return true;
            case "": return true;
            default: Console.WriteLine("commands: click NAME, hover NAME, wait SECONDS, look"); return false;
        }
    }

    static GameObject Target(string name)
    {
        GameObject target = GameObject.Find(name);
        if (target == null) Console.WriteLine("no active object named " + name);
        return target;
    }

    static Vector3 ScreenPoint(GameObject target)
    {
        var collider = target.GetComponent<Collider2D>();
        return Camera.main.WorldToScreenPoint(collider != null ? collider.bounds.center : target.transform.position);
    }

    public static void Hover(string name)
    {
        GameObject target = Target(name);
        if (target == null) return;
        Input.SetMouse(ScreenPoint(target), false);
        Frames(1);
    }

    /// <summary>A UI button is clicked through its onClick; anything else gets a press and a release.</summary>
    public static void Click(string name)
    {
        GameObject target = Target(name);
        if (target == null) return;
        var button = target.GetComponent<Button>();
        if (button != null)
        {
            if (button.interactable) button.onClick.Invoke();
            Frames(1);
            return;
        }
        Vector3 point = ScreenPoint(target);
        Input.SetMouse(point, true);
        Frames(1);
        Input.SetMouse(point, false);
        Frames(1);
    }

    /// <summary>Prints the scene and each active object that can be clicked or that the scene tags "Mark"
    /// (a buy box, a selection mark), with what it shows: grey, its sprite's name if it has one, its shown children.</summary>
    public static void Look()
    {
        Console.WriteLine("in " + SceneManager.GetActiveScene().name + ":");
        foreach (var go in UnityEngine.Object.FindObjectsOfType<Component>()
            .Where(c => c is Collider2D || c is Button || c.tag == "Mark").Select(c => c.gameObject).Distinct())
        {
            string shows = Shown(go.transform), sprite = go.GetComponent<SpriteRenderer>()?.sprite?.name;
            Console.WriteLine("  " + go.name + " at " + (Vector2)go.transform.position + (go.GetComponent<EDUGrayscale>() != null ? " grey" : "")
                + (string.IsNullOrEmpty(sprite) ? "" : " " + sprite) + (shows == "" ? "" : " shows " + shows));
        }
    }

    static string Shown(Transform t) => string.Join(", ", t.Cast<Transform>().Where(c => c.gameObject.activeSelf)
        .Select(c => { string inner = Shown(c); return c.name + (inner == "" ? "" : "/" + inner); }));
}
