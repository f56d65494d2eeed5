// The host's part: builds in code the scenes that Unity's editor would hold, wires what its
// inspector would wire, and uses blank placeholder art named after what it shows.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A screen button: a click calls onClick, unless a CanvasGroup above it isn't interactable.
/// </summary>
public class Button : MonoBehaviour
{
    public UnityEvent onClick = new UnityEvent();

    public bool Click()
    {
        // The nearest CanvasGroup, looking at this object first and then up its parents, decides
        // alone; with none the click always goes through.
        var group = GetComponentInParent<CanvasGroup>();
        if (group != null && !group.interactable)
        {
            return false;
        }
        onClick.Invoke();
        return true;
    }
}

public static class Scenes
{
    /// <summary>
    /// Icons and person sprites are made in this order, so index i pairs a name's icon with its
    /// person.
    /// </summary>
    public static readonly string[] people = { "Ada", "Bo", "Cy", "Di" };
    /// <summary>
    /// Time.time when the latest scene was built; Program subtracts it from the times in its status
    /// lines.
    /// </summary>
    public static float loadedAt;

    public static void Register()
    {
        Register("title", Title);
        Register("character_select", CharacterSelect);
        Register("level", Level);
    }

    static void Register(string name, Action build)
    {
        Host.Register(name, () =>
        {
            Console.WriteLine("scene: " + name);
            loadedAt = Time.time;
            build();
        });
    }

    static GameObject Make(string name, Transform parent, float x, float y, params Type[] components)
    {
        // The GameObject constructor puts it in the scene at once; a parent of null keeps it at
        // the top level, and the position is relative to the parent.
        var gameObject = new GameObject(name, components);
        gameObject.transform.SetParent(parent);
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        return gameObject;
    }

    static Sprite Art(string name)
    {
        // A blank 256-pixel square at 100 pixels a unit, 2.56 units across, pivot at its centre;
        // the texture shares the name because Program prints the texture's name for heads and the
        // sprite's for people.
        var sprite = Sprite.Create(new Texture2D(256, 256) { name = name }, new Rect(0, 0, 256, 256), new Vector2(0.5f, 0.5f), 100);
        sprite.name = name;
        return sprite;
    }

    static void MakeButton(string name, Transform parent, UnityAction click)
    {
        Make(name, parent, 0, 0, typeof(Button)).GetComponent<Button>().onClick.AddListener(click);
    }

    static void Title()
    {
        var buttons = Make("title buttons", null, 0, 0, typeof(TitleButtons)).GetComponent<TitleButtons>();
        MakeButton("solo", buttons.transform, buttons.ClickSolo);
        MakeButton("multi", buttons.transform, buttons.ClickMultiplayer);
    }

    // Screen pixels: each wheel stacks its icons from y 0 to 300 on its half, under its picker.
    static void CharacterSelect()
    {
        // It has both a Button, which receives clicks, and the StartGameButton, whose Click is
        // wired to it below.
        var start = Make("start", null, 640, 100, typeof(Button), typeof(StartGameButton));
        var button = start.GetComponent<StartGameButton>();
        // The left wheel stands at x 200 with its person to the right at 400; the right side
        // mirrors it at 1080 and 880.
        button.leftPicker = Side("left", 200, 400);
        button.rightPicker = Side("right", 1080, 880);
        start.GetComponent<Button>().onClick.AddListener(button.Click);
    }

    static SpritePicker Side(string side, float x, float personX)
    {
        var icons = people.Select(p => Art(p + " icon")).ToArray();
        var icon = Make(side + " icon", null, 0, 0, typeof(RectTransform), typeof(Image), typeof(CircleCollider2D));
        ((RectTransform)icon.transform).rect = new Rect(-50, -50, 100, 100);
        icon.GetComponent<CircleCollider2D>().radius = 40;
        Host.MakeTemplate(icon);

        var wheel = Make(side + " wheel", null, x, 200, typeof(RectTransform), typeof(SpriteWheel));
        ((RectTransform)wheel.transform).rect = new Rect(-50, -200, 100, 400);
        wheel.GetComponent<SpriteWheel>().sprites = icons;
        wheel.GetComponent<SpriteWheel>().spriteTemplate = icon;

        var person = Make(side + " person", null, personX, 450, typeof(SpriteRenderer), typeof(ShySpriteChanger));
        var changer = person.GetComponent<ShySpriteChanger>();
        changer.targetTransform = person.transform;
        // The hiding place is straight below the person, from y 450 down to -300; Program prints
        // the sprite only once the person rests away from it.
        changer.hidingPlace = Make(side + " hiding place", null, personX, -300).transform;
        changer.renderer = person.GetComponent<SpriteRenderer>();
        changer.moveSpeed = 1200;

        // The picker sits at y 150 inside its wheel's span; its radius 10 collider meets an icon's
        // radius 40 one when the icon comes near.
        var picker = Make(side + " picker", null, x, 150, typeof(SpritePicker), typeof(CircleCollider2D)).GetComponent<SpritePicker>();
        picker.GetComponent<CircleCollider2D>().radius = 10;
        picker.spriteChanger = changer;
        picker.spriteMappings = people.Select((p, i) => new SpritePicker.SpritePickerMapping { iconSprite = icons[i], personSprite = Art(p) }).ToArray();
        // Both the picker and the person start on the first name's person sprite, so they agree
        // before any pick.
        picker.currentSprite = changer.renderer.sprite = picker.spriteMappings[0].personSprite;
        return picker;
    }

