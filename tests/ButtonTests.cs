/*
 * Tests for the menu and step buttons, level select, the cake ending, the image cycle, photo
 * capture and saving, ads, dress-up and the camera script. Each test builds its scene with the
 * Play helpers, which place objects with optional 2D boxes. It then drives the pointer, keys and
 * console through Engine and advances time with Frame or Run. Results are read back from active
 * flags, scales, positions, sprites, PlayerPrefs, the loaded level name and Probe counters. Each
 * test starts from the engine reset in Play's constructor, so scene objects do not carry over.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Buttons, level select, the cake end, the image cycle, the photo, ads, dress-up and
/// the camera.</summary>
public class ButtonTests : Play
{
    /// <summary>
    /// Builds a button with a box centred at (x, 0), so a Tap at that x hits it. An AudioSource is
    /// attached because hint tests read source.isPlaying.
    /// </summary>
    static ButtonController Button(string name, float x, ButtonController.State state)
    {
        var button = Make(name, x, 0, box: true).AddComponent<ButtonController>();
        button.curentState = state;
        button.source = button.gameObject.AddComponent<AudioSource>();
        return button;
    }

    /// <summary>
    /// Next uses level + 1 as the new level: level 2 gives 3 for both Level and Scene. Back with
    /// level 1 sets Scene to 2 but leaves Level at 3, so Level is only ever raised.
    /// </summary>
    [Fact]
    public void MenuButtonsHoverAndLoadTheirLevelsAndNextRaisesLevelOnlyUpward()
    {
        var next = Button("Next", 0, ButtonController.State.Next);
        next.level = 2;
        // The pointer over the box scales the button to about 1.2, and moving it away to (5, 5)
        // brings the scale back to 1.
        Engine.Move(0, 0);
        Engine.Frame();
        Near(1.2f, next.transform.localScale.x);
        Engine.Move(5, 5);
        Engine.Frame();
        Near(1, next.transform.localScale.x);

        Tap(0, 0);
        Assert.Equal("Loading", Application.loadedLevelName);
        Assert.Equal(3, PlayerPrefs.GetInt("Level"));
        Assert.Equal(3, PlayerPrefs.GetInt("Scene"));
        // The test expects the button's object to be gone once the Loading level has been loaded.
        Assert.True(next == null);

        Button("Back", 0, ButtonController.State.Next).level = 1;
        Tap(0, 0);
        Assert.Equal(3, PlayerPrefs.GetInt("Level"));
        Assert.Equal(2, PlayerPrefs.GetInt("Scene"));

        Button("Home", 0, ButtonController.State.Home);
        Tap(0, 0);
        Assert.Equal("Home", Application.loadedLevelName);
        Button("Play", 0, ButtonController.State.StartGame);
        Tap(0, 0);
        Assert.Equal("ChoseLevel", Application.loadedLevelName);
    }

    [Fact]
    public void StepButtonsSwapShowAndClose()
    {
        var states = new[] { ButtonController.State.NextState, ButtonController.State.BackState, ButtonController.State.ShowOb, ButtonController.State.Close };
        // The buttons sit at x = 0, 2, 4 and 6, so Tap(2 * i) reaches button i only.
        var buttons = states.Select((s, i) => Button(s.ToString(), 2 * i, s)).ToArray();
        var next = ProbeOn(Make("Next"));
        foreach (ButtonController b in buttons)
        {
            b.obClose = Make(b.name + " closed");
            b.obOpen = Hidden(b.name + " open");
            b.nextButton = Hidden(b.name + " next");
            b.nextHelp = next.gameObject;
        }
        // NextState and BackState hide their closed object and themselves and show the open object
        // and the next button. ShowOb shows the open object and keeps the closed one. Close swaps
        // closed for open.
        for (int i = 0; i < 4; i++)
            Tap(2 * i, 0);

        for (int i = 0; i < 2; i++)
        {
            Assert.False(buttons[i].obClose.activeSelf || buttons[i].gameObject.activeSelf);
            Assert.True(buttons[i].obOpen.activeSelf && buttons[i].nextButton.activeSelf);
        }
        Assert.True(buttons[2].obOpen.activeSelf && buttons[2].obClose.activeSelf);
        Assert.False(buttons[3].obClose.activeSelf);
        Assert.True(buttons[3].obOpen.activeSelf);
        // All four buttons share one nextHelp Probe, and it counts a single hint, so only one of
        // these states passes a hint on.
        Assert.Equal(1, next.helps);
    }

    /// <summary>
    /// The two buttons stand apart at x = 10 and 12 so their boxes cannot overlap.
    /// </summary>
    [Fact]
    public void HintedButtonsPulseAndCaptureStaysSilent()
    {
        var pulse = Button("Pulse", 10, ButtonController.State.Next);
        var capture = Button("Capture", 12, ButtonController.State.Capture);
        Engine.Frame();
        pulse.SendMessage("IsHelp");
        capture.SendMessage("IsHelp");
        Assert.True(pulse.source.isPlaying && capture.help);
        Assert.False(capture.source.isPlaying);
        // A hinted Next button plays its sound and pulses in scale: about 1.1 after 0.3 s and
        // still within 1.05 to 1.15 at 0.6 s. A hinted Capture button only sets help and stays
        // silent.
        Engine.Run(0.3f);
        Near(1.1f, pulse.transform.localScale.y);
        Engine.Run(0.3f);
        Assert.InRange(pulse.transform.localScale.y, 1.05f, 1.15f);
    }

    [Fact]
    public void StopLearnSendsTheCharacterHome()
    {
        var teacher = Make("Teacher").AddComponent<CharacterController>();
        teacher.curentState = CharacterController.State.An;
        var stop = Button("Stop", 3, ButtonController.State.StopLearn);
        stop.obClose = teacher.gameObject;
        // The frame runs while the teacher is still at the origin, the spot it is expected back at
        // 1.6 s after the tap moves it out from (2, 2). By then it is also inactive.
        Engine.Frame();
        teacher.transform.position = new Vector3(2, 2, 0);
        Tap(3, 0);
        Engine.Run(1.6f);
        Assert.Equal(Vector3.zero, teacher.transform.position);
        Assert.False(teacher.gameObject.activeSelf);
    }

    /// <summary>
    /// Level 3 loads through Scene 3 directly, whereas the Next button stored level + 1.
    /// </summary>
    [Fact]
    public void LevelSelectHoversDimsAnimatesAndLoads()
    {
        var level = Make("Level 3", 0, 0, box: true).AddComponent<LevelController>();
        level.level = 3;
        level.effect = Effect();
        var animator = level.gameObject.AddComponent<Animator>();
        var locked = Make("Level 4", 2, 0, box: true).AddComponent<LevelController>();
        var sprite = locked.gameObject.AddComponent<SpriteRenderer>();
        // A hover spawns a copy of the Effect template; with the pointer off the box, none exists.
        Engine.Move(5, 5);
        Engine.Frame();
        Assert.Null(GameObject.Find("Effect"));
        Engine.Move(0, 0);
        Engine.Frame();
        Assert.NotNull(GameObject.Find("Effect"));
        level.SendMessage("Jump");
        Assert.Equal(1, animator.GetInteger("state"));
        level.SendMessage("SetDefaultState");
        Assert.Equal(0, animator.GetInteger("state"));

        // Off disables the box and dims the sprite to alpha 0.7. A tap on the locked level then
        // loads nothing, and loadedLevelName stays null.
        locked.SendMessage("Off");
        Assert.False(locked.collider2D.enabled);
        Near(0.7f, sprite.color.a, 0.001f);
        Tap(2, 0);
        Assert.Null(Application.loadedLevelName);
        Tap(0, 0);
        Assert.Equal(3, PlayerPrefs.GetInt("Scene"));
        Assert.Equal("Loading", Application.loadedLevelName);
    }

    /// <summary>
    /// The hidden camera is found by its Cam tag and the cake by its Banh tag.
    /// </summary>
    [Fact]
    public void EndGameMovesTheCakeThenShowsNextButton()
    {
        // The camera starts hidden; the test expects it active once the next button appears.
        var cam = Hidden("Cam");
        cam.tag = "Cam";
        var cake = Make("Cake", 3, 3, tag: "Banh");
        cake.transform.position = new Vector3(3, 3, -1);
        var end = Button("End", 0, ButtonController.State.EndGame);
        end.gameObject.AddComponent<SpriteRenderer>();
        end.obClose = Make("Bowl");
        end.obOpen = Hidden("Plate");
        end.nextButton = Hidden("Next");
        Tap(0, 0);
        Assert.False(end.obClose.activeSelf || end.renderer.enabled || end.collider2D.enabled);
        Assert.True(end.obOpen.activeSelf);
        // The next button appears between 1.9 and 2.1 s after the tap.
        Engine.Run(1.9f);
        Assert.False(end.nextButton.activeSelf);
        Engine.Run(0.2f);
        Assert.True(end.nextButton.activeSelf && cam.activeSelf);
        // The cake ends near (-0.11, -0.94) and keeps its z of -1.
        Near(-0.11f, cake.transform.position.x, 0.001f);
        Near(-0.94f, cake.transform.position.y, 0.001f);
        Assert.Equal(-1, cake.transform.position.z);
    }

    /// <summary>
    /// Three sprites are tapped through as 0, 1, 2 and then 0 again. The first tap shows sprite 0,
    /// and the cycle wraps after the last one.
    /// </summary>
    [Fact]
    public void UseNextImageCyclesTheImagesAndHintsNextButtonOnceLater()
    {
        var photo = Make("Photo", 4, 4);
        var images = Images(photo, 3);
        var cycle = Button("Cycle", 0, ButtonController.State.UseNextImage);
        cycle.level = 3;
        cycle.obOpen = photo;
        cycle.effect = Effect();
        cycle.help = true;
        var next = ProbeOn(Make("Next"));
        cycle.nextButton = next.gameObject;
        foreach (int shown in new[] { 0, 1, 2, 0 })
        {
            Tap(0, 0);
            Assert.Same(images.sprite[shown], photo.GetComponent<SpriteRenderer>().sprite);
        }
        // Tapping clears help and places the effect at the photo's position (4, 4, 0).
        Assert.False(cycle.help);
        Assert.Equal(new Vector3(4, 4, 0), GameObject.Find("Effect").transform.position);
        // One hint reaches the next button between 6.8 and 7.1 s after the taps, and none in the 7
        // s after that.
        Engine.Run(6.8f);
        Assert.Equal(0, next.helps);
        Engine.Run(0.3f);
        Assert.Equal(1, next.helps);
        Engine.Run(7);
        Assert.Equal(1, next.helps);
    }

    [Fact]
    public void CaptureShowsThePhotoAndSaveWritesItToTheDevice()
    {
        // Save writes into this folder, so it has to exist before the tap.
        Directory.CreateDirectory("/mnt/sdcard");
        var camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        var capture = Button("Capture", 0, ButtonController.State.Capture);
        capture.rt = new RenderTexture(4, 3, 24);
        capture.obOpen = Hidden("Photo");
        capture.obOpen.AddComponent<SpriteRenderer>();
        capture.obOpen.AddComponent<ImageControl>();
        var save = Button("Save", 2, ButtonController.State.Save);
        save.obClose = Make("Camera frame");
        save.obOpen = Hidden("Album");
        var next = ProbeOn(Make("Next"));
        save.nextHelp = next.gameObject;

        Tap(0, 0);
        Assert.True(capture.obOpen.activeSelf);
        Sprite photo = capture.obOpen.GetComponent<SpriteRenderer>().sprite;
        Assert.Equal(4, photo.texture.width);
        Assert.Equal(3, photo.texture.height);
        // After capture, the camera's target texture and the active render texture are both back
        // to null. The sprite's texture has the render texture's 4 by 3 size.
        Assert.Null(camera.targetTexture);
        Assert.Null(RenderTexture.active);

        // One second of slack allows for coarse file timestamps. Single then picks only the file
        // written by this tap.
        DateTime before = DateTime.Now.AddSeconds(-1);
        Tap(2, 0);
        string file = Directory.GetFiles("/mnt/sdcard", "Twins Baby Care and Feeding_*.png")
            .Single(f => File.GetLastWriteTime(f) >= before);
        // The first four bytes must be the PNG signature.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(file).Take(4));
        // The file is deleted so the device folder does not collect pictures from repeated runs.
        File.Delete(file);
        Assert.False(save.obClose.activeSelf);
        Assert.True(save.obOpen.activeSelf);
        Assert.Equal(1, next.helps);
    }

    /// <summary>
    /// Every dress-up button here uses level 2 and spawns copies of preItem, which goes to obEnd.
    /// </summary>
    static ButtonDressup Dressup(string name, float x, float y, GameObject item, GameObject end)
    {
        var button = Make(name, x, y, box: true).AddComponent<ButtonDressup>();
        button.preItem = item;
        button.obEnd = end;
        button.level = 2;
        return button;
    }

    /// <summary>
    /// The item is tagged Shirt, carries two sprites and an effect, and is turned into a template,
    /// as Effect is.
    /// </summary>
    static GameObject Item(bool box)
    {
        var item = Make("Item", tag: "Shirt", box: box);
        Images(item, 2);
        item.AddComponent<ItemMan1>().effect = Effect();
        return item.AsTemplate();
    }

    /// <summary>
    /// Unlike Tap, which presses and releases within a single frame, this keeps the pointer down
    /// for one frame before releasing.
    /// </summary>
    static void Press(float x, float y)
    {
        Engine.Press(x, y);
        Engine.Frame();
        Release();
    }

    [Fact]
    public void MoreGamesShowsAdsAndTheEndButtonShowsMenusOnlyWhenConnected()
    {
        var more = Button("More", 0, ButtonController.State.MoreGame);
        Assert.Contains("more games", Console(() => Tap(0, 0)));

        // The first end button is pressed while the connection is down, then again 1 s after
        // Connected is set. Its menus stay hidden, and the banner stays enabled.
        var connect = Make("LoadAdsApp").AddComponent<TestConnect>();
        var banner = GameObject.Find("Main Camera").AddComponent<FullScreen>();
        GameObject item = Item(false);
        var offline = Dressup("End offline", 3, 0, item, Make("Top", 0, 5));
        offline.isEnd = true;
        offline.menu1 = Hidden("Menu 1");
        offline.menu2 = Hidden("Menu 2");
        Press(3, 0);
        connect.Connected = true;
        Engine.Run(1);
        Press(3, 0);
        Assert.False(offline.menu1.activeSelf || offline.menu2.activeSelf);
        Assert.True(banner.EnableBanner);

        // An end button created after the connection is up prints "banner hidden", shows both
        // menus and turns EnableBanner off.
        var online = Dressup("End online", 6, 0, item, Make("Top", 0, 5));
        online.isEnd = true;
        online.menu1 = Hidden("Menu 1");
        online.menu2 = Hidden("Menu 2");
        Assert.Contains("banner hidden", Console(() => Press(6, 0)));
        Assert.True(online.menu1.activeSelf && online.menu2.activeSelf);
        Assert.False(banner.EnableBanner);
    }

    /// <summary>
    /// Dress-up spawns an item copy that slides from the button to its target and then replaces it.
    /// </summary>
    [Fact]
    public void DressupSpawnsCyclingItemsThatSlideIntoPlace()
    {
        var sounds = Make("Sounds", tag: "SoundList").AddComponent<SoundList>();
        sounds.list = new[] { sounds.gameObject.AddComponent<AudioSource>() };
        var hanger = Make("Hanger", 5, 2, tag: "Shirt", box: true);
        var button = Dressup("Shirts", 0, -3, Item(true), hanger);
        button.type = 1;
        Engine.Frame();

        // The first press replaces obEnd with a fresh copy. The copy has index 1, shows sprite 0
        // and is at the target height y = 2, with x still within 0.2 of the button.
        Press(0, -3);
        GameObject first = button.obEnd;
        Assert.NotSame(hanger, first);
        Assert.Equal(1, first.GetComponent<ItemMan1>().index);
        Assert.Same(first.GetComponent<UseImageControl>().sprite[0], first.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(2, first.transform.position.y);
        Assert.InRange(first.transform.position.x, 0, 0.2f);
        // A press during the slide spawns nothing, so obEnd stays the same copy.
        Press(0, -3);
        Assert.Same(first, button.obEnd);

        // After 1.3 s the copy rests at (5, 2, 0). By then the old hanger has been destroyed, an
        // effect has been spawned and the tagged SoundList's first sound plays. The copy is still
        // there 0.5 s later.
        Engine.Run(1.3f);
        Assert.True(hanger == null);
        Assert.Equal(new Vector3(5, 2, 0), first.transform.position);
        Assert.NotNull(GameObject.Find("Effect"));
        Assert.True(sounds.list[0].isPlaying);
        Engine.Run(0.5f);
        Assert.Equal(new Vector3(5, 2, 0), first.transform.position);

        // Each new copy moves on one sprite: the second press shows sprite 1, and the third wraps
        // to sprite 0.
        Press(0, -3);
        GameObject second = button.obEnd;
        Assert.Same(second.GetComponent<UseImageControl>().sprite[1], second.GetComponent<SpriteRenderer>().sprite);
        Engine.Run(0.8f);
        Press(0, -3);
        Assert.Same(button.obEnd.GetComponent<UseImageControl>().sprite[0], button.obEnd.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void CameraFollowSetsTheAspectTogglesOnEscapeAndQuitsOnYesOnly()
    {
        var follow = Make("Follow").AddComponent<CameraFollow>();
        follow.action = Make("Pause menu");
        Engine.Frame();
        // After one frame the main camera's aspect is 5/3, about 1.6667.
        Near(1.6666666f, Camera.main.aspect, 0.0001f);
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.False(follow.action.activeSelf);
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.True(follow.action.activeSelf);

        // Each Escape toggles the pause object: it starts active, the first press hides it and the
        // second shows it again.
        Assert.Contains("[YES/NO]", Console(follow.showQuitDialog, "NO\n"));
        Assert.False(Application.quitAsked);
        Console(follow.showQuitDialog, "YES\n");
        // The dialog prints [YES/NO] and reads a line from the console. "NO" leaves quitAsked
        // false, and only "YES" sets it.
        Assert.True(Application.quitAsked);
    }
}
