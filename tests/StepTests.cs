/*
 * Checks the guided-step components: ActionControl in its tap, drag and hold forms,
 * ActionController, the watchers ActionWithObject, ActiveWithObject and SubGameObjectController,
 * and ActiveSub and AnimationController. Many tests build steps through Step and chain them with
 * obNext. They drive the steps with Tap, Drag, Press, Move and Release while Engine advances
 * frames or seconds. ProbeOn counters confirm each hand-on and how many times it fired.
 */
using UnityEngine;
using Xunit;

/// <summary>Guided steps, watchers, hold-to-show and the animated tap.</summary>
public class StepTests : Play
{
    /// <summary>
    /// Adds an ActionControl to o with the given state and help type, which defaults to Chi. It
    /// also creates an audio source and a hint object named after o, made at (10, 10) without the
    /// box flag.
    /// </summary>
    static ActionControl Step(GameObject o, ActionControl.State state, ActionControl.TypeHelp help = ActionControl.TypeHelp.Chi)
    {
        var step = o.AddComponent<ActionControl>();
        step.curentState = state;
        step.currenHelp = help;
        step.obHelp = Make(o.name + " hint", 10, 10);
        step.source = o.AddComponent<AudioSource>();
        return step;
    }

    [Fact]
    public void TapStepsHandTheHintOnThroughNextHelpChangeImageAndRunAnimation()
    {
        var a = Make("Bath", 0, 0, box: true);
        var b = Make("Mirror", 2, 0, box: true);
        var c = Make("Towel", 4, 0, box: true);
        // Only Bath is tappable at first. Mirror is inactive, and both later steps have their
        // colliders off.
        b.SetActive(false);
        b.collider2D.enabled = c.collider2D.enabled = false;
        var first = Step(a, ActionControl.State.NextHelp);
        var change = Step(b, ActionControl.State.ChangeImage);
        var run = Step(c, ActionControl.State.RunAnimation);
        first.obNext = b;
        change.obNext = c;
        // With value 1, tapping the ChangeImage step switches to image.sprite[1].
        change.value = 1;
        change.obHelp.SetActive(false);
        run.obHelp.SetActive(false);
        b.AddComponent<SpriteRenderer>();
        var image = b.AddComponent<UseImageControl>();
        image.sprite = Sprites(2);
        var animator = c.AddComponent<Animator>();
        Engine.Frame();
        // Bath's scale is set to 1.1 after the first frame, so the test can see the tap reset it
        // to 1.
        a.transform.localScale = new Vector3(1.1f, 1.1f, 1);

        // Tapping Bath hides its hint and plays its sound. It then hands on to Mirror by
        // activating it and turning on its hint and collider.
        Tap(0, 0);
        Assert.False(first.obHelp.activeSelf);
        Near(1, a.transform.localScale.x);
        Assert.True(b.activeSelf && change.obHelp.activeSelf && b.collider2D.enabled);
        Assert.True(first.source.isPlaying);

        Tap(2, 0);
        Assert.False(b.collider2D.enabled);
        Assert.Same(image.sprite[1], b.GetComponent<SpriteRenderer>().sprite);
        // The RunAnimation step's hint and collider appear between 4.9 s and 5.1 s after the image
        // change.
        Engine.Run(4.9f);
        Assert.False(run.obHelp.activeSelf);
        Engine.Run(0.2f);
        Assert.True(run.obHelp.activeSelf && c.collider2D.enabled);

        Tap(4, 0);
        // The value is left at 0, yet the tap sets state 1.
        Assert.Equal(1, animator.GetInteger("state"));
    }

