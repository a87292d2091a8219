/*
 * Plays the game end to end. Each test starts a session with Play.Start and acts through items, UI
 * clicks, or mouse, touch and tilt input set on Host. It moves time forward with Host.Frame,
 * Host.Run or Play.RunUntil, then checks scene objects, currencies and the text Play.Screen gives
 * for what is shown. Every Play.RunUntil result is asserted true, so a test fails when its
 * condition is not met within the given limit. The helpers find scene objects by name, and every
 * test ends by requiring Play.Errors to be empty.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using WelteDor;
using Xunit;

public class FieldTests
{
    static T Named<T>(string name) where T : Component
    {
        // Returns the first component of type T with that name. LINQ's First throws when none
        // matches, so a missing object fails the test at once.
        return Host.FindAll<T>().First(c => c.name == name);
    }

    static UIButton Button(Component c)
    {
        // Gives the UIButton on the same GameObject as the given component.
        return c.GetComponent<UIButton>();
    }

    /// <summary>A button of the inventory panel.</summary>
    static UIButton Inven(string name)
    {
        // Inactive children are searched too, then only buttons active in the hierarchy are kept.
        // Of several buttons sharing a name, only the one on the shown tab is picked.
        return Host.Find<InvenView>().GetComponentsInChildren<UIButton>(true).First(b => b.name == name && b.gameObject.activeInHierarchy);
    }

    static GameObject[] FieldCreatures()
    {
        // A creature counts as on the field when it has a Boid under the CreatureController.
        // Resting creatures are not counted, as J14 shows when the count drops.
        return Host.Find<CreatureController>().GetComponentsInChildren<Boid>().Select(b => b.gameObject).ToArray();
    }

    /// <summary>Two creature slots (Grass and Flower) and two ladybugs made as the creation popup makes them.</summary>
    static SfICreature TwoLadybugs()
    {
        Play.Item(11001).Unlock();
        Play.Item(11002).Unlock();
        var ladybug = (SfICreature)Play.Item(12001);
        // OnCreation is called directly, which skips the purchase and its popup. One Host.Frame
        // then lets both creatures appear on the field.
        ladybug.OnCreation();
        ladybug.OnCreation();
        Host.Frame();
        return ladybug;
    }

    /// <summary>Opens the creature tab and its "creature management" button's inventory.</summary>
    static void OpenInven()
    {
        Named<UIToggle>("Tab2").isOn = true;
        // Half a second of simulated time passes after the tab switch before its inventory button
        // is clicked.
        Host.Run(0.5f);
        Play.Click(Named<ItemView>("Tab2").BtnShowInven.GetComponent<Button>());
    }

    static CameraView OpenCameraView()
    {
        Play.Click(Named<UIButton>("CameraButton"));
        return Host.Find<CameraView>();
    }

    [Fact]
    public void J13_a_bought_creature_is_created_and_flies_from_the_instance_point_after_a_restart()
    {
        // Play.Start returns the save folder. Passing it back to Play.Start later restarts the
        // game on the same saved state.
        string folder = Play.Start();
        Play.Item(11001).Unlock();
        Vitalitys.Vitality = 1000;
        var ladybug = (SfICreature)Play.Item(12001);

        // Buying starts a creation and sets the static blockingCreation flag. The creature reaches
        // the field and a popup appears within 15 s. Amount stays 0 until popup button 1 is
        // clicked, which adds the creature, puts it in activity and clears the flag.
        Assert.Equal(RetCode.Success, ladybug.BuyByVitality());
        Assert.True(SfICreature.blockingCreation);
        Assert.True(Play.RunUntil(() => FieldCreatures().Length == 1 && MsgPopup.IsShow, 15));
        Assert.Equal(0, ladybug.Amount);
        Play.Click(Play.PopupButton(1));
        Assert.Equal(1, ladybug.Amount);
        Assert.Equal(1, ladybug.InActivitys);
        Assert.False(SfICreature.blockingCreation);
        Host.Quit();

        // After Host.Quit, the restart must bring back exactly one creature, tagged Butterfly,
        // that moves within one second.
        Play.Start(folder);
        var creature = Assert.Single(FieldCreatures());
        Assert.Equal("Butterfly", creature.tag);
        Vector3 before = creature.transform.position;
        Host.Run(1);
        Assert.NotEqual(before, creature.transform.position);

        // A 5 s press on the field calls it to a point between the camera and the field.
        Host.MousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        // The press lasts 5.1 s, just over the 5 s it needs, and the Boid's way point then becomes
        // the WayPoint named Call.
        Host.MouseButton = true;
        Host.Run(5.1f);
        var call = Named<WayPoint>("Call");
        Assert.Same(call, creature.GetComponent<Boid>().curWayPoint);
        // The call point's z must lie between one unit in front of the camera and -1, both bounds
        // included.
        Assert.InRange(call.transform.position.z, Camera.main.transform.position.z + 1, -1);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J14_the_inventory_lists_creatures_per_tab_and_moves_them_between_activity_and_rest()
    {
        Play.Start();
        TwoLadybugs();
        // Both ladybugs fly, so the first row of the normal tab reads (2/2), active over owned.
        Assert.Equal(2, FieldCreatures().Length);
        OpenInven();
        Assert.Contains("Inven/Normal/Content/Item1/Text: Ladybug (2/2)", Play.Screen());
        Assert.Contains("SumCollectionValue: Collect All(1/1)", Play.Screen());
        Assert.Contains("TotalActiveValue: (2/2)", Play.Screen());

        // Selecting Item1 shows its preview. Rest then takes one ladybug off the field and the row
        // reads (1/2); Activity brings it back.
        Play.Click(Inven("Item1"));
        Assert.Contains("PreviewName: Ladybug", Play.Screen());
        Play.Click(Inven("Rest"));
        Assert.Contains("Item1/Text: Ladybug (1/2)", Play.Screen());
        Assert.Single(FieldCreatures());
        Play.Click(Inven("Activity"));
        Assert.Equal(2, FieldCreatures().Length);

        // AllRest only asks at first: the field keeps both creatures until popup button 1 is
        // clicked, then empties, and the total reads (0/2).
        Play.Click(Inven("AllRest"));
        Assert.Equal(2, FieldCreatures().Length);
        Play.Click(Play.PopupButton(1));
        Assert.Empty(FieldCreatures());
        Assert.Contains("TotalActiveValue: (0/2)", Play.Screen());

        // Each tab is clicked and given one frame. The Special tab then shows only Firefly at
        // (0/0) and a collection of 0 of 1, and Normal shows the ladybugs again, all resting.
        Named<UIToggle>("Special").OnPointerClick(null);
        Host.Frame();
        Assert.Contains("Inven/Special/Content/Item1/Text: Firefly (0/0)", Play.Screen());
        Assert.Contains("SumCollectionValue: Collect All(0/1)", Play.Screen());
        Assert.DoesNotContain("Ladybug (", Play.Screen());
        Named<UIToggle>("Normal").OnPointerClick(null);
        Host.Frame();
        Assert.Contains("Inven/Normal/Content/Item1/Text: Ladybug (0/2)", Play.Screen());
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J15_the_elf_and_the_darkness_come_in_turn_and_pay_their_reward_group_when_caught()
    {
        Play.Start();
        Play.OpenTab("Tab1");
        // Items are unlocked through the UI here: what Play.Unlock gives for the item on the open
        // tab is clicked.
        Play.Click(Play.Unlock(11001));
        Play.OpenTab("Tab2");
        Play.Click(Play.Unlock(26001));
        Play.Click(Play.Unlock(27001));
        var controller = Host.Find<ElfController>();
        // Gold and Jewel are summed, because a catch may pay either, as the billboard pattern
        // below allows.
        int money = GameMoney.Gold + GameMoney.Jewel;

        // The elf shows within 3 s while the darkness stays hidden. One click catches it, counts
        // one catch and pays a coupon shown on the reward billboard.
        Assert.True(Play.RunUntil(() => controller.elf.activeSelf, 3));
        Assert.False(controller.darkness.activeSelf);
        Play.Click(controller.elf.GetComponent<Button>());
        Assert.Equal(1, ((SfIElf)Play.Item(26001)).CatchCount);
        Assert.True(GameMoney.Gold + GameMoney.Jewel > money);
        Assert.Matches("RewardBillboard/Board.*: (Gold|Jewel) Coupon", Play.Screen());

        // The darkness comes next within 10 s, and the elf is gone after one more frame. Its 10 HP
        // take 10 clicks, and the catch pays exactly 10 Jewel.
        Assert.True(Play.RunUntil(() => controller.darkness.activeSelf, 10));
        Host.Frame();
        Assert.False(controller.elf.activeSelf);
        var darkness = (SfIDarkness)Play.Item(27001);
        Assert.Equal(10, darkness.MaxHP);
        Assert.Contains("DarknessBar/HPText: 10/10", Play.Screen());
        int jewel = GameMoney.Jewel;
        for (int i = 0; i < 10; i++) Play.Click(controller.darkness.GetComponent<Button>());
        Assert.Equal(1, darkness.CatchCount);
        Assert.Equal(jewel + 10, GameMoney.Jewel);
        Assert.Matches("RewardBillboard/Board.*: Jewel Coupon", Play.Screen());

        // The elf comes back within 25 s with the darkness gone, so the two take turns.
        Assert.True(Play.RunUntil(() => controller.elf.activeSelf, 25));
        Assert.False(controller.darkness.activeSelf);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J16_speech_bubbles_show_on_the_field_objects_and_each_click_pays_its_reward_group()
    {
        Play.Start();
        Play.OpenTab("Tab1");
        Play.Click(Play.Unlock(11001)); // Grass: 1 a second
        Play.Click(Play.Unlock(21002)); // the auto tap that pays it
        Assert.True(Play.RunUntil(() => Vitalitys.Vitality >= 50, 60));
        Play.Click(Play.Unlock(11002)); // Flower: 50 vitality
        Assert.True(Named<Transform>("Flower1").gameObject.activeSelf);
        // The speech bubble's icon is clicked through its UIButton.
        var icon = Button(Host.Find<GARDETRASpeechBubble>().icon);

        // paid gathers each distinct bubble text that was paid for. The loop stops at two texts or
        // after 120 s of game time; each pass waits up to 30 s for the icon and requires the click
        // to raise Gold plus Jewel.
        var paid = new System.Collections.Generic.HashSet<string>();
        float start = Time.time;
        while (paid.Count < 2 && Time.time - start < 120)
        {
            Assert.True(Play.RunUntil(() => icon.gameObject.activeInHierarchy, 30));
            int money = GameMoney.Gold + GameMoney.Jewel;
            Play.Click(icon);
            Assert.True(GameMoney.Gold + GameMoney.Jewel > money);
            // Single fails unless exactly one screen line holds the bubble text.
            paid.Add(Play.Screen().Split('\n').Single(l => l.Contains("SpeechBubble/Text: ")));
        }
        Assert.Equal(2, paid.Count);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J17_environment_objects_show_by_level_and_an_effect_plays_while_its_item_is_in_use()
    {
        Play.Start();
        var grass1 = Named<Transform>("Grass1").gameObject;
        var grass2 = Named<Transform>("Grass2").gameObject;
        // Grass1 stays hidden until Grass is unlocked, and Grass2 shows only after two level-ups.
        Assert.False(grass1.activeSelf);
        Play.Item(11001).Unlock();
        Assert.True(grass1.activeSelf);
        Assert.False(grass2.activeSelf);
        Play.Item(11001).Lvup();
        Play.Item(11001).Lvup();
        Assert.True(grass2.activeSelf);

        var rain = Named<ParticleSystem>("Rain");
        // Using skill 22001 starts the Rain particle system and shows it. Once the item leaves
        // InUse, within 32 s, the rain stops and is hidden.
        var skill = Play.Item(22001);
        skill.Unlock();
        Assert.Equal(RetCode.Success, skill.Use());
        Assert.True(rain.isPlaying);
        Assert.True(rain.gameObject.activeSelf);
        Assert.True(Play.RunUntil(() => skill.State != SfItem.ItemState.InUse, 32));
        Assert.False(rain.isPlaying);
        Assert.False(rain.gameObject.activeSelf);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J18_the_camera_moves_between_views_pans_and_zooms_by_touch_and_tilts_by_gyro()
    {
        Play.Start();
        var rig = Host.Find<CameraController>().transform;
        var camera = rig.GetComponentInChildren<Camera>();
        var freeLook = rig.GetComponent<FreeLookCam>();
        // A view change is awaited until FreeLookCam is disabled, after which the rig sits at that
        // view's position: (0,0,-30) at start, (0,-3,-30) on Tab1 and (0,0,-28) in the camera
        // view.
        Assert.True(Play.RunUntil(() => !freeLook.enabled, 10));
        Assert.Equal(new Vector3(0, 0, -30), rig.position);
        Named<UIToggle>("Tab1").isOn = true;
        Assert.True(Play.RunUntil(() => !freeLook.enabled, 10));
        Assert.Equal(new Vector3(0, -3, -30), rig.position);

        // Gyro is turned on in PlayerPrefs before the camera view opens, and the tilt check below
        // relies on it.
        PlayerPrefs.SetInt("Gyro", 1);
        var view = OpenCameraView();
        Assert.True(Play.RunUntil(() => !freeLook.enabled, 10));
        Assert.Equal(new Vector3(0, 0, -28), rig.position);
        // Two fingers 120 px apart each move 40 px away from the other, a spread that zooms in to
        // a field of view of 30. The opposite pinch in
        // Camera_mode_pans_only_as_far_as_the_zoom_allows gives 75.
        Host.Touches = new[]
        {
            new Touch { fingerId = 0, position = new Vector2(300, 600), deltaPosition = new Vector2(-40, 0), phase = TouchPhase.Moved },
            new Touch { fingerId = 1, position = new Vector2(420, 600), deltaPosition = new Vector2(40, 0), phase = TouchPhase.Moved },
        };
        Host.Frame();
        Assert.Equal(30, camera.fieldOfView);
        // One finger dragging right by 40 px per frame for half a second moves the rig left, past
        // x -1.
        Host.Touches = new[] { new Touch { position = new Vector2(300, 600), deltaPosition = new Vector2(40, 0), phase = TouchPhase.Moved } };
        Host.Run(0.5f);
        Assert.True(rig.position.x < -1);
        Host.Touches = new Touch[0];
        // With no touches, a sideways tilt of 0.3 shifts the camera inside the rig past x 1 and
        // leaves the rig where the drag put it.
        Host.Acceleration = new Vector3(0.3f, 0, 0);
        Host.Run(1);
        Assert.True(camera.transform.localPosition.x > 1);
        Assert.True(rig.position.x < -1);

        // Closing the view restores a field of view of 60, the Tab1 position the game was on, and
        // a zero local offset for the camera.
        Play.Click(view.btnClose.GetComponent<UIButton>());
        Assert.Equal(60, camera.fieldOfView);
        Assert.True(Play.RunUntil(() => !freeLook.enabled, 10));
        Assert.Equal(new Vector3(0, -3, -30), rig.position);
        Assert.Equal(Vector3.zero, camera.transform.localPosition);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void J19_the_shutter_takes_a_photo_that_can_be_saved_and_shared_and_back_resumes_the_game()
    {
        string folder = Play.Start();
        // The photo item is one shared instance, and its item on Tab2 is unlocked before the
        // camera view opens.
        var photo = SfITakingPhoto.Instance;
        Play.OpenTab("Tab2");
        Play.Click(Play.Unlock(25001));
        var view = OpenCameraView();
        // Loaded textures are counted before any capture, so a later check can show that captures
        // do not keep theirs.
        int textures = Resources.FindObjectsOfTypeAll<Texture>().Length;

        Play.Click(Button(view.btnCamera));
        // The shutter pauses the game by setting timeScale to 0 within 3 s and counts one use.
        // Save then shows, and clicking it resumes the game.
        Assert.True(Play.RunUntil(() => Time.timeScale == 0, 3));
        Assert.Equal(1, photo.UseCount);
        Assert.True(Button(view.btnSave).gameObject.activeSelf);
        Play.Click(Button(view.btnSave));
        Assert.Equal(1, Time.timeScale);
        // The single PNG in the save folder's Snapshots must start with the first four bytes of
        // the PNG file signature.
        string png = Assert.Single(Directory.GetFiles(Path.Combine(folder, "Snapshots"), "*.png"));
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
        Assert.Contains("Caption/Text: Save Screenshot", Play.Screen());
        Assert.Contains("The photo was saved", Play.Screen());
        Play.Click(Play.PopupButton(1));

        Play.Click(Button(view.btnCamera));
        Assert.True(Play.RunUntil(() => Time.timeScale == 0, 3));
        // totalShareCount is static, so the check is relative to its earlier value. Sharing also
        // writes screenshot.png at the save folder's root.
        int shares = SfITakingPhoto.totalShareCount;
        Play.Click(Button(view.btnShare));
        Assert.Equal(shares + 1, SfITakingPhoto.totalShareCount);
        Assert.True(File.Exists(Path.Combine(folder, "screenshot.png")));
        // Each capture's textures are let go once its file is written.
        Assert.Equal(textures, Resources.FindObjectsOfTypeAll<Texture>().Length);

        // A third capture is left with Back: time resumes, and the camera view stays open with its
        // shutter shown.
        Play.Click(Button(view.btnCamera));
        Assert.True(Play.RunUntil(() => Time.timeScale == 0, 3));
        Play.Click(view.btnBack.GetComponent<UnityEngine.UI.Button>());
        Assert.Equal(1, Time.timeScale);
        Assert.True(view.btnCamera.gameObject.activeSelf);
        Assert.True(view.gameObject.activeSelf);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void Creatures_keep_to_the_free_slots_and_one_creation_runs_at_a_time()
    {
        Play.Start();
        Play.Item(11001).Unlock();
        // Plenty of vitality makes sure a refused second buy comes from the running creation, not
        // from its cost.
        Vitalitys.Vitality = 10000;
        var ladybug = (SfICreature)Play.Item(12001);

        Assert.Equal(RetCode.Success, ladybug.BuyByVitality());
        double vitality = Vitalitys.Vitality;
        // While one creation runs, a second buy returns NotDefined and takes no vitality.
        Assert.Equal(RetCode.NotDefined, ladybug.BuyByVitality());
        Assert.Equal(vitality, Vitalitys.Vitality);
        Assert.True(Play.RunUntil(() => MsgPopup.IsShow, 15));
        Play.Click(Play.PopupButton(1));
        Assert.Equal(RetCode.Success, ladybug.BuyByVitality());
        Assert.True(Play.RunUntil(() => MsgPopup.IsShow, 15));
        Play.Click(Play.PopupButton(1));
        // Two ladybugs are owned but only one flies, because with only Grass unlocked there is one
        // free slot. Activity in the inventory cannot add the second.
        Assert.Equal(2, ladybug.Amount);
        Assert.Equal(1, ladybug.InActivitys);
        Assert.Single(FieldCreatures());

        OpenInven();
        Play.Click(Inven("Item1"));
        Play.Click(Inven("Activity"));
        Assert.Equal(1, ladybug.InActivitys);
        Assert.Contains("Item1/Text: Ladybug (1/2)", Play.Screen());
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void Idle_creatures_land_on_a_landing_point_and_a_tap_sends_them_back_to_their_trace()
    {
        Play.Start();
        TwoLadybugs();
        var boids = Host.Find<CreatureController>().GetComponentsInChildren<Boid>();
        // Within 12 s every boid heads to a way point named Leaf or Stone. A press and a release
        // on successive frames then send all of them to way points whose names start with W.
        Assert.True(Play.RunUntil(() => boids.All(b => b.curWayPoint.name == "Leaf" || b.curWayPoint.name == "Stone"), 12));
        Host.MouseButton = true;
        Host.Frame();
        Host.MouseButton = false;
        Host.Frame();
        Assert.All(boids, b => Assert.StartsWith("W", b.curWayPoint.name));
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void The_darkness_escapes_unpaid_when_its_time_runs_out_and_comes_back_stronger()
    {
        Play.Start();
        Play.Item(11001).Unlock();
        Play.Item(27001).Unlock();
        var controller = Host.Find<ElfController>();
        var darkness = (SfIDarkness)Play.Item(27001);
        int jewel = GameMoney.Jewel;

        // With only Grass unlocked besides it, the darkness shows within 3 s, and one click takes
        // 1 of its 10 HP.
        Assert.True(Play.RunUntil(() => controller.darkness.activeSelf, 3));
        Assert.Equal(10, darkness.MaxHP);
        Play.Click(controller.darkness.GetComponent<Button>());
        Assert.Equal(9, darkness.CurHP);
        // Left at 9 HP, it leaves within 25 s uncaught, pays no Jewel and hides its progress bar.
        Assert.True(Play.RunUntil(() => !controller.darkness.activeSelf, 25));
        Assert.Equal(0, darkness.CatchCount);
        Assert.Equal(jewel, GameMoney.Jewel);
        Assert.False(controller.darknessProgressBar.gameObject.activeSelf);

        // It returns within 35 s with MaxHP 20, twice the first.
        Assert.True(Play.RunUntil(() => controller.darkness.activeSelf, 35));
        Assert.Equal(20, darkness.MaxHP);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void Camera_mode_pans_only_as_far_as_the_zoom_allows()
    {
        Play.Start();
        var rig = Host.Find<CameraController>().transform;
        var camera = rig.GetComponentInChildren<Camera>();
        OpenCameraView();
        Assert.True(Play.RunUntil(() => !rig.GetComponent<FreeLookCam>().enabled, 10));

        // Fingers moving toward each other zoom out to a field of view of 75. The same one-finger
        // drag that moved the rig past x -1 in J18 then leaves it at x 0.
        Host.Touches = new[]
        {
            new Touch { fingerId = 0, position = new Vector2(300, 600), deltaPosition = new Vector2(40, 0), phase = TouchPhase.Moved },
            new Touch { fingerId = 1, position = new Vector2(420, 600), deltaPosition = new Vector2(-40, 0), phase = TouchPhase.Moved },
        };
        Host.Frame();
        Assert.Equal(75, camera.fieldOfView);
        Host.Touches = new[] { new Touch { position = new Vector2(300, 600), deltaPosition = new Vector2(40, 0), phase = TouchPhase.Moved } };
        Host.Run(0.5f);
        Assert.Equal(0, rig.position.x);
        Assert.Empty(Play.Errors);
    }
}
