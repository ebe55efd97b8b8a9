/*
 * Tests for the baby, the mother's tools, the cleaning tools and the trash, built from the Play
 * helpers. Each DrapController comes from Tool. Its mess string picks the behaviour, and its tag
 * names the objects it acts on. checkIndex is the number of actions it needs before it sends one
 * hint to obNext's Probe. Tests drag tools with the pointer held, rub them against targets for
 * repeated contacts, advance time, and check active flags, sounds, alpha, positions and hint
 * counts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The baby, the mother's tools, the cleaning tools and the trash.</summary>
public class CareTests : Play
{
    /// <summary>
    /// The crying marker is a hidden child and the calm marker a shown child. All four voices are
    /// separate AudioSources on the baby's own object.
    /// </summary>
    static CharacterController Baby(float x, CharacterController.State state)
    {
        var baby = Make("Baby", x, 0, tag: "Baby", box: true).AddComponent<CharacterController>();
        baby.curentState = state;
        baby.obMeu = Hidden("Crying", baby.gameObject);
        baby.obBT = Make("Calm", parent: baby.gameObject);
        baby.meu = baby.gameObject.AddComponent<AudioSource>();
        baby.hutsua = baby.gameObject.AddComponent<AudioSource>();
        baby.cuoi = baby.gameObject.AddComponent<AudioSource>();
        baby.soundLearn = baby.gameObject.AddComponent<AudioSource>();
        return baby;
    }

    /// <summary>
    /// Each tool has a box at (0, y), listed as its only listBox entry, plus a hint object and a
    /// Probe on obNext. startHelp is set, and checkIndex defaults to 1.
    /// </summary>
    static DrapController Tool(float y, string mess, string tag, int checkIndex = 1)
    {
        var tool = Make(mess, 0, y, box: true).AddComponent<DrapController>();
        tool.mess = mess;
        tool.tag = tag;
        tool.checkIndex = checkIndex;
        tool.listBox = new[] { tool.collider2D };
        tool.obHelp = Make(mess + " hint");
        tool.obNext = ProbeOn(Make(mess + " next")).gameObject;
        tool.effect = Effect();
        tool.startHelp = true;
        return tool;
    }

    /// <summary>
    /// Reads how many hints a tool has passed to its next object.
    /// </summary>
    static int Helps(DrapController tool) => tool.obNext.GetComponent<Probe>().helps;

    /// <summary>
    /// Each item gets a sprite renderer, a hidden "clean" child at child index 0 and an effect
    /// template.
    /// </summary>
    static ItemControl Item(string name, float x, float y, string tag)
    {
        var item = Make(name, x, y, tag: tag, box: true).AddComponent<ItemControl>();
        item.gameObject.AddComponent<SpriteRenderer>();
        Hidden(name + " clean", item.gameObject);
        item.effect = Effect();
        return item;
    }

    /// <summary>Moves the held tool off the spot and back, one contact each time.</summary>
    static void Rub(float x, float y, int times)
    {
        // Each round takes 0.08 s: the tool moves 2 units left, off the spot, and then back. Seven
        // rounds take 0.56 s.
        for (int i = 0; i < times; i++)
        {
            Engine.Move(x - 2, y);
            Engine.Run(0.04f);
            Engine.Move(x, y);
            Engine.Run(0.04f);
        }
    }

    /// <summary>
    /// Dropping the bottle on the crying baby starts the feeding.
    /// </summary>
    [Fact]
    public void FeedingBottleOnTheCryingBabyPlaysHutsuaThenYeah()
    {
        var baby = Baby(3, CharacterController.State.Meu);
        var bottle = Tool(0, "Hutsua", "Baby");
        bottle.actionPos = new Vector3(2.6f, 0.3f, 0);
        var animator = bottle.gameObject.AddComponent<Animator>();
        Engine.Frame();
        Assert.True(baby.obMeu.activeSelf && baby.meu.isPlaying);

        // The bottle snaps to actionPos, its animator state becomes 1 and its box is disabled. The
        // crying sound stops and the feeding sound plays.
        Drag(0, 0, 3, 0);
        Assert.Equal(1, animator.GetInteger("state"));
        Assert.Equal(bottle.actionPos, bottle.transform.position);
        Assert.False(bottle.collider2D.enabled || baby.meu.isPlaying);
        Assert.True(baby.hutsua.isPlaying);
        // About 2 s later the baby laughs and shows its calm marker, with the feeding sound and
        // crying marker off.
        Engine.Run(2.1f);
        Assert.True(baby.cuoi.isPlaying && baby.obBT.activeSelf);
        Assert.False(baby.hutsua.isPlaying || baby.obMeu.activeSelf);
    }

    [Fact]
    public void BabyLaughsEverySevenSecondsCalmsDownAndLearnsThenGoesHome()
    {
        var baby = Baby(0, CharacterController.State.Cuoi);
        var pupil = Baby(5, CharacterController.State.An);
        pupil.timeLearn = 1;
        var animator = pupil.gameObject.AddComponent<Animator>();
        Engine.Frame();
        Assert.False(baby.cuoi.isPlaying);
        // A laughing baby is silent at first and has laughed by 7.1 s.
        Engine.Run(7.1f);
        Assert.True(baby.cuoi.isPlaying);
        baby.Meu();
        baby.Binhthuong();
        Assert.False(baby.obMeu.activeSelf || baby.meu.isPlaying);
        Assert.True(baby.obBT.activeSelf);

        // A pupil learning for one second plays its learn sound and sets animator state 1. It
        // stays at (2, 2) through 0.9 s and is back at its start (5, 0, 0) and inactive by 2.6 s.
        pupil.transform.position = new Vector3(2, 2, 0);
        pupil.Learn();
        Assert.Equal(1, animator.GetInteger("state"));
        Assert.True(pupil.soundLearn.isPlaying);
        Engine.Run(0.9f);
        Assert.Equal(new Vector3(2, 2, 0), pupil.transform.position);
        Engine.Run(1.7f);
        Assert.Equal(new Vector3(5, 0, 0), pupil.transform.position);
        Assert.False(pupil.gameObject.activeSelf);
        // With Sound set to 1, neither the 7 s laugh nor Hutsua plays any sound.
        PlayerPrefs.SetInt("Sound", 1);
        baby.cuoi.Stop();
        Engine.Run(7);
        baby.Hutsua();
        Assert.False(baby.cuoi.isPlaying || baby.hutsua.isPlaying);
    }

    /// <summary>
    /// Mother tools act on the object tagged Mom.
    /// </summary>
    [Fact]
    public void MotherToolsBebeBethuAndDeoyemDoTheirStepAndHandOn()
    {
        var mom = Make("Mom", 5, 0, tag: "Mom", box: true).AddComponent<MomyControll>();
        mom.taytrai1 = Make("Left 1");
        mom.tayphai1 = Make("Right 1");
        mom.taytrai2 = Hidden("Left 2");
        mom.tayphai2 = Hidden("Right 2");
        var bebe = Tool(-3, "Bebe", "Mom");
        bebe.actionPos = new Vector3(-5, 5, 0);
        var bethu = Tool(-6, "Bethu", "Mom");
        bethu.checkIndex = 0;
        var deoyem = Tool(-9, "Deoyem", "Mom");
        deoyem.obAction = new[] { Hidden("Bib") };
        Engine.Frame();

        // A drop that falls short of the mother sends the tool back to its start and leaves the
        // hint where it was made, at the origin.
        Drag(0, -9, 0, -7);
        Release();
        Assert.Equal(new Vector3(0, -9, 0), deoyem.transform.position);
        Assert.Equal(Vector3.zero, deoyem.obHelp.transform.position);

        // The bottle tool snaps to actionPos at scale 0.75, swaps hand set 1 for set 2 and sends
        // one hint. Dropped away from the mother later, it returns to (0, -3).
        Drag(0, -3, 5, 0);
        Assert.Equal(bebe.actionPos, bebe.transform.position);
        Near(0.75f, bebe.transform.localScale.x);
        Assert.True(mom.taytrai2.activeSelf && mom.tayphai2.activeSelf);
        Assert.False(mom.taytrai1.activeSelf || mom.tayphai1.activeSelf);
        Assert.Equal(1, Helps(bebe));
        Release();
        Drag(0, -3, 2, 2);
        Assert.Equal(new Vector3(0, -3, 0), bebe.transform.position);
        Release();

        // With checkIndex 0, Bethu shows only the right hand 1, hides itself and sends one hint on
        // its first drop.
        Drag(0, -6, 5, 0);
        Assert.True(mom.tayphai1.activeSelf);
        Assert.False(mom.taytrai1.activeSelf || mom.tayphai2.activeSelf || bethu.gameObject.activeSelf);
        Assert.Equal(1, Helps(bethu));
        Release();

        // Deoyem shows its bib, hides itself and sends one hint.
        Drag(0, -9, 5, 0);
        Assert.True(deoyem.obAction[0].activeSelf);
        Assert.False(deoyem.gameObject.activeSelf);
        Assert.Equal(1, Helps(deoyem));
    }

    /// <summary>
    /// The resting bug touches the swatter's start but keeps its box, because nothing is held yet.
    /// Only the bugs passed while dragging are knocked down.
    /// </summary>
    [Fact]
    public void KillKnocksItemsDownOnlyWhileHeldAndHandsOnAtCheckIndex()
    {
        var swatter = Tool(0, "Kill", "Bug", 2);
        var resting = Item("Resting bug", 0, -0.5f, "Bug");
        var bugs = new[] { Item("Bug 1", 3, 0, "Bug"), Item("Bug 2", 6, 0, "Bug") };
        Engine.Run(0.1f);
        Assert.True(resting.collider2D.enabled);

        // Twenty frames carry the swatter over both bugs. Both lose their boxes, and the second
        // contact reaches checkIndex 2, so the swatter hides and hints once.
        Drag(0, 0, 6, 0, 20);
        Assert.False(bugs[0].collider2D.enabled || bugs[1].collider2D.enabled || swatter.gameObject.activeSelf);
        Assert.Equal(1, Helps(swatter));
        // Knocked bugs fall below y = -1 by 0.5 s and are destroyed by 1.6 s, leaving an effect.
        Engine.Run(0.5f);
        Assert.True(bugs[0].transform.position.y < -1);
        Engine.Run(1.1f);
        Assert.True(bugs[0] == null && bugs[1] == null);
        Assert.NotNull(GameObject.Find("Effect"));
        Assert.True(resting.collider2D.enabled);
    }

    [Theory]
    [InlineData("Banchai")]
    [InlineData("Cobon")]
    public void FadeOut3ToolsCountEachItemOnceAndHandOnAtCheckIndex(string mess)
    {
        var brush = Tool(0, mess, "Stain", 2);
        var stains = new[] { Item("Stain 1", 3, 0, "Stain"), Item("Stain 2", 3, 4, "Stain") };
        Engine.Frame();
        Drag(0, 0, 3, 0);
        // Seven rubs leave the first stain visible at alpha about 0.2. Four more hide its renderer
        // and show its clean child. The brush stays active, because one item does not reach
        // checkIndex 2.
        Rub(3, 0, 7);
        Assert.True(stains[0].renderer.enabled);
        Near(0.2f, stains[0].GetComponent<SpriteRenderer>().color.a);
        Rub(3, 0, 4);
        Assert.False(stains[0].renderer.enabled);
        Assert.True(stains[0].transform.GetChild(0).gameObject.activeSelf && brush.gameObject.activeSelf);

        // Nine rubs clean the second stain, which completes the two items, so the brush hides and
        // hints once.
        Rub(3, 4, 9);
        Assert.False(stains[1].renderer.enabled || brush.gameObject.activeSelf);
        Assert.Equal(1, Helps(brush));
    }

    [Fact]
    public void FadeOut2ToolsHideTheirItemsAndFinishTheirOwnWay()
    {
        var dryer = Tool(0, "Maysay", "Wet");
        dryer.obAction = new[] { Make("Drops") };
        var broom = Tool(4, "QuetMacNhen", "Web");
        broom.obAction = new[] { Make("Spider"), Make("Thread") };
        var mop = Tool(8, "Launha", "Floor", 3);
        mop.obAction = new[] { Make("Puddle") };
        var items = new[] { Item("Wet", 3, 0, "Wet"), Item("Web", 3, 4, "Web"), Item("Floor", 3, 8, "Floor") };
        Engine.Frame();
        // Each tool is dragged onto its item, rubbed nine times and released.
        foreach (DrapController tool in new[] { dryer, broom, mop })
        {
            float y = tool.transform.position.y;
            Drag(0, y, 3, y);
            Rub(3, y, 9);
            Release();
        }

        foreach (ItemControl item in items)
            Assert.False(item.gameObject.activeSelf);
        Assert.False(dryer.gameObject.activeSelf || dryer.obAction[0].activeSelf);
        Assert.False(broom.gameObject.activeSelf || broom.obAction.Any(o => o.activeSelf));
        // All three items end inactive. The dryer and broom hide themselves and their action
        // objects, while the mop stays active with only its puddle hidden. Each sends one hint,
        // and 1.6 s later the mop is back at (0, 8, 0).
        Assert.True(mop.gameObject.activeSelf);
        Assert.False(mop.obAction[0].activeSelf);
        Assert.Equal(new[] { 1, 1, 1 }, new[] { Helps(dryer), Helps(broom), Helps(mop) });
        Engine.Run(1.6f);
        Assert.Equal(new Vector3(0, 8, 0), mop.transform.position);
    }

    [Fact]
    public void PhunNuocHidesItsObjectsInOrderAndPhunNuoc2FadesTheTouchedObject()
    {
        var can = Tool(0, "PhunNuoc", "Plant", 2);
        can.obAction = new[] { Make("Dry leaf 1"), Make("Dry leaf 2") };
        var plant = Make("Plant", 3, 0, tag: "Plant", box: true);
        var spray = Tool(4, "PhunNuoc2", "Flower");
        var flower = Make("Flower", 3, 4, tag: "Flower", box: true).AddComponent<SpriteRenderer>();
        Engine.Frame();

        // Arriving on the plant hides the first dry leaf and keeps the second. One rub hides the
        // second leaf, the plant and the can, and sends one hint.
        Drag(0, 0, 3, 0);
        Assert.False(can.obAction[0].activeSelf);
        Assert.True(can.obAction[1].activeSelf);
        Rub(3, 0, 1);
        Assert.False(can.obAction[1].activeSelf || plant.activeSelf || can.gameObject.activeSelf);
        Assert.Equal(1, Helps(can));
        Release();

        // Holding the spray on the flower fades it to between 0.3 and 0.8 alpha after 1 s. By 2.6
        // s the flower and the spray are inactive, with one hint.
        Drag(0, 4, 3, 4);
        Engine.Run(1);
        Assert.InRange(flower.color.a, 0.3f, 0.8f);
        Engine.Run(1.6f);
        Assert.False(flower.gameObject.activeSelf || spray.gameObject.activeSelf);
        Assert.Equal(1, Helps(spray));
    }

    /// <summary>
    /// The second box starts disabled; dragging swaps it in for the first.
    /// </summary>
    [Fact]
    public void DraggingSwapsToTheSecondBoxAndMultiMovesTheHintToTheFirstVisibleObject()
    {
        var tool = Tool(0, "Lau", "None");
        tool.currenHelp = DrapController.TypeHelp.Multi;
        var wide = tool.gameObject.AddComponent<Collider2D>();
        wide.enabled = false;
        tool.listBox = new[] { tool.collider2D, wide };
        tool.obAction = new[] { Hidden("Gone"), Make("Window", 5, 5) };
        tool.obAction[1].AddComponent<SpriteRenderer>();
        Engine.Frame();

        // A one-unit drag is enough to swap to the wide box. With Multi help, the hint skips the
        // hidden "Gone" and moves to the Window at (5, 5, 0). Release swaps the boxes back.
        Drag(0, 0, 1, 0);
        Assert.True(wide.enabled);
        Assert.False(tool.listBox[0].enabled);
        Assert.Equal(new Vector3(5, 5, 0), tool.obHelp.transform.position);
        Release();
        Assert.False(wide.enabled);
        Assert.True(tool.listBox[0].enabled);
    }

    /// <summary>
    /// The two trash pieces are children of the group and have no hints of their own. The peel's
    /// box starts disabled.
    /// </summary>
    [Fact]
    public void TrashMovesTheGroupHintCountsEachContactAndHandsOn()
    {
        var group = Make("Trash").AddComponent<SubGameObjectController>();
        group.obHelp = Make("Trash hint");
        group.checkOb = Make("Bin", 5, 0, tag: "Bin", box: true);
        var peel = Tool(0, "Rac", "Bin", 2);
        var can = Tool(3, "Rac", "Bin", 2);
        peel.currenHelp = can.currenHelp = DrapController.TypeHelp.Rac;
        peel.obHelp = can.obHelp = null;
        peel.startHelp = can.startHelp = false;
        peel.transform.parent = can.transform.parent = group.transform;
        group.subs = new[] { peel.gameObject, can.gameObject };
        peel.collider2D.enabled = false;
        Engine.Frame();

        // Pressing the can moves the group hint onto the Bin at (5, 0, 0).
        Engine.Press(0, 3);
        Engine.Frame();
        Assert.Equal(new Vector3(5, 0, 0), group.obHelp.transform.position);
        // After being dropped on the bin, the can is back at its start. The peel's box and the
        // group hint are enabled, and the can has sent no hint.
        Engine.Move(5, 0);
        Engine.Run(0.1f);
        Release();
        Assert.Equal(new Vector3(0, 3, 0), can.transform.position);
        Assert.True(peel.collider2D.enabled && group.obHelp.activeSelf);
        Assert.Equal(0, Helps(can));

        // The peel's drop on the bin hides the group hint and gives the peel's next object one
        // hint.
        Drag(0, 0, 5, 0);
        Assert.False(group.obHelp.activeSelf);
        Assert.Equal(1, Helps(peel));
    }
}
