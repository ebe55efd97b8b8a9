/*
 * Checks the scene components one at a time through the shared Play base. Each test builds a small
 * scene with Make, Hidden and ProbeOn, advances time with Engine.Frame or Engine.Run, and drives
 * input with Tap, Press and Release. It then checks active flags, colliders, scales, sprites,
 * animator integers and the nexts and helps counters of probed objects. Those counters show
 * whether a component handed control on, and how many times.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Flowers, the material dialog, the think bubble, images, characters, groups, bubbles,
/// lists and items.</summary>
public class SceneTests : Play
{
    [Fact]
    public void FlowerAndBalloonOpenOnTapAfterTheirHintAndHandOn()
    {
        // The collider starts off, so only the later IsHelp message makes the flower tappable.
        var flower = Make("Flower", 0, 0, box: true).AddComponent<HoaController>();
        flower.collider2D.enabled = false;
        flower.hoa1 = Hidden("Bud");
        flower.hoa2 = Hidden("Bloom");
        var closed = ProbeOn(Make("Closed"));
        flower.close = closed.gameObject;
        var next = ProbeOn(Make("Next"));
        flower.nextHelp = next.gameObject;
        flower.effect = Effect();
        Engine.Frame();
        flower.SendMessage("IsHelp");
        Engine.Run(0.3f);
        // After 0.3 s of hint, the flower's x scale has grown to about 1.1.
        Near(1.1f, flower.transform.localScale.x);
        // A single tap shows hoa1 at once, keeps hoa2 hidden, turns the collider off, and hands on
        // exactly once to both close and nextHelp.
        Tap(0, 0);
        Assert.True(flower.hoa1.activeSelf);
        Assert.False(flower.hoa2.activeSelf || flower.collider2D.enabled);
        Assert.True(closed.nexts == 1 && next.helps == 1);
        // hoa2 appears only about a second after the tap, together with a spawned Effect object.
        Engine.Run(1.05f);
        Assert.True(flower.hoa2.activeSelf);
        Assert.NotNull(GameObject.Find("Effect"));

        // The balloon reuses the closed probe, so its nexts count continues from the flower's 1.
        // Unlike the flower, its hoa2 starts visible.
        var balloon = Make("Balloon", 3, 0, box: true).AddComponent<VitBong>();
        balloon.collider2D.enabled = false;
        balloon.hoa1 = Hidden("Popped");
        balloon.hoa2 = Make("Whole");
        balloon.close = closed.gameObject;
        var after = ProbeOn(Make("After"));
        balloon.nextHelp = after.gameObject;
        Engine.Frame();
        // This tap lands before any IsHelp, so with the collider off nothing pops.
        Tap(3, 0);
        Assert.False(balloon.hoa1.activeSelf);
        balloon.SendMessage("IsHelp");
        Tap(3, 0);
        // Once hinted, a tap pops the balloon: hoa1 shows, hoa2 hides and closed reaches 2.
        Assert.True(balloon.hoa1.activeSelf && closed.nexts == 2);
        Assert.False(balloon.hoa2.activeSelf);
        Engine.Run(1);
        // A later tap and more than five seconds of waiting still leave exactly one help on after.
        // The final two seconds add none, so the hand-on fires only once.
        Tap(3, 0);
        Engine.Run(4.1f);
        Assert.Equal(1, after.helps);
        Assert.False(balloon.collider2D.enabled);
        Engine.Run(2);
        Assert.Equal(1, after.helps);
    }

    [Fact]
    public void MaterialDialogHandsOutACopyThatPaintsAfterTenRubs()
    {
        // Both boxes are children of the dialog, so the test can check that choosing the brush
        // disables its sibling as well.
        var dialog = Make("Dialog").AddComponent<UseSubGameobject>();
        var brush = Make("Brush box", 0, 0, dialog.gameObject, box: true).AddComponent<ShowMat>();
        var other = Make("Roller box", 2, 0, dialog.gameObject, box: true);
        // level 2 reaches the copy as its UseImageControl id, which is checked after the press.
        brush.level = 2;
        brush.obHelp = Hidden("Help");
        brush.preTT = Make("Paint", tag: "Wall", box: true);
        Images(brush.preTT, 1);
        // preTT is tagged Wall and holds one image. It becomes the template that the press clones.
        brush.preTT.AsTemplate();
        // The wall holds three images and a Dirt child, and Itemman13 rubs it with two audio
        // sources and an effect.
        var wall = Make("Wall", 5, 0, tag: "Wall", box: true);
        var painted = Images(wall, 3);
        var dirt = Make("Dirt", 5, 0, wall);
        var rub = wall.AddComponent<Itemman13>();
        rub.source = wall.AddComponent<AudioSource>();
        rub.sourceRd = wall.AddComponent<AudioSource>();
        rub.effect = Effect();
        Engine.Frame();

        // A press, one frame and a release on the brush leave the clone in brush.check, parented
        // to the brush.
        Engine.Press(0, 0);
        Engine.Frame();
        Release();
        GameObject copy = brush.check;
        Assert.False(brush.collider2D.enabled || other.collider2D.enabled);
        Assert.True(brush.obHelp.activeSelf);
        Assert.Same(brush.transform, copy.transform.parent);
        Assert.Equal(2, copy.GetComponent<UseImageControl>().id);

        // Each round moves the copy onto the wall for one frame, then away again. Every rub hides
        // the dirt and plays source. Only on the tenth rub is the copy destroyed, which is why
        // copy compares to null only when i is 10.
        for (int i = 1; i <= 10; i++)
        {
            copy.transform.position = new Vector3(5, 0, 0);
            Engine.Frame();
            Assert.False(dirt.activeSelf);
            Assert.True(rub.source.isPlaying);
            Assert.Equal(i == 10, copy == null);
            if (i < 10)
                copy.transform.position = new Vector3(9, 9, 0);
            Engine.Frame();
        }
        // The wall ends on sprite index 2, the same number as the level handed to the copy.
        Assert.Same(painted.sprite[2], wall.GetComponent<SpriteRenderer>().sprite);
        Assert.True(brush.collider2D.enabled && other.collider2D.enabled);
        Assert.NotNull(GameObject.Find("Effect"));
    }

    [Fact]
    public void ThinkBubbleShowsDistinctItemsInTurnThenHintsTheEnd()
    {
        var think = Make("Bubble").AddComponent<Thinkcontroller>();
        // Starting from zero scale lets the test see the bubble grow to 1 and shrink back.
        think.transform.localScale = Vector3.zero;
        UseImageControl picture = Images(Make("Picture"), 3);
        think.item = picture.gameObject;
        think.listItem = Enumerable.Range(0, 3).Select(i => Make("Toy " + i, 2 * i, 0, box: true)).ToArray();
        foreach (GameObject toy in think.listItem)
        {
            toy.AddComponent<ItemController>();
            toy.collider2D.enabled = false;
        }
        // With coutHelp 2, two Show calls present items and the third goes to endGame.
        think.coutHelp = 2;
        var end = ProbeOn(Make("End"));
        think.endGame = end.gameObject;
        Engine.Frame();

        // Each turn reads the shown item from the index of the picture's sprite. That toy stays
        // untappable while the bubble is up, about 1 s later the bubble has reached scale 1, and
        // 3.2 s after that it is back at 0 with the toy enabled. The enabled count equals the turn
        // number, so the turns picked different toys.
        for (int turn = 1; turn <= 2; turn++)
        {
            think.Show();
            Engine.Run(2.1f);
            int shown = Array.IndexOf(picture.sprite, picture.GetComponent<SpriteRenderer>().sprite);
            Assert.False(think.listItem[shown].collider2D.enabled);
            Engine.Run(1);
            Near(1, think.transform.localScale.x);
            Engine.Run(3.2f);
            Assert.Equal(0, think.transform.localScale.x);
            Assert.True(think.listItem[shown].collider2D.enabled);
            Assert.Equal(turn, think.listItem.Count(t => t.collider2D.enabled));
        }
        Assert.Equal(0, end.helps);
        // The third Show needs the same 2.1 s before endGame gets its single help.
        think.Show();
        Engine.Run(2.1f);
        Assert.Equal(1, end.helps);
    }

    [Fact]
    public void UseImageControlShowsSwapsFadesAndEndsAMove()
    {
        var picture = Images(Make("Picture", 10, 10), 5);
        // random picks a starting sprite, and checkZ makes Show write z. Here index 4 gives z -3,
        // and index -1 gives z -1 with no sprite and id -1.
        picture.random = picture.checkZ = true;
        Engine.Frame();
        Assert.Contains(picture.GetComponent<SpriteRenderer>().sprite, picture.sprite);
        picture.Show(4);
        Assert.Same(picture.sprite[4], picture.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(-3, picture.transform.localPosition.z);
        picture.Show(-1);
        Assert.Null(picture.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(-1, picture.transform.localPosition.z);
        Assert.Equal(-1, picture.id);
        // SetIndex does not change the sprite until the next frame runs.
        picture.SetIndex(2);
        Assert.Null(picture.GetComponent<SpriteRenderer>().sprite);
        Engine.Frame();
        Assert.Same(picture.sprite[2], picture.GetComponent<SpriteRenderer>().sprite);
        // Hidden starts a fade. After 0.1 s the alpha has dropped by about 0.025, to 0.975 ±
        // 0.006.
        picture.SendMessage("Hidden");
        Engine.Run(0.1f);
        Near(0.975f, picture.GetComponent<SpriteRenderer>().color.a, 0.006f);

        var sounds = Make("Sounds", tag: "RandomSound").AddComponent<SoundList>();
        sounds.list = new[] { sounds.gameObject.AddComponent<AudioSource>() };
        // Sock and Pair overlap, since Pair sits at x 0.5 and both are tagged Sock. EndMove
        // removes the pair and the sock's Label child, spawns Effect and plays the RandomSound
        // list.
        var sock = Images(Make("Sock", 0, 0, tag: "Sock", box: true), 1);
        sock.effect = Effect();
        var label = Make("Label", parent: sock.gameObject);
        var pair = Make("Pair", 0.5f, 0, tag: "Sock", box: true);
        Engine.Frame();
        sock.SendMessage("EndMove");
        Assert.True(pair == null && label == null);
        Assert.NotNull(GameObject.Find("Effect"));
        Assert.True(sounds.list[0].isPlaying);
    }

    [Fact]
    public void CharacterChoiceGlowsInTurnAndTheChosenOneStays()
    {
        var dialog = Make("Dialog", tag: "UiDialog");
        Make("Title", parent: dialog);
        Make("Text", parent: dialog);
        // The third child of the UiDialog is what ChoseChar is expected to show.
        var third = Hidden("Start", dialog);
        var boy = Make("Boy", 0, 0, box: true).AddComponent<UseObject>();
        var girl = Make("Girl", 3, 0, box: true).AddComponent<UseObject>();
        boy.isStart = true;
        boy.nextHelp = girl.gameObject;
        boy.chosePos = new Vector3(1, 1, 0);
        boy.obOpen = Hidden("Play");
        // The null first entry of obClose does not stop girl from being closed later.
        boy.obClose = new[] { null, girl.gameObject };
        girl.endPos = new Vector3(9, 9, 0);
        Engine.Frame();
        // The glow passes in turn. The boy peaks near 1.1 at 0.77 s and is back to 1 by 1.67 s,
        // while the girl is still above 1.02.
        Engine.Run(0.77f);
        Near(1.1f, boy.transform.localScale.x);
        Engine.Run(0.9f);
        Near(1, boy.transform.localScale.x);
        Assert.True(girl.transform.localScale.x > 1.02f);
        Engine.Run(1.5f);

        // ChoseChar disables both colliders at once. About 1 s later the boy stands at chosePos,
        // obOpen and Start are shown, and girl has been destroyed.
        boy.ChoseChar();
        Assert.False(boy.collider2D.enabled || girl.collider2D.enabled);
        Engine.Run(1.05f);
        Assert.Equal(boy.chosePos, boy.transform.position);
        Assert.True(boy.obOpen.activeSelf && third.activeSelf);
        Assert.True(girl == null);
        // After a level load the boy survives and the dialog does not.
        Application.LoadLevel("Level");
        Assert.True(boy != null && dialog == null);
    }

    [Fact]
    public void CharacterMovesHomeAndToItsLessonWhereTheTeacherLearns()
    {
        var teacher = Make("Teacher", tag: "TT").AddComponent<CharacterController>();
        // The teacher in state An, with a soundLearn source, is what MoveAction starts learning
        // once the pupil arrives.
        teacher.curentState = CharacterController.State.An;
        teacher.soundLearn = teacher.gameObject.AddComponent<AudioSource>();
        teacher.timeLearn = 9;
        var teacherAnimator = teacher.gameObject.AddComponent<Animator>();
        var pupil = Make("Pupil", 3, 2).AddComponent<UseObject>();
        var animator = pupil.gameObject.AddComponent<Animator>();
        pupil.chosePos = new Vector3(1, 1, 0);
        Engine.Frame();
        // MoveToDefault acts immediately, setting x to -5 and keeping the pupil's y of 2.
        pupil.MoveToDefault();
        Assert.Equal(new Vector3(-5, 2, 0), pupil.transform.position);

        // The move to chosePos takes about a second. Then both animators show state 1 and the
        // teacher's sound plays.
        pupil.MoveAction();
        Engine.Run(1.05f);
        Assert.Equal(pupil.chosePos, pupil.transform.position);
        Assert.True(animator.GetInteger("state") == 1 && teacherAnimator.GetInteger("state") == 1);
        Assert.True(teacher.soundLearn.isPlaying);

        // MoveDefault resets state to 0 at once, but the walk home takes about a second.
        pupil.MoveDefault();
        Assert.Equal(0, animator.GetInteger("state"));
        Engine.Run(1.05f);
        Assert.Equal(new Vector3(-5, 2, 0), pupil.transform.position);
    }

    [Fact]
    public void GroupShowsItsChildrenOnContactAndAnswersItsCalls()
    {
        var group = Make("Lamps", 0, 0, box: true).AddComponent<UseSubGameobject>();
        group.checktag = "Hand";
        // There are three lamps at y 4 and x 0, 2 and 4. They start inactive, and the third one is
        // probed.
        group.subs = Enumerable.Range(0, 3).Select(i => Make("Lamp " + i, 2 * i, 4, group.gameObject, box: true)).ToArray();
        foreach (GameObject lamp in group.subs)
            lamp.SetActive(false);
        var next = ProbeOn(group.subs[2]);
        Engine.Frame();
        // The Hand box overlaps the group at the origin, and one frame later every lamp is active.
        Make("Hand", 0, 0, tag: "Hand", box: true);
        Engine.Frame();
        Assert.True(group.subs.All(s => s.activeSelf));
        group.HiddenSub(1);
        Assert.False(group.subs[1].activeSelf);
        group.ActiveSub(1);
        Assert.True(group.subs[1].activeSelf);

        // Colliders stay off while MoveBegin slides the group from (3, 3) to the origin. The slide
        // ends between 1.4 s and 1.6 s, and the colliders come back only then.
        group.DisableBoxAll();
        Assert.DoesNotContain(group.subs, s => s.collider2D.enabled);
        group.transform.position = new Vector3(3, 3, 0);
        group.MoveBegin();
        Engine.Run(1.4f);
        Assert.False(group.subs[0].collider2D.enabled);
        Engine.Run(0.2f);
        Assert.Equal(Vector3.zero, group.transform.position);
        Assert.True(group.subs.All(s => s.collider2D.enabled));

        // Batden keeps lamp 0, hides lamp 1 and sends one help to lamp 2.
        group.SendMessage("Batden");
        Assert.True(group.subs[0].activeSelf);
        Assert.False(group.subs[1].activeSelf);
        Assert.Equal(1, next.helps);
    }

    [Fact]
    public void SoapBubblesPopOneAtATimeAndVanishAfterFiveSeconds()
    {
        var soap = Make("Soap").AddComponent<Xaphong>();
        soap.subsub = Enumerable.Range(0, 20).Select(i => Make("Bubble " + i, parent: soap.gameObject)).ToArray();
        Engine.Frame();
        // HetBot pops about one bubble every third of a second, giving one by 0.36 s and four by
        // 1.36 s. By about 5.06 s the soap is inactive, with 14 or 15 bubbles popped.
        soap.HetBot();
        Engine.Run(0.36f);
        Assert.False(soap.subsub[0].activeSelf);
        Assert.True(soap.subsub[1].activeSelf);
        Engine.Run(1);
        Assert.Equal(4, soap.subsub.Count(s => !s.activeSelf));
        Engine.Run(3.7f);
        Assert.False(soap.gameObject.activeSelf);
        Assert.InRange(soap.subsub.Count(s => !s.activeSelf), 14, 15);
    }

    [Fact]
    public void ListTermShowsTheListedPicture()
    {
        var term = Make("Term").AddComponent<ListTerm>();
        term.gameObject.AddComponent<SpriteRenderer>();
        term.list = Sprites(3);
        // The sprite at index 2 is applied on the first frame.
        term.index = 2;
        Engine.Frame();
        Assert.Same(term.list[2], term.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void ItemsShowOnContactOrOnceTheirObjectIsGoneAndFadeOut()
    {
        var toy = Make("Toy", 0, 0, box: true).AddComponent<ItemControl>();
        toy.checkTag = "Hand";
        var sprite = toy.gameObject.AddComponent<SpriteRenderer>();
        // Both renderers start off, so showing an item means turning its renderer back on.
        sprite.enabled = false;
        var animator = toy.gameObject.AddComponent<Animator>();
        var shine = Hidden("Shine", toy.gameObject);
        var shadow = Make("Shadow", 5, 5).AddComponent<ItemControl>();
        shadow.gameObject.AddComponent<SpriteRenderer>().enabled = false;
        // With enabledForOb set, the shadow shows only after obCheck has been deactivated.
        shadow.enabledForOb = true;
        shadow.obCheck = Make("Cover");
        Engine.Frame();
        // Touching the Hand shows the toy's sprite and sets animator state 1.
        Make("Hand", 0, 0, tag: "Hand", box: true);
        Engine.Frame();
        Assert.True(sprite.enabled);
        Assert.Equal(1, animator.GetInteger("state"));
        Assert.False(shadow.renderer.enabled);
        shadow.obCheck.SetActive(false);
        Engine.Frame();
        Assert.True(shadow.renderer.enabled);

        toy.SendMessage("AnimationPlay", 3);
        Assert.Equal(3, animator.GetInteger("state"));
        // FadeOut is called until the renderer turns itself off, leaving alpha between 0.1 and 0.2
        // and the Shine child active.
        while (sprite.enabled)
            toy.FadeOut();
        Assert.InRange(sprite.color.a, 0.1f, 0.2f);
        Assert.True(shine.activeSelf);
        // The first GetA returns the alpha read just before it, yet the next call returns 1, so
        // GetA itself changes what a later call sees.
        Assert.Equal(sprite.color.a, toy.GetA());
        Assert.Equal(1, toy.GetA());

        var next = ProbeOn(Make("Next"));
        shadow.obCheck = next.gameObject;
        // NextHelp sends its help to whatever obCheck holds at the time of the call.
        shadow.SendMessage("NextHelp");
        Assert.Equal(1, next.helps);
    }
}