    [Fact]
    public void TapStepsToggleTheirObjectsAndHandOnWhereTheCodeSays()
    {
        var states = new[] { ActionControl.State.Macta, ActionControl.State.ShowSach, ActionControl.State.BatDen, ActionControl.State.HiddenObject };
        var steps = new ActionControl[4];
        var next = new Probe[4];
        for (int i = 0; i < 4; i++)
        {
            // The four steps sit at x 0, 2, 4 and 6. Each has a hidden first action object, a
            // visible second one and a probe as obNext.
            steps[i] = Step(Make(states[i].ToString(), 2 * i, 0, box: true), states[i]);
            steps[i].obAction = new[] { Hidden("first " + i), Make("second " + i) };
            next[i] = ProbeOn(Make("next " + i));
            steps[i].obNext = next[i].gameObject;
        }
        // HiddenObject's first object starts visible, so that hiding it can be seen.
        steps[3].obAction[0].SetActive(true);
        Engine.Frame();
        for (int i = 0; i < 4; i++)
            Tap(2 * i, 0);

        // Macta shows its first object and deactivates its own GameObject. ShowSach is the only
        // one of the four that does not hand on.
        Assert.True(steps[0].obAction[0].activeSelf);
        Assert.False(steps[0].gameObject.activeSelf);
        Assert.Equal(new[] { 1, 0, 1, 1 }, System.Array.ConvertAll(next, p => p.helps));
        // ShowSach and BatDen both show their first object, hide their second and turn off their
        // own collider.
        for (int i = 1; i < 3; i++)
        {
            Assert.True(steps[i].obAction[0].activeSelf);
            Assert.False(steps[i].obAction[1].activeSelf || steps[i].collider2D.enabled);
        }
        Assert.False(steps[3].obAction[0].activeSelf);

        // A step whose collider is off ignores a tap.
        steps[1].obAction[0].SetActive(false);
        Tap(2, 0);
        Assert.False(steps[1].obAction[0].activeSelf);
    }

    [Fact]
    public void VoisenFillsInStepsAndVoisen2EndsWithTheBubbles()
    {
        var fill = Step(Make("Tap", 0, 0, box: true), ActionControl.State.Voisen);
        var water = Hidden("Water", fill.gameObject);
        fill.obAction = new[] { Make("Level") };
        // Level starts at y scale 0, so the test can measure how far it fills.
        fill.obAction[0].transform.localScale = new Vector3(1, 0, 1);
        var filled = ProbeOn(Make("Basin"));
        fill.obNext = filled.gameObject;
        var soap = Step(Make("Soap", 3, 0, box: true), ActionControl.State.Voisen2);
        var foam = Hidden("Foam", soap.gameObject);
        soap.obAction = new[] { Make("Bubble 1"), Make("Bubble 2") };
        foreach (GameObject bubble in soap.obAction)
            bubble.AddComponent<Xaphong>();
        var rinsed = ProbeOn(Make("Rinse"));
        soap.obNext = rinsed.gameObject;
        Engine.Frame();

        // The first taps show the Water and Foam children.
        Tap(0, 0);
        Tap(3, 0);
        Assert.True(water.activeSelf && foam.activeSelf);
        // After 1 s the level is between 0.3 and 0.7 full, and nothing has been handed on yet.
        Engine.Run(1);
        Assert.InRange(fill.obAction[0].transform.localScale.y, 0.3f, 0.7f);
        Assert.Equal(0, filled.helps);
        Tap(0, 0);
        Tap(3, 0);
        // About 5.2 s after the first taps, the level is past 1, Water is hidden, the collider is
        // off and Basin has one help. The two Xaphong bubbles are inactive by then, matching their
        // roughly five-second lifetime.
        Engine.Run(4.2f);
        Assert.True(fill.obAction[0].transform.localScale.y > 1);
        Assert.False(water.activeSelf || fill.collider2D.enabled);
        Assert.Equal(1, filled.helps);
        Assert.False(soap.obAction[0].activeSelf || soap.obAction[1].activeSelf);
        Assert.Equal(0, rinsed.helps);
        // Rinse gets its help only 0.5 s after the bubbles vanish, with Foam hidden and the
        // collider off.
        Engine.Run(0.5f);
        Assert.Equal(1, rinsed.helps);
        Assert.False(foam.activeSelf || soap.collider2D.enabled);
        // Another 1.5 s adds no second help to either probe.
        Engine.Run(1.5f);
        Assert.Equal(1, filled.helps);
        Assert.Equal(1, rinsed.helps);
    }

