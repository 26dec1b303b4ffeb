// The host's part: builds the game's scene in code, as the engine would load it, wired through the scripts'
// serialized fields. Art is a blank placeholder: plain GameObjects.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
    public const string Name = "Game";

    /// <summary>
    /// Layer masks are built as 1 &lt;&lt; layer, so checks and the destructor see only colliders
    /// on the one layer they name; Make's default layer 0 matches none of them.
    /// </summary>
    private const int playerLayer = 8, itemLayer = 9, propLayer = 10;
    /// <summary>
    /// Runners and the AI's reverse axis sit ringRadius out from the centre; bodies and item hit
    /// colliders sit a further sideOffset along their right, at 2.0 from the centre.
    /// </summary>
    private const float ringRadius = 1.8f, sideOffset = 0.2f;

    // What the status line and the tests read, from the scene built last.
    public static Camera MainCamera;
    /// <summary>
    /// Build overwrites these every time it runs, so they point into the newest scene only.
    /// </summary>
    public static PlayerRotateAxis AxisA, AxisB;
    public static ClimbOver ClimbA, ClimbB;
    public static AudioSource SoundA, SoundB;
    public static GameObject Ai, PanelA, PanelB, GuideA, GuideB, Restart;
    public static Text Timer, ScoreA, ScoreB;
    public static CountDown RoundCountDown;
    public static Toggle SingleToggle, FriendToggle;
    public static Image Tint;
    public static Transform Spinner;

    public static void Build()
    {
        var camera = Make("Main Camera", null, 0, 0);
        camera.transform.localPosition = new Vector3(0, 0, -10);
        MainCamera = camera.AddComponent<Camera>();
        var backgrounds = new[] { new Color(0.1f, 0.1f, 0.3f), new Color(0.3f, 0.1f, 0.2f), new Color(0.1f, 0.3f, 0.2f) };
        // The first of the three colours is the starting background, and the same array is passed
        // to CameraColorChanged.
        MainCamera.backgroundColor = backgrounds[0];
        camera.AddComponent<CameraColorChanged>().Set("cam", MainCamera).Set("colors", backgrounds);

        // Templates sit under an inactive holder, so that only their copies take part.
        var templates = Make("Templates", null, 0, 0);
        templates.SetActive(false);

        // A at 0 degrees and B at 180 start on opposite sides of the ring: A's runner at (1.8, 0),
        // B's at (-1.8, 0).
        AxisA = Runner(PlayerType.PlayerA, 0, KeyCode.A, out ClimbA, out SoundA);
        AxisB = Runner(PlayerType.PlayerB, 180, KeyCode.Space, out ClimbB, out SoundB);
        Make("GenerateSystem", null, 0, 0).AddComponent<GenerateSystem>()
            .Set("playerAxises", new[] { AxisA, AxisB })
            .Set("itemTemplates", new[] { ItemTemplate(ItemType.ItemA, templates.transform), ItemTemplate(ItemType.ItemB, templates.transform) });

        // The computer opponent looks 30 degrees ahead of A; runners turn towards smaller angles.
        Ai = Make("A_AI", null, 0, 0);
        // Ai itself is never turned, so CheckMine lands at world (1.6, 0) and CheckNoneMine at
        // (2.0, 0), the point where A's body starts.
        var reverseAxis = Make("ReverseAxis", Ai.transform, ringRadius, 0);
        Ai.AddComponent<AI>().Set("rotateAngleOffset", -30f).Set("rotateAxis", AxisA).Set("otherRotateAxis", AxisB)
            .Set("playerClimb", ClimbA).Set("reverseAxis", reverseAxis.transform).Set("myTargetItemType", ItemType.ItemA)
            .Set("checkMine", CheckCircle("CheckMine", reverseAxis, -sideOffset, 0, itemLayer))
            .Set("checkNoneMine", CheckCircle("CheckNoneMine", reverseAxis, sideOffset, 0, itemLayer));

        // Read against a 1920-pixel width, 480 and 1440 are the centres of the left and right
        // halves, and 270 in Panel is a quarter of a 1080 height.
        PanelA = Panel("PlayerAInput", ClimbA, 480, out GuideA);
        PanelB = Panel("PlayerBInput", ClimbB, 1440, out GuideB);
        Make("GameModeSystem", null, 0, 0).AddComponent<GameModeSystem>();

        var canvas = Make("Canvas", null, 0, 0).transform;
        Timer = Make("Timer", canvas, 0, 0).AddComponent<Text>();
        var result = Make("Result", canvas, 0, 0).AddComponent<Image>();
        Restart = Make("Restart", canvas, 0, 0);
        Restart.AddComponent<Image>();
        ScoreA = Score(PlayerType.PlayerA, canvas, new Color(1, 0.3f, 0.3f));
        ScoreB = Score(PlayerType.PlayerB, canvas, new Color(0.3f, 0.5f, 1));
        // The Button goes onto the same Restart object that already has its Image.
        RoundCountDown = Make("CountDown", canvas, 0, 0).AddComponent<CountDown>().Set("aScoreText", ScoreA).Set("bScoreText", ScoreB)
            .Set("img", result).Set("text", Timer).Set("btn", Restart.AddComponent<Button>());
        var modes = Make("Modes", canvas, 0, 0);
        var group = modes.AddComponent<ToggleGroup>();
        // Both toggles share one group under Modes, and ModeUI is given that group together with
        // the round countdown.
        SingleToggle = Mode(GameMode.Single, modes.transform, group);
        FriendToggle = Mode(GameMode.Friend, modes.transform, group);
        // A toggle group starts with one choice on.
        FriendToggle.isOn = false;
        modes.AddComponent<ModeUI>().Set("countDown", RoundCountDown).Set("toggleGroup", group);
        Tint = Make("Tint", canvas, 0, 0).AddComponent<Image>();
        // The two tint images and the two colours are passed as arrays of equal length.
        Make("Tints", canvas, 0, 0).AddComponent<ColorLerp>().Set("imgs", new[] { Tint, Make("Tint2", canvas, 0, 0).AddComponent<Image>() })
            .Set("colors", new[] { new Color(1, 0.8f, 0.2f), new Color(0.2f, 0.8f, 1) });
        Spinner = Make("Spinner", canvas, 0, 0).transform;
        Spinner.gameObject.AddComponent<UIRotate>();

        // The prop conveyor: props appear at the generator, ride the turning carrier and go at the destructor.
        var carrier = Make("Carrier", null, 6, 0);
        carrier.AddComponent<Rotate>().Set("rotateSpeed", 45f);
        Make("Generator", null, 6, -1.5f).AddComponent<Generator>().Set("itemParentTrans", carrier.transform)
            .Set("items", new[] { Prop("Prop1", templates.transform), Prop("Prop2", templates.transform) });
        // This mask is built from propLayer, the layer on which Prop puts each prop's Hit
        // collider.
        Make("Destructor", null, 7.5f, 0).AddComponent<Destructor>().Set("checkLayer", (LayerMask)(1 << propLayer));

        // The A entry keeps the default speed keys of TestChase; the B entry gets O and P.
        Make("Test", null, 0, 0).AddComponent<Test>().chaseArray = new[]
        {
            new Test.TestChase { rotateAxis = AxisA },
            new Test.TestChase { rotateAxis = AxisB, addSpeedKey = KeyCode.O, reduceSpeedKey = KeyCode.P }
        };
    }

    /// <summary>
    /// Sets a serialized field, as the engine does when it loads a scene.
    /// </summary>
    public static T Set<T>(this T target, string field, object value)
    {
        // The field is looked up on the runtime type, public or not; a name that matches no field
        // makes GetField return null, so SetValue then throws, and a value of the wrong type makes
        // SetValue throw too. Returning the target lets calls chain, each one setting one more
        // field on the same component.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        return target;
    }

    private static GameObject Make(string name, Transform parent, float x, float y, int layer = 0)
    {
        // Parenting goes through the parent property, which keeps the world pose. So localPosition
        // is set only after it, which makes x and y relative to the parent.
        var go = new GameObject(name) { layer = layer };
        // A fresh object has identity rotation, so under an already turned parent its local
        // rotation would become that parent's inverse. Every parent in Build is still unturned
        // when its children are made.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    private static void Collider(string name, Transform parent, float x, int layer)
    {
        Make(name, parent, x, 0, layer).AddComponent<CircleCollider2D>().radius = 0.1f;
    }

    private static CircleCheckTarget CheckCircle(string name, GameObject parent, float x, float y, int layer)
    {
        // The check object stays on layer 0, and only its mask names the layer it looks for.
        return Make(name, parent.transform, x, y).AddComponent<CircleCheckTarget>().Set("targetLayer", (LayerMask)(1 << layer));
    }

    /// <summary>
    /// An axis at the ring's centre; the runner on the track jumps by a half turn that moves its body across.
    /// </summary>
    private static PlayerRotateAxis Runner(PlayerType type, float angle, KeyCode key, out ClimbOver climb, out AudioSource sound)
    {
        var axis = Make(type.ToString(), null, 0, 0);
        // Four speeds go to every runner axis, the same for both players.
        var rotateAxis = axis.AddComponent<PlayerRotateAxis>().Set("playerType", type).Set("speeds", new[] { 30f, 40f, 50f, 55f });
        var runner = Make("Runner", axis.transform, ringRadius, 0);
        var soundGo = Make("Sound", runner.transform, 0, 0);
        // The sound object starts inactive, so its PlaySound is not woken with the scene.
        soundGo.SetActive(false);
        soundGo.AddComponent<PlaySound>().Set("clip", new AudioClip());
        sound = soundGo.GetComponent<AudioSource>();
        climb = runner.AddComponent<ClimbOver>().Set("pcTriggerKey", key).Set("playSoundGo", soundGo);

        // The body is on playerLayer, the layer that the other runner's PlayerCheck masks for.
        var body = Make("Body", runner.transform, sideOffset, 0, playerLayer);
        body.AddComponent<CircleCollider2D>().radius = 0.1f;
        body.AddComponent<PlayerEffect>().Set("birthEffectGo", Make("BirthEffect", body.transform, 0, 0)).Set("dieEffectGo", Make("DieEffect", body.transform, 0, 0));
        var isA = type == PlayerType.PlayerA;
        var itemCheck = CheckCircle("ItemCheck", body, 0, 0, itemLayer);
        itemCheck.gameObject.AddComponent<ItemCheck>().Set("myPlayerMove", rotateAxis)
            .Set("checkTarget", itemCheck).Set("targetItemType", isA ? ItemType.ItemA : ItemType.ItemB);
        // Just ahead of the body in the running direction, on its own side of the track.
        var playerCheck = CheckCircle("PlayerCheck", body, 0, -0.2f, playerLayer).Set("checkCircleRadius", 0.15f);
        playerCheck.gameObject.AddComponent<PlayerCheck>().Set("checkTarget", playerCheck).Set("targetPlayerType", isA ? PlayerType.PlayerB : PlayerType.PlayerA);
        // Turned once its children are in place, since parenting keeps their world pose.
        axis.transform.localEulerAngles = new Vector3(0, 0, angle);
        return rotateAxis;
    }

    /// <summary>
    /// An item whose collider sits off its centre along its right, so that a half turn puts it across the track.
    /// </summary>
    private static Item ItemTemplate(ItemType type, Transform holder)
    {
        var go = Make(type.ToString(), holder, 0, 0);
        // The Hit child is on itemLayer, which is what ItemCheck and the AI's circles mask for.
        Collider("Hit", go.transform, sideOffset, itemLayer);
        // The item object itself stays at its holder's origin, while its collider sits sideOffset
        // away.
        return go.AddComponent<Item>().Set("itemType", type).Set("appearanceGo", Make("Appearance", go.transform, 0, 0))
            .Set("birthEffectGo", Make("BirthEffect", go.transform, 0, 0)).Set("destroyEffectGo", Make("DestroyEffect", go.transform, 0, 0));
    }

    private static GameObject Prop(string name, Transform holder)
    {
        var prop = Make(name, holder, 0, 0);
        // The Hit collider hangs under a Shape child at the prop's own origin.
        Collider("Hit", Make("Shape", prop.transform, 0, 0).transform, 0, propLayer);
        return prop;
    }

    private static GameObject Panel(string name, ClimbOver climb, float screenX, out GameObject guide)
    {
        var panel = Make(name, null, screenX, 270);
        panel.AddComponent<PlayerInputPanel>().Set("myPlayer", climb);
        guide = Make(name + "Guide", panel.transform, 0, 0);
        // The guide is a child of its panel, and its hint object is a child of the guide.
        guide.AddComponent<PlayerInputGuideEffect>().Set("guideEffectGo", Make("Hint", guide.transform, 0, 0));
        return panel;
    }

    private static Text Score(PlayerType type, Transform canvas, Color color)
    {
        // The enum in the concatenation gives names such as "PlayerAScore".
        var score = Make(type + "Score", canvas, 0, 0);
        score.AddComponent<PlayerScore>().Set("myPlayerType", type);
        var text = Make(type + "ScoreText", score.transform, 0, 0).AddComponent<Text>();
        // The colour goes on the text child, not on the object holding PlayerScore.
        text.color = color;
        return text;
    }

    private static Toggle Mode(GameMode mode, Transform parent, ToggleGroup group)
    {
        var go = Make(mode.ToString(), parent, 0, 0);
        // ToggleMode is added before the Toggle on the same object.
        go.AddComponent<ToggleMode>().Set("gameMode", mode);
        var toggle = go.AddComponent<Toggle>();
        // Joining the group makes the toggles exclusive with the other mode.
        toggle.group = group;
        return toggle;
    }
}
