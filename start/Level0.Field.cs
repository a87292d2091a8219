using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;

/// <summary>
/// level0's field: the camera rig, field objects and effects, creatures, the elf and the darkness,
/// the reward billboard, speech bubbles, and the inventory and photo panels with the buttons that
/// open them.
/// </summary>
public static partial class Scenes
{
    static partial void Field(Level0Scene s)
    {
        // The camera rig: FreeLookCam moves the rig toward the view CameraController asks for.
        var rig = Ui.Go("CameraRig");
        var freeLook = rig.AddComponent<FreeLookCam>();
        freeLook.enabled = false;
        var camera = Ui.Add<Camera>("Camera", rig.transform);
        // The views stand about 30 units before the field plane z = 0, as CreatureController's call
        // point (10 units before the plane) takes them.
        rig.transform.position = new Vector3(0, 0, -28);
        camera.gameObject.tag = "MainCamera";
        var gyro = camera.gameObject.AddComponent<GyroCam>();
        var cameraController = rig.AddComponent<CameraController>();
        cameraController.cam = camera;
        FieldSet(cameraController, "freeLookCam", freeLook);
        FieldSet(cameraController, "lookMenuDown", FieldPoint("LookMenuDown", new Vector3(0, 0, -30)));
        FieldSet(cameraController, "lookMenuUp", FieldPoint("LookMenuUp", new Vector3(0, -3, -30)));
        FieldSet(cameraController, "lookCamera", FieldPoint("LookCamera", new Vector3(0, 0, -28)));
        FieldSet(cameraController, "lookCreateCreature", FieldPoint("LookCreateCreature", new Vector3(0, 1, -26)));
        FieldSet(cameraController, "lookEnvLevelup", FieldPoint("LookEnvLevelup", new Vector3(0, 0, -29)));

        // Field objects: one per environment Model, its children named as RDLvupFieldObj.Obj, each
        // with the anchor a speech bubble points at.
        var fieldObjs = Ui.Go("FieldObjs").AddComponent<FieldObjGenerator>();
        fieldObjs.FieldObjs = new[] { FieldObj("Grass", fieldObjs.transform, "Grass1", "Grass2"), FieldObj("Flower", fieldObjs.transform, "Flower1") };
        var effects = Ui.Go("FieldEffects").AddComponent<FieldEffectGenerator>();
        effects.Effects = new[] { Ui.Add<ParticleSystem>("Rain", effects.transform).transform };

        // Way points the creatures, the elf and the darkness fly along; landing point 0 is the touch call.
        var instancePoint = FieldPoint("InstancePoint0", Vector3.zero);
        var trace = instancePoint.gameObject.AddComponent<WayPointGroup>();
        trace.wayPoints = new[] { FieldWayPoint("W0", new Vector3(-2, 1, 0), instancePoint), FieldWayPoint("W1", new Vector3(2, 1, 0), instancePoint), FieldWayPoint("W2", new Vector3(0, -1, 1), instancePoint) };
        var landing = Ui.Go("LandingPoints").transform;
        var landingPoints = new[] { FieldWayPoint("Call", Vector3.zero, landing).transform, FieldWayPoint("Leaf", new Vector3(-1, -2, 0), landing).transform, FieldWayPoint("Stone", new Vector3(1, -2, 0), landing).transform };

        var creatures = Ui.Go("Creatures").AddComponent<CreatureController>();
        creatures.birdParent = creatures.transform;
        creatures.instancePoints = new[] { instancePoint };
        creatures.availableLandingPoints = landingPoints;
        creatures.creationCamera = cameraController;
        creatures.creationPosition = FieldPoint("CreationPosition", new Vector3(0, 1, 0));
        creatures.creationEffect = Ui.Add<ParticleSystem>("CreationEffect", creatures.creationPosition);

        // Rewards float up where the elf, the darkness or a bubble was.
        var billboard = Ui.Go("RewardBillboard").AddComponent<RewardBillboard>();
        var board = Ui.Go("Board", billboard.transform);
        FieldClipEnd.Add(board, "EventNotify");
        Ui.Image("Image", board.transform);
        Ui.Text("Text", board.transform);
        billboard.billboardPrefab = board;

        var elfController = Ui.Go("ElfController").AddComponent<ElfController>();
        elfController.instancePoints = new[] { instancePoint };
        elfController.cameraController = cameraController;
        elfController.elf = FieldHitTarget("Elf", elfController.OnHitElf);
        elfController.darkness = FieldHitTarget("Darkness", elfController.OnHitDarkness);
        elfController.darknessBG = Ui.Go("DarknessBG", s.Canvas);
        elfController.clickDarknessEffect = Ui.Add<ParticleSystem>("ClickDarknessEffect", elfController.transform);
        var bar = Ui.Add<UIDoubleProgressBar>("DarknessBar", s.Hud);
        bar.gages = new[]
        {
            new UIDoubleProgressBar.Gage { progress = Ui.Image("HP", bar.transform), text = Ui.Text("HPText", bar.transform) },
            new UIDoubleProgressBar.Gage { progress = Ui.Image("Time", bar.transform) },
        };
        elfController.darknessProgressBar = bar;
        elfController.onRewardEvent.AddListener(billboard.OnShow);

        // The speech bubble sits on a screen-sized layer; its icon is what the player taps.
        var layer = Ui.Go("Bubbles", s.Canvas);
        ((RectTransform)layer.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        var bubble = Ui.Add<GARDETRASpeechBubble>("SpeechBubble", layer.transform);
        bubble.gameObject.AddComponent<LayoutElement>();
        bubble.backgroud = bubble.gameObject.AddComponent<Image>();
        FieldSet(bubble, "text", Ui.Text("Text", bubble.transform));
        bubble.arrow = Ui.Image("Arrow", layer.transform).transform;
        var icon = Ui.Button("Icon", layer.transform);
        bubble.icon = icon.transform;
        icon.onClick.AddListener(() => bubble.OnClick(icon.gameObject));
        bubble.onRewardEvent.AddListener(billboard.OnShow);
        var scheduler = Ui.Go("SpeechBubbleScheduler").AddComponent<GARDETRASpeechBubbleScheduler>();
        scheduler.targets = new[] { fieldObjs.FieldObjs[0].Find("Grass1"), fieldObjs.FieldObjs[1].Find("Flower1") };
        scheduler.speechBubble = bubble;

        // The main menu's tab toggles (built by the main tabs before) lift the view above the open menu.
        var tabs = s.MainFrame.Find("Tabs");
        if (tabs != null)
            foreach (var tab in tabs.GetComponentsInChildren<UIToggle>(true))
                tab.onValueChanged.AddListener(on => cameraController.OnManuTab(tab));

        FieldInven(s);
        FieldCamera(s, cameraController, gyro);
    }

    /// <summary>The inventory: a list per catalog tab cloned from Inven/List, tabs, preview and buttons.</summary>
    static void FieldInven(Level0Scene s)
    {
        var inven = Ui.Add<InvenView>("InvenView", s.MainFrame);
        ((RectTransform)inven.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        var list = Ui.Add<IvCreature>("List", Ui.Go("Inven", inven.transform).transform);
        list.content = Ui.Go("Content", list.transform).transform;
        Ui.Button("Item", list.content).gameObject.SetActive(false);

        var tabs = Ui.Go("Menu", inven.transform).transform;
        var group = tabs.gameObject.AddComponent<ToggleGroup>();
        foreach (var name in new[] { "Normal", "Special" })
        {
            var tab = Ui.Add<UIToggle>(name, tabs);
            tab.group = group;
            tab.text = Ui.Text("Text", tab.transform);
            tab.isOn = name == "Normal";
            tab.onValueChanged.AddListener(on => inven.OnTab(tab));
        }

        inven.preview = Ui.Go("Preview", inven.transform).transform;
        inven.PreviewNameText = Ui.Text("PreviewName", inven.transform);
        inven.PreviewDescText = Ui.Text("PreviewDesc", inven.transform);
        inven.SumCollectionText = Ui.Text("SumCollection", inven.transform);
        inven.SumCollectionValue = Ui.Text("SumCollectionValue", inven.transform);
        inven.SumCollectionGage = Ui.Image("SumCollectionGage", inven.transform);
        inven.TotalActiveText = Ui.Text("TotalActive", inven.transform);
        inven.TotalActiveValue = Ui.Text("TotalActiveValue", inven.transform);
        inven.ActiveBtnText = Ui.Button("Activity", inven.transform, inven.OnActivity).text;
        inven.StoredBtnText = Ui.Button("Rest", inven.transform, inven.OnRest).text;
        inven.StoredAllBtnText = Ui.Button("AllRest", inven.transform, inven.OnAllRest).text;
        Ui.Button("Help", inven.transform, inven.ShowCreatureHelp).text.text = "?";
        Ui.Button("Close", inven.transform, () => inven.gameObject.SetActive(false)).text.text = "X";

        // Item views' "creature management" button opens it (built by the main tabs before).
        foreach (var button in s.MainFrame.GetComponentsInChildren<Button>(true))
            if (button.name == "BtnShowInven") button.onClick.AddListener(() => inven.gameObject.SetActive(true));
    }

    /// <summary>The photo panel, its buttons, and the Hud button that opens it.</summary>
    static void FieldCamera(Level0Scene s, CameraController cameraController, GyroCam gyro)
    {
        var view = Ui.Go("CameraView", s.Canvas).AddComponent<CameraView>();
        ((RectTransform)view.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        view.gyro = gyro;
        view.help = Ui.Go("Help", view.transform).transform;
        view.help.gameObject.AddComponent<CanvasGroup>();
        foreach (var name in new[] { "Move", "Gyro", "Zoom" })
            Ui.Text("Text", Ui.Go(name, view.help).transform);
        view.copyRight = Ui.Text("CopyRight", view.transform).transform;
        view.focus = Ui.Go("Focus", view.transform).transform;
        view.focus.gameObject.AddComponent<Animator>();
        view.btnCamera = Ui.Button("Shutter", view.transform, null).transform;
        view.btnSave = Ui.Button("Save", view.transform, null).transform;
        view.btnShare = Ui.Button("Share", view.transform, null).transform;
        view.btnBack = Ui.TextButton("Back", view.transform).transform;
        view.btnClose = Ui.Button("Close", view.transform, () => view.gameObject.SetActive(false)).transform;
        view.onEnable.AddListener(() => cameraController.EnableCamera(true));
        view.onDisable.AddListener(() => cameraController.EnableCamera(false));

        Ui.Button("CameraButton", s.Hud, () => view.gameObject.SetActive(true)).text.text = "Camera";
    }

    static Transform FieldPoint(string name, Vector3 position)
    {
        var point = Ui.Go(name).transform;
        point.position = position;
        return point;
    }

    static WayPoint FieldWayPoint(string name, Vector3 position, Transform parent)
    {
        var point = Ui.Add<WayPoint>(name, parent);
        point.transform.position = position;
        return point;
    }

    static Transform FieldObj(string name, Transform parent, params string[] children)
    {
        var obj = Ui.Go(name, parent).transform;
        foreach (var child in children)
        {
            var go = Ui.Go(child, obj);
            go.AddComponent<Animator>();
            Ui.Go("SpeechBubble", go.transform);
        }
        return obj;
    }

    /// <summary>A flying target the player taps: an animator and a button calling hit.</summary>
    static GameObject FieldHitTarget(string name, UnityEngine.Events.UnityAction hit)
    {
        var target = Ui.Go(name);
        target.AddComponent<Animator>();
        target.AddComponent<Button>().onClick.AddListener(hit);
        return target;
    }

    /// <summary>Sets a [SerializeField] private field, as the inspector does.</summary>
    static void FieldSet(object component, string field, object value)
    {
        component.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(component, value);
    }
}

/// <summary>
/// Plays the event the editor's clips hold at their end: when the animator leaves one of the
/// named states, the object's AnimationEventLisener hears OnAnimationFinished and hides it.
/// </summary>
public class FieldClipEnd : MonoBehaviour
{
    string[] states;
    string playing;

    public static void Add(GameObject target, params string[] states)
    {
        if (target.GetComponent<Animator>() == null) target.AddComponent<Animator>();
        target.AddComponent<AnimationEventLisener>();
        target.AddComponent<FieldClipEnd>().states = states;
    }

    void Update()
    {
        var state = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        string now = System.Array.Find(states, state.IsName);
        if (playing != null && now == null) GetComponent<AnimationEventLisener>().OnAnimationFinished(0);
        playing = now;
    }
}