    [Fact]
    public void StartHelpAndPlaySoundAwakeAtStartAndIsHelp2MakesTheBabyCry()
    {
        var first = Step(Make("First", box: true), ActionControl.State.NextHelp);
        first.collider2D.enabled = false;
        first.obHelp.SetActive(false);
        first.startHelp = first.playSound = true;
        var second = Step(Make("Second", 3, 0), ActionControl.State.NextHelp);
        second.obHelp.SetActive(false);
        second.playSoundAwake = true;
        var baby = Make("Baby").AddComponent<CharacterController>();
        baby.obMeu = Hidden("Crying");
        baby.obBT = Make("Calm");
        baby.meu = baby.gameObject.AddComponent<AudioSource>();
        second.obNext = baby.gameObject;
        // On the first frame, startHelp turns First's hint and collider on and plays its sound.
        // playSoundAwake plays Second's source but leaves its hint hidden.
        Engine.Frame();
        Assert.True(first.obHelp.activeSelf && first.collider2D.enabled && first.source.isPlaying);
        Assert.True(second.source.isPlaying);
        Assert.False(second.obHelp.activeSelf);

        // IsHelp2 shows Second's hint and makes its obNext baby cry: obMeu shows, meu plays and
        // obBT hides.
        second.IsHelp2();
        Assert.True(second.obHelp.activeSelf && baby.obMeu.activeSelf && baby.meu.isPlaying);
        Assert.False(baby.obBT.activeSelf);
    }

    [Fact]
    public void KeoFollowsThePointerSnapsBackAndItsHintSlidesToEnd()
    {
        var sponge = Step(Make("Sponge", box: true), ActionControl.State.NextHelp, ActionControl.TypeHelp.Keo);
        // The z of -2 lets the test check that dragging and snapping back keep z.
        sponge.transform.position = new Vector3(0, 0, -2);
        sponge.end = new Vector3(3, 0, 0);
        Engine.Frame();
        // The hint moves toward end and is past x 2 by 1.4 s, but it is below 2 again by 1.9 s.
        Engine.Run(1.4f);
        Assert.True(sponge.obHelp.transform.position.x > 2);
        Engine.Run(0.5f);
        Assert.True(sponge.obHelp.transform.position.x < 2);

        // While held, the sponge follows the pointer to (1, 1) and keeps its z. On release it
        // jumps back to its start at once.
        Drag(0, 0, 1, 1);
        Assert.Equal(new Vector3(1, 1, -2), sponge.transform.position);
        Release();
        Assert.Equal(new Vector3(0, 0, -2), sponge.transform.position);

        sponge.transform.position = new Vector3(2, 2, -2);
        // EndDrap, unlike the release, moves the sponge back to the origin over time, reaching it
        // within 1.6 s.
        sponge.EndDrap();
        Engine.Run(1.6f);
        Near(0, sponge.transform.position.x);
        Near(0, sponge.transform.position.y);
    }

    [Fact]
    public void Keo2MovesItsHintWhileHeldAndDacbietShowsItsObjectWhileHeld()
    {
        var towel = Step(Make("Towel", box: true), ActionControl.State.NextHelp, ActionControl.TypeHelp.Keo2);
        towel.begin = new Vector3(0, 1, 0);
        towel.end = new Vector3(4, 0, 0);
        var soap = Step(Make("Soap", 0, -3, box: true), ActionControl.State.Dacbiet, ActionControl.TypeHelp.Keo2);
        soap.obAction = new[] { Hidden("Foam") };
        Engine.Frame();

        // While the towel is held, its hint sits at end. On release the towel returns to the
        // origin and the hint goes back to begin.
        Drag(0, 0, 2, 0);
        Assert.Equal(towel.end, towel.obHelp.transform.position);
        Release();
        Assert.Equal(Vector3.zero, towel.transform.position);
        Assert.Equal(towel.begin, towel.obHelp.transform.position);

        // Dacbiet shows Foam only while held. Unlike the towel, the soap stays where it was
        // released.
        Drag(0, -3, 2, -3);
        Assert.True(soap.obAction[0].activeSelf);
        Release();
        Assert.False(soap.obAction[0].activeSelf);
        Assert.Equal(new Vector3(2, -3, 0), soap.transform.position);
    }

