// The example host: starts on the title screen, reads commands from standard input, one a line,
// runs the frames and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Last text printed for each key: a component, the CanvasGroup of the level's buttons, or the
    /// string "frame rate". A stored null means nothing is shown now, so the same text coming back
    /// later prints again.
    /// </summary>
    static readonly Dictionary<object, string> shown = new Dictionary<object, string>();
    /// <summary>
    /// Each ShySpriteChanger's target position one frame earlier, so Frame can tell when it has
    /// come to rest.
    /// </summary>
    static readonly Dictionary<object, Vector3> last = new Dictionary<object, Vector3>();
    static float nextStatus;

    public static void Main()
    {
        UnityEngine.Random.InitState(1);
        Scenes.Register();
        Host.Load("title");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Play(line);
        }
    }

    /// <summary>
    /// click NAME | mouse X Y DX DY SECONDS | touch ID X Y DX DY SECONDS | key K | wait SECONDS
    /// </summary>
    public static void Play(string line)
    {
        // Empty entries are dropped so doubled spaces don't shift the arguments; a blank line
        // gives no words, matches no case and does nothing.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Every argument after the command as a number; a word that doesn't parse counts as 0, and
        // an argument left out throws when n is indexed.
        var n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0).ToArray();
        switch (words.FirstOrDefault())
        {
            case "click":
                // The first button whose GameObject has that name; a Click refused by a
                // non-interactable CanvasGroup prints the same message as a name not found.
                var button = ((Button[])UnityEngine.Object.FindObjectsOfType(typeof(Button))).FirstOrDefault(b => b.gameObject.name == words[1]);
                if (button == null || !button.Click())
                {
                    Console.WriteLine(words[1] + " takes no click");
                }
                break;
            case "mouse":
                Drag(-1, n[0], n[1], n[2], n[3], n[4]);
                break;
            case "touch":
                Drag((int)n[0], n[1], n[2], n[3], n[4], n[5]);
                break;
            case "key":
                Input.PressKey(words[1]);
                Frame();
                break;
            case "wait":
                // Seconds become whole frames: "wait 1" runs 60, and "wait 0.01" gives 0.6, which
                // rounds to 1.
                for (int i = 0; i < Math.Round(n[0] / Host.step); i++)
                {
                    Frame();
                }
                break;
        }
    }

    /// <summary>
    /// Presses the mouse (finger -1) or a finger, moves it over the seconds, releases it. On
    /// character select a mouse press drags the wheel on its half of the screen.
    /// </summary>
    static void Drag(int finger, float x, float y, float dx, float dy, float seconds)
    {
        // Only the mouse gets a wheel: the first SpriteWheel whose x lies on the same side of half
        // of Screen.width as the press. A touch, or a scene without wheels, leaves it null.
        var wheel = ((SpriteWheel[])UnityEngine.Object.FindObjectsOfType(typeof(SpriteWheel))).FirstOrDefault(w => finger < 0 && (w.transform.position.x < Screen.width / 2) == (x < Screen.width / 2));
        // At least one frame, so the division below is never by zero; 0.5 seconds gives 30.
        int frames = Math.Max(1, (int)Math.Round(seconds / Host.step));
        var at = new Vector2(x, y);
        if (finger < 0)
        {
            // The pointer gets there before it presses.
            Input.mousePosition = new Vector3(x, y, 0);
            Frame();
        }
        // Runs frames + 2 times: Began at the press point, Moved along the path, then Ended held
        // at the full offset. With frames 2 and dx 10 the x values are x, x+5, x+10, x+10.
        for (int i = 0; i <= frames + 1; i++)
        {
            var next = new Vector2(x + dx * Math.Min(i, frames) / frames, y + dy * Math.Min(i, frames) / frames);
            var phase = i == 0 ? TouchPhase.Began : i > frames ? TouchPhase.Ended : TouchPhase.Moved;
            if (finger < 0)
            {
                Input.mousePosition = new Vector3(next.x, next.y, 0);
                Input.mouseHeld = phase != TouchPhase.Ended;
            }
            else
            {
                // Each frame replaces the array with this one touch; deltaPosition is the step
                // since the last frame and is zero on Began, since at starts at the press point.
                Input.touches = new[] { new Touch { fingerId = finger, position = next, deltaPosition = next - at, phase = phase } };
            }
            at = next;
            if (i == 1 && wheel != null)
            {
                wheel.BeginDrag();
            }
            if (phase == TouchPhase.Ended && wheel != null)
            {
                wheel.EndDrag();
            }
            Frame();
        }
        Input.touches = new Touch[0];
    }

    static void Frame()
    {
        Host.Step();
        foreach (TextSlammer slammer in UnityEngine.Object.FindObjectsOfType(typeof(TextSlammer)))
        {
            // Newlines become spaces to keep each text on one line; a disabled text gives null, so
            // showing the same text again prints again.
            Show(slammer, slammer.targetText.enabled ? "text: " + slammer.targetText.text.Replace('\n', ' ') : null);
        }
        foreach (ShySpriteChanger changer in UnityEngine.Object.FindObjectsOfType(typeof(ShySpriteChanger)))
        {
            // Shown once it stands still in its place, not while it hides and swaps.
            var at = changer.targetTransform.position;
            // Printed only when it moved under 0.001 since the last frame and is over 0.001 from
            // its hiding place; a changer's first frame has no earlier position and prints
            // nothing.
            if (last.TryGetValue(changer, out var before) && (at - before).magnitude < 0.001f && (at - changer.hidingPlace.position).magnitude > 0.001f)
            {
                Show(changer, changer.gameObject.name + " shows " + changer.renderer.sprite.name);
            }
            last[changer] = at;
        }
        Show("frame rate", Application.targetFrameRate > 0 ? "frames a second asked for: " + Application.targetFrameRate : null);
        var kissers = (Kisser[])UnityEngine.Object.FindObjectsOfType(typeof(Kisser));
        foreach (var kisser in kissers)
        {
            var halves = kisser.gameObject.GetComponentsInChildren<SpriteRenderer>();
            // The first two SpriteRenderers in depth-first order; as Scenes builds a kisser these
            // are its top half then its bottom half.
            Show(kisser, string.Format("{0} head shows {1}, halves drawn at {2} and {3}", kisser.gameObject.name, halves[0].sprite.texture.name, halves[0].sortingOrder, halves[1].sortingOrder));
        }
        var manager = (GameManager)UnityEngine.Object.FindObjectOfType(typeof(GameManager));
        if (manager == null)
        {
            return;
        }
        foreach (LabelTongues labels in UnityEngine.Object.FindObjectsOfType(typeof(LabelTongues)))
        {
            var placed = labels.things.All(t => (t.thing.position - t.startPoint).magnitude < 1);
            Show(labels, placed ? "labels slid in: " + string.Join(", ", labels.things.Select(t => t.thing.GetComponent<UnityEngine.UI.Text>().text)) : null);
        }
        Show(manager, manager.buttonGroup.interactable ? "buttons: rematch, select" : null);
        Show(manager.buttonGroup, kissers.Length == 0 ? "kissers removed, tongue segments left: " + UnityEngine.Object.FindObjectsOfType(typeof(TongueSegment)).Length : null);
        if (kissers.Length == 2 && !manager.buttonGroup.interactable && Time.time >= nextStatus)
        {
            // Half a step short of 0.5, so float rounding in Time.time summed over 30 steps of
            // 1/60 can't make the next line fall a frame late.
            nextStatus = Time.time + 0.5f - Host.step / 2;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,5:0.0}s  {1}  |  {2}", Time.time - Scenes.loadedAt, Status(kissers[0]), Status(kissers[1])));
        }
    }

    static string Status(Kisser kisser)
    {
        var tongue = kisser.GetTongue().GetPosition();
        return string.Format(CultureInfo.InvariantCulture, "{0} x {1:0.00} {2} tongue {3:0.00} {4:0.00}{5}{6}", kisser.direction == Kisser.Direction.Right ? "left" : "right",
            kisser.transform.position.x, kisser.GetState(), tongue.x, tongue.y, kisser.IsHittingTongue() ? " held" : "", kisser.GetComponentInChildren<Shaker>().shakiness > 0 ? " shaken" : "");
    }

    /// <summary>
    /// Prints what a thing shows when it changes; null shows nothing.
    /// </summary>
    static void Show(object key, string what)
    {
        // A key not yet seen counts as changed; a null is stored too, so the next text prints even
        // if it matches an earlier one.
        if (!shown.TryGetValue(key, out var last) || last != what)
        {
            shown[key] = what;
            if (what != null)
            {
                Console.WriteLine(what);
            }
        }
    }
}
