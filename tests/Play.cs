using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The scene's and the player's part: each test starts from an empty engine and builds its objects
/// the way the job's fields say.
/// </summary>
public abstract class Play
{
    protected Play()
    {
        Engine.Reset();
        var camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
    }

    protected static GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null, string tag = "Untagged", bool box = false)
    {
        var o = new GameObject(name) { tag = tag };
        if (parent != null)
            o.transform.parent = parent.transform;
        o.transform.position = new Vector3(x, y, 0);
        if (box)
            o.AddComponent<Collider2D>();
        return o;
    }

    protected static GameObject Hidden(string name, GameObject parent = null)
    {
        var o = Make(name, parent: parent);
        o.SetActive(false);
        return o;
    }

    protected static Sprite[] Sprites(int count) => Enumerable.Range(0, count).Select(i => new Sprite { name = "s" + i }).ToArray();

    protected static Probe ProbeOn(GameObject o) => o.AddComponent<Probe>();

    protected static UseImageControl Images(GameObject o, int count)
    {
        o.AddComponent<SpriteRenderer>();
        var images = o.AddComponent<UseImageControl>();
        images.sprite = Sprites(count);
        return images;
    }

    protected static GameObject Effect() => Make("Effect").AsTemplate();

    protected static void Tap(float x, float y)
    {
        Engine.Press(x, y);
        Engine.Release();
        Engine.Frame();
    }

    /// <summary>Presses at the start and moves the pointer to the end in a few frames, still held.</summary>
    protected static void Drag(float fromX, float fromY, float toX, float toY, int frames = 10)
    {
        Engine.Press(fromX, fromY);
        Engine.Frame();
        for (int i = 1; i <= frames; i++)
        {
            Engine.Move(fromX + (toX - fromX) * i / frames, fromY + (toY - fromY) * i / frames);
            Engine.Frame();
        }
    }

    protected static void Release()
    {
        Engine.Release();
        Engine.Frame();
    }

    /// <summary>Runs the action with the given console input and returns what it printed.</summary>
    protected static string Console(System.Action action, string input = "")
    {
        System.IO.TextWriter output = System.Console.Out;
        System.IO.TextReader reader = System.Console.In;
        var written = new System.IO.StringWriter();
        System.Console.SetOut(written);
        System.Console.SetIn(new System.IO.StringReader(input));
        try
        {
            action();
        }
        finally
        {
            System.Console.SetOut(output);
            System.Console.SetIn(reader);
        }
        return written.ToString();
    }

    protected static void Near(float expected, float actual, float within = 0.02f) =>
        Assert.InRange(actual, expected - within, expected + within);
}

/// <summary>Counts the hints and hand-ons a scene object receives.</summary>
public class Probe : MonoBehaviour
{
    public int helps, nexts;

    void IsHelp() => helps++;
    void NextHelp() => nexts++;
}