    [Fact]
    public void Keo3HidesItsHintWhileHeldAndPlusReturnsToBegin()
    {
        var brush = Step(Make("Brush", box: true), ActionControl.State.NextHelp, ActionControl.TypeHelp.Keo3);
        brush.value = 1;
        var plus = Step(Make("Plus", 0, -3, box: true), ActionControl.State.Plus, ActionControl.TypeHelp.Keo3);
        plus.begin = new Vector3(5, 5, 0);
        Engine.Frame();

        // A Keo3 drag hides the hint while held, shows it again on release and returns the brush
        // to the origin.
        Drag(0, 0, 2, 0);
        Assert.False(brush.obHelp.activeSelf);
        Release();
        Assert.True(brush.obHelp.activeSelf);
        Assert.Equal(Vector3.zero, brush.transform.position);

        // After a Plus drag, the step's localPosition equals begin and its hint stays hidden.
        Drag(0, -3, 2, -3);
        Release();
        Assert.Equal(plus.begin, plus.transform.localPosition);
        Assert.False(plus.obHelp.activeSelf);
    }

    [Fact]
    public void VoiphunFadesTheTouchedObjectStopsWhenLeftAndHandsOn()
    {
        var spray = Step(Make("Spray", box: true), ActionControl.State.NextHelp, ActionControl.TypeHelp.Keo2);
        spray.checkTag = "Dirt";
        spray.messTrigger = "Voiphun";
        var next = ProbeOn(Make("Next"));
        spray.obNext = next.gameObject;
        var dirt = Make("Dirt", 3, 0, tag: "Dirt", box: true).AddComponent<SpriteRenderer>();
        Engine.Frame();

        // Reaching the tagged Dirt hides the hint. The pointer then leaves, and two frames later
        // the dirt's alpha sits between 0.5 and 0.999.
        Drag(0, 0, 3, 0);
        Assert.False(spray.obHelp.activeSelf);
        Engine.Move(0, 0);
        Engine.Frame();
        Engine.Frame();
        float left = dirt.color.a;
        Assert.InRange(left, 0.5f, 0.999f);
        // After leaving, alpha stays exactly the same, so fading happens only while the spray
        // touches the dirt.
        Engine.Run(0.2f);
        Assert.Equal(left, dirt.color.a);

        // Three more seconds on the dirt deactivate both objects and hand on once.
        Engine.Move(3, 0);
        Engine.Run(3);
        Assert.False(dirt.gameObject.activeSelf || spray.gameObject.activeSelf);
        Assert.Equal(1, next.helps);
    }

    [Fact]
    public void ActionControllerTapsShowDeactivateAndAnimate()
    {
        // This builds an ActionController with only a state and a hint. It has no help type and no
        // sound.
        ActionController Tapped(string name, float x, ActionController.State state)
        {
            var step = Make(name, x, 0, box: true).AddComponent<ActionController>();
            step.curentState = state;
            step.obHelp = Make(name + " hint");
            return step;
        }
        var cupboard = Tapped("Cupboard", 0, ActionController.State.ShowActionObject);
        cupboard.obAction = new[] { Hidden("Towel") };
        var asleep = ProbeOn(Hidden("Asleep"));
        cupboard.obNext = asleep.gameObject;
        var shelf = Tapped("Shelf", 2, ActionController.State.ShowActionObject);
        shelf.obAction = new[] { Hidden("Cup") };
        var awake = ProbeOn(Make("Awake"));
        shelf.obNext = awake.gameObject;
        var toy = Tapped("Toy", 4, ActionController.State.RunAnimation);
        toy.value = 3;
        var animator = toy.gameObject.AddComponent<Animator>();
        Engine.Frame();
        // Both ShowActionObject steps show their object. The inactive Asleep probe stays inactive
        // with no help, while the active Awake probe gets one.
        Tap(0, 0);
        Tap(2, 0);
        Tap(4, 0);
        Assert.True(cupboard.obAction[0].activeSelf && shelf.obAction[0].activeSelf);
        Assert.False(asleep.gameObject.activeSelf || cupboard.obHelp.activeSelf);
        Assert.Equal(0, asleep.helps);
        Assert.Equal(1, awake.helps);
        // The RunAnimation step here writes its value of 3 into state.
        Assert.Equal(3, animator.GetInteger("state"));

        toy.SendMessage("DeactiveBox");
        Assert.False(toy.collider2D.enabled);
    }

