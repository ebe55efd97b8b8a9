// The start: plays the engine's part for one small scene as the engine would load it. A crying baby
// waits; the player drags the feeding bottle onto it, and what happens is printed.
using System;
using UnityEngine;

static class Program
{
    /// <summary>
    /// The position is set before parenting, and the parent setter keeps world position, so x and y
    /// are world coordinates: the Crying face at (3, 0.5) under the Baby at (3, 0) gets
    /// localPosition (0, 0.5).
    /// </summary>
    static GameObject Make(string name, float x, float y, GameObject parent = null)
    {
        var o = new GameObject(name);
        o.transform.position = new Vector3(x, y, 0);
        if (parent != null)
            o.transform.parent = parent.transform;
        return o;
    }

    static void Main()
    {
        var camera = Make("Main Camera", 0, 0);
        // Camera.main finds this camera by its tag, and the pointer maps through it one to one, so
        // the pointer positions below are world positions.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        var baby = Make("Baby", 3, 0);
        baby.tag = "Baby";
        baby.AddComponent<Collider2D>();
        var character = baby.AddComponent<CharacterController>();
        character.curentState = CharacterController.State.Meu;
        character.obMeu = Make("Crying face", 3, 0.5f, baby);
        character.obBT = Make("Calm face", 3, 0.5f, baby);
        character.meu = baby.AddComponent<AudioSource>();
        character.hutsua = baby.AddComponent<AudioSource>();
        character.cuoi = baby.AddComponent<AudioSource>();

        var nextStep = Make("Next step", -3, 2);
        var nextHint = Make("Next step hint", -3, 2.5f);
        nextHint.SetActive(false);
        var step = nextStep.AddComponent<ActionControl>();
        step.obHelp = nextHint;
        nextStep.AddComponent<Collider2D>().enabled = false;

        var bottle = Make("Bottle", -3, -2);
        var drag = bottle.AddComponent<DrapController>();
        drag.tag = "Baby";
        drag.mess = "Hutsua";
        drag.startHelp = true;
        drag.listBox = new[] { bottle.AddComponent<Collider2D>() };
        drag.obHelp = Make("Bottle hint", -3, -2);
        drag.beginHelp = new Vector3(-3, -2, 0);
        drag.endHelp = new Vector3(3, 0, 0);
        drag.actionPos = new Vector3(2.6f, 0.3f, 0);
        drag.obNext = nextStep;
        var animator = bottle.AddComponent<Animator>();

        // This first frame runs Start and Update on every behaviour, so the line below shows the
        // state they leave.
        Engine.Frame();
        Console.WriteLine($"The baby cries: {character.obMeu.activeSelf}, crying sound {character.meu.isPlaying}");

        // The press lands at the bottle's centre, inside its box, and OnMouseDown reaches the
        // bottle in the next frame.
        Engine.Press(-3, -2);
        Engine.Frame();
        // Thirty steps move the pointer in a straight line to the baby at (3, 0); step 15 is at
        // (0, -1). The loop stops early after the first frame that leaves the animator's state
        // integer nonzero.
        for (int i = 1; i <= 30 && animator.GetInteger("state") == 0; i++)
        {
            Engine.Move(-3 + 6 * i / 30f, -2 + 2 * i / 30f);
            Engine.Frame();
        }
        Console.WriteLine($"The bottle reaches the baby at {bottle.transform.position}: animation state {animator.GetInteger("state")}");
        Console.WriteLine($"The baby drinks: drinking sound {character.hutsua.isPlaying}, crying sound {character.meu.isPlaying}");

        // Frames of 0.02 s run until two seconds of game time pass, so Invoke calls due in that
        // span run.
        Engine.Run(2);
        Console.WriteLine($"Two seconds later, Yeah: the baby laughs {character.cuoi.isPlaying}, calm face {character.obBT.activeSelf}, crying face {character.obMeu.activeSelf}");

        // The feeding animation ends with its event, as the engine would send it.
        bottle.SendMessage("NextHelp");
        // The release is handled in the next frame: the bottle, if it took the press, gets
        // OnMouseUp, and also OnMouseUpAsButton when the pointer is still over it.
        Engine.Release();
        Engine.Frame();
        Console.WriteLine($"The hint moves on to {nextStep.name}: hint shown {nextHint.activeSelf}, tappable {nextStep.GetComponent<Collider2D>().enabled}");
    }
}