    // World units: the camera shows 18 high; the kissers start 14 apart, inside their borders.
    static void Level()
    {
        Make("scene seed", null, 0, 0, typeof(SceneSeed));
        Make("frame rate", null, 0, 0, typeof(SixtyFPSer));
        Make("main camera", null, 0, 0, typeof(Camera)).GetComponent<Camera>().orthographicSize = 9;

        // The template: its SpriteRenderer doubles as the coloured tongue sprite, and MakeTemplate
        // below takes it out of the scene.
        var segment = Make("tongue segment", null, 0, 0, typeof(ContinuousMover), typeof(TongueCollider), typeof(TongueSegment), typeof(SpriteRenderer), typeof(CircleCollider2D));
        segment.GetComponent<TongueSegment>().coloredTongueSprite = segment.GetComponent<SpriteRenderer>();
        segment.GetComponent<CircleCollider2D>().radius = 0.15f;
        Host.MakeTemplate(segment);

        // One blank face named "default" for both kissers; Program prints this name for each head
        // until its sprite changes.
        var face = Art("default");
        MakeKisser("left", -7, Kisser.Direction.Right, face, segment);
        MakeKisser("right", 7, Kisser.Direction.Left, face, segment);

        var manager = Make("game manager", null, 0, 0, typeof(GameManager)).GetComponent<GameManager>();
        manager.left_border = -8;
        manager.right_border = 8;
        // A child of the manager; its CanvasGroup is what lets Button.Click refuse rematch and
        // select.
        var buttons = Make("buttons", manager.transform, 640, 200, typeof(CanvasGroup));
        manager.buttonGroup = buttons.GetComponent<CanvasGroup>();
        MakeButton("rematch", buttons.transform, manager.Rematch);
        MakeButton("select", buttons.transform, manager.GoToCharacterSelect);
        manager.winText = Slammer("win text");
        // Both the slammer and its text start off, so Program shows no win text until one is
        // enabled again.
        manager.winText.enabled = manager.winText.targetText.enabled = false;
        var labels = Make("labels", null, 0, 0, typeof(LabelTongues)).GetComponent<LabelTongues>();
        labels.things = new[] { Label("left", 320), Label("right", 960) };
        manager.labelTongues = new[] { labels };

        Make("touch controller", null, 0, 0, typeof(TouchController));
        Make("ai controller", null, 0, 0, typeof(AIController));
        // Built last, so in Host's object order its behaviours run after every other object's each
        // frame; its onFinish calls StartFight.
        Slammer("countdown", "3", "2", "1", "KISS!").onFinish.AddListener(manager.StartFight);
    }

    static void MakeKisser(string side, float x, Kisser.Direction direction, Sprite face, GameObject segment)
    {
        var kisser = Make(side + " kisser", null, x, 0, typeof(Kisser)).GetComponent<Kisser>();
        kisser.direction = direction;
        if (direction == Kisser.Direction.Left)
        {
            // The kisser facing Left stands on the right and is mirrored by a negative x scale.
            kisser.transform.localScale = new Vector3(-1, 1, 1);
        }
        kisser.hitBox = Make(side + " hit box", kisser.transform, 0, 0, typeof(HitBox), typeof(CircleCollider2D));
        kisser.hitBox.GetComponent<CircleCollider2D>().radius = 1.5f;
        var head = Make(side + " head", kisser.transform, 0, 0, typeof(Shaker));
        // Top before bottom, so the top half comes first in GetComponentsInChildren, which Program
        // relies on.
        foreach (var top in new[] { true, false })
        {
            var half = Make(side + (top ? " top" : " bottom"), head.transform, 0, 0, typeof(SpriteRenderer), typeof(HeadLoader), typeof(HeadSplitter));
            half.GetComponent<SpriteRenderer>().sprite = face;
            half.GetComponent<HeadLoader>().isRight = direction == Kisser.Direction.Left;
            half.GetComponent<HeadSplitter>().isTop = top;
        }
        var tongue = Make(side + " tongue", kisser.transform, 1, 0, typeof(Tongue), typeof(TongueRendererSimple));
        var renderer = tongue.GetComponent<TongueRendererSimple>();
        renderer.template = segment;
        renderer.tongueBase = Make(side + " tongue base", tongue.transform, 0, 0).transform;
        // Base at the tongue's origin, tip 8 along x and 2 up in local coordinates; the tongue
        // itself sits 1 along x from the kisser.
        renderer.tongueTip = Make(side + " tongue tip", tongue.transform, 8, 2).transform;
        renderer.tongueColor = new Color(1, 0.4f, 0.5f);
    }

    static TextSlammer Slammer(string name, params string[] texts)
    {
        var slammer = Make(name, null, 640, 360, typeof(TextSlammer), typeof(Text)).GetComponent<TextSlammer>();
        slammer.texts = texts;
        slammer.targetText = slammer.GetComponent<Text>();
        slammer.minScale = 3;
        slammer.maxScale = 1;
        slammer.onFinish = new UnityEvent();
        return slammer;
    }

    static LabelTongues.HiddenThing Label(string side, float x)
    {
        var label = Make(side + " label", null, x, 600, typeof(Text));
        label.GetComponent<Text>().text = side.ToUpper() + " PLAYER";
        // The label starts at y 600; its target location is 300 higher, at 900.
        return new LabelTongues.HiddenThing { thing = label.transform, targetLocation = Make(side + " label hidden", null, x, 900).transform };
    }
}