    [Fact]
    public void ActionControllerKeoDragsHidesTheTaggedObjectAndLoopsItsHint()
    {
        var cloth = Make("Cloth", box: true).AddComponent<ActionController>();
        cloth.currenHelp = ActionController.TypeHelp.Keo;
        cloth.checkTag = "Stain";
        cloth.obHelp = Make("Cloth hint");
        cloth.begin = new Vector3(0, 1, 0);
        cloth.end = new Vector3(3, 1, 0);
        var stain = Make("Stain", 3, 0, tag: "Stain", box: true);
        Engine.Frame();

        Engine.Press(0, 0);
        Engine.Frame();
        // At time scale 0 a pointer move leaves the cloth in place. Once the scale is 1, the next
        // frame brings it to the pointer.
        Time.timeScale = 0;
        Engine.Move(1, 0);
        Engine.Frame();
        Assert.Equal(Vector3.zero, cloth.transform.position);
        Time.timeScale = 1;
        Engine.Frame();
        Assert.Equal(new Vector3(1, 0, 0), cloth.transform.position);
        // On the stain at (3, 0), two frames are enough to deactivate the stain.
        Engine.Move(3, 0);
        Engine.Frame();
        Engine.Frame();
        Assert.False(stain.activeSelf);
        Release();
        Assert.Equal(Vector3.zero, cloth.transform.position);
        // After release the cloth is back at the origin, and its hint lies somewhere on the
        // begin–end segment at y 1.
        Vector3 hint = cloth.obHelp.transform.position;
        Assert.True(hint.y == 1 && hint.x > 0 && hint.x <= 3);
    }

    [Fact]
    public void WatchersFireOnceWhenTheirObjectChanges()
    {
        var lever = Make("Lever");
        var door = Make("Door").AddComponent<ActionWithObject>();
        door.interactive = lever;
        var doorAnimator = door.gameObject.AddComponent<Animator>();
        var watcher = Make("Watcher").AddComponent<ActiveWithObject>();
        watcher.lk = Make("Lid");
        watcher.help = true;
        var prize = ProbeOn(Hidden("Prize"));
        watcher.obActive = new[] { prize.gameObject };
        watcher.sound = Make("Sound");
        watcher.sound.AddComponent<PlaySoundController>();
        var sound = watcher.sound.AddComponent<AudioSource>();
        var group = Make("Group").AddComponent<SubGameObjectController>();
        group.checkActive = true;
        group.checkOb = Hidden("Key");
        group.subs = new[] { Hidden("Sub 1"), Hidden("Sub 2") };
        // For 0.1 s with nothing changed, none of the watchers fires.
        Engine.Run(0.1f);
        Assert.Equal(0, doorAnimator.GetInteger("state"));
        Assert.False(prize.gameObject.activeSelf || group.subs[0].activeSelf || sound.isPlaying);

        // Turning off Lever and Lid and turning on Key fires all three watchers in one frame. The
        // door goes to state 1, and the prize shows with one help while the sound plays. Both subs
        // show, and the ActiveWithObject watcher deactivates itself.
        lever.SetActive(false);
        watcher.lk.SetActive(false);
        group.checkOb.SetActive(true);
        Engine.Frame();
        Assert.Equal(1, doorAnimator.GetInteger("state"));
        Assert.True(prize.gameObject.activeSelf && sound.isPlaying && group.subs[0].activeSelf && group.subs[1].activeSelf);
        Assert.Equal(1, prize.helps);
        Assert.False(watcher.gameObject.activeSelf);

        // After the door state and one sub are reset, nothing sets them again and no second help
        // arrives.
        doorAnimator.SetInteger("state", 0);
        group.subs[0].SetActive(false);
        Engine.Run(0.1f);
        Assert.Equal(0, doorAnimator.GetInteger("state"));
        Assert.False(group.subs[0].activeSelf);
        Assert.Equal(1, prize.helps);
    }

    [Fact]
    public void SubGameObjectControllerHintsShowsAndReenablesItsSubs()
    {
        var group = Make("Group").AddComponent<SubGameObjectController>();
        var subs = new[] { ProbeOn(Make("A", 0, 0, box: true)), ProbeOn(Make("B", 2, 0, box: true)) };
        group.subs = System.Array.ConvertAll(subs, p => p.gameObject);
        group.obHelp = Make("Hint");
        group.checkOb = Make("Bin", 5, 5);
        group.source = group.gameObject.AddComponent<AudioSource>();

        // IsHelp sends one help to every sub and plays the source.
        group.IsHelp();
        Assert.True(subs[0].helps == 1 && subs[1].helps == 1 && group.source.isPlaying);
        // EndHelp moves the hint to checkOb's position at (5, 5, 0).
        group.EndHelp();
        Assert.Equal(new Vector3(5, 5, 0), group.obHelp.transform.position);
        group.HiddenHelp();
        Assert.False(group.obHelp.activeSelf);

        group.subs[1].SetActive(false);
        group.ShowNext(1);
        Assert.True(group.subs[1].activeSelf);
        // ActiveBox deactivates sub 0, which has been shrunk to an x scale of 0.1, and re-enables
        // sub 1's collider.
        group.subs[0].transform.localScale = new Vector3(0.1f, 1, 1);
        group.subs[1].collider2D.enabled = false;
        group.ActiveBox();
        Assert.False(group.subs[0].activeSelf);
        Assert.True(group.subs[1].collider2D.enabled);
    }

    [Fact]
    public void ActiveSubShowsItsChildOnlyWhileHeld()
    {
        var button = Make("Button", box: true);
        button.AddComponent<ActiveSub>();
        var glow = Hidden("Glow", button);
        // The Glow child is active only between press and release.
        Engine.Press(0, 0);
        Engine.Frame();
        Assert.True(glow.activeSelf);
        Release();
        Assert.False(glow.activeSelf);
    }

    [Fact]
    public void AnimationControllerPlaysOnTapAndItsEventHandsOn()
    {
        var mom = Make("Mom", tag: "momy").AddComponent<MomyControll>();
        mom.taytrai1 = Hidden("Left 1");
        mom.tayphai1 = Hidden("Right 1");
        mom.taytrai2 = Make("Left 2");
        mom.tayphai2 = Make("Right 2");
        var bottle = Make("Bottle", 5, 5);
        bottle.AddComponent<ActionControl>();
        var twin = Make("Twin").AddComponent<CharacterController>();
        twin.obMeu = Hidden("Crying");
        twin.obBT = Make("Calm");
        twin.meu = twin.gameObject.AddComponent<AudioSource>();
        var baby = Make("Baby", box: true).AddComponent<AnimationController>();
        // With index 2, a tap writes state 2 into the baby's animator.
        baby.index = 2;
        baby.help = Make("Help");
        baby.obNext = bottle;
        var next = ProbeOn(Hidden("Next"));
        baby.nextHelp = next.gameObject;
        baby.be2 = twin.gameObject;
        var animator = baby.gameObject.AddComponent<Animator>();
        Engine.Frame();

        // The tap also hides help and turns the collider off, so the second tap changes nothing
        // until IsHelp restores both.
        Tap(0, 0);
        Assert.Equal(2, animator.GetInteger("state"));
        Assert.False(baby.help.activeSelf || baby.collider2D.enabled);
        animator.SetInteger("state", 0);
        Tap(0, 0);
        Assert.Equal(0, animator.GetInteger("state"));
        baby.SendMessage("IsHelp");
        Assert.True(baby.help.activeSelf && baby.collider2D.enabled);

        // The bottle is moved, scaled and turned first so that NextHelp can be seen resetting it.
        bottle.transform.position = new Vector3(1, 1, 0);
        bottle.transform.localScale = new Vector3(0.75f, 0.75f, 1);
        bottle.transform.rotation = Quaternion.Euler(0, 0, 10);
        // NextHelp resets the bottle's scale and rotation at once and wakes the hidden Next probe
        // with one help. It also shows mom's first pair of hands and hides the second, deactivates
        // the baby and makes the twin cry.
        baby.SendMessage("NextHelp");
        Assert.Equal(Vector3.one, bottle.transform.localScale);
        Assert.Equal(Quaternion.identity, bottle.transform.rotation);
        Assert.True(next.gameObject.activeSelf && mom.taytrai1.activeSelf && mom.tayphai1.activeSelf);
        Assert.Equal(1, next.helps);
        Assert.False(mom.taytrai2.activeSelf || mom.tayphai2.activeSelf || baby.gameObject.activeSelf);
        Assert.True(twin.obMeu.activeSelf && twin.meu.isPlaying);
        // The bottle's position returns to (5, 5, 0) over time, within 1.6 s.
        Engine.Run(1.6f);
        Assert.Equal(new Vector3(5, 5, 0), bottle.transform.position);
    }
}
