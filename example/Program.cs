// The host's part: loads the game's scene on the stand-in engine and plays it at 60 frames a simulated second,
// from commands on standard input (see README), printing what the screen shows.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// A frame's length in seconds; wait runs 60 of them for each second asked for.
const float frameTime = 1 / 60f;

Host.AddScene(GameScene.Name, GameScene.Build);
// Outside a frame this loads at once, so the scene is built and woken before the first command is
// read.
SceneManager.LoadScene(GameScene.Name);
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Every command takes exactly one argument; lines with any other number of words are skipped
    // silently.
    if (words.Length != 2) continue;
    // This is looked up for every command, wait and key too, and is null when no active object has
    // that name, hence the ?. below.
    var target = GameObject.Find(words[1]);
    switch (words[0])
    {
        case "wait":
            // wait 2 runs 120 frames and prints two status lines; a count of 0 or less runs
            // nothing and prints nothing.
            for (int seconds = int.Parse(words[1]); seconds > 0; seconds--)
            {
                for (int frame = 0; frame < 60; frame++) Host.Frame(frameTime);
                Console.WriteLine(Status());
            }
            break;
        // GetKeyDown sees the key only during the one frame run here; a name that is no KeyCode
        // falls through to unknown command.
        case "key" when Enum.TryParse(words[1], out KeyCode key):
            Host.Press(key);
            Host.Frame(frameTime);
            break;
        case "press" when target?.GetComponent<IPointerDownHandler>() is IPointerDownHandler panel:
            panel.OnPointerDown(new PointerEventData());
            Host.Frame(frameTime);
            break;
        // Button is tried before Toggle, so an object carrying both is clicked as a Button.
        case "click" when target?.GetComponent<Button>() is Button button:
            button.onClick.Invoke();
            Host.Frame(frameTime);
            break;
        case "click" when target?.GetComponent<Toggle>() is Toggle toggle:
            toggle.isOn = !toggle.isOn;
            Host.Frame(frameTime);
            break;
        case "press":
        case "click":
            Console.WriteLine($"{words[1]} is not shown");
            break;
        default:
            Console.WriteLine($"unknown command: {line}");
            break;
    }
}

static string Status()
{
    var items = UnityEngine.Object.FindObjectsOfType<Item>();
    // Every GameObject has a Transform, so these are the names of all active objects.
    var names = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject.name).ToArray();
    var restart = GameScene.Restart;
    return FormattableString.Invariant($"t={(int)Time.time} timer={GameScene.Timer.text} mode={GameModeSystem.Instance.CurMode} ai={On(GameScene.Ai)} panelA={On(GameScene.PanelA)} guides={On(GameScene.GuideA)},{On(GameScene.GuideB)}")
        + FormattableString.Invariant($" A={Runner(GameScene.AxisA, GameScene.ClimbA)} B={Runner(GameScene.AxisB, GameScene.ClimbB)} items={items.Count(i => i.ItemType == ItemType.ItemA)},{items.Count(i => i.ItemType == ItemType.ItemB)}")
        + FormattableString.Invariant($" score={Score(GameScene.ScoreA)},{Score(GameScene.ScoreB)} sound={Sound(GameScene.SoundA)},{Sound(GameScene.SoundB)} fx={names.Count(n => n == "DieEffect(Clone)")}")
        + FormattableString.Invariant($" bg={Hex(GameScene.MainCamera.backgroundColor)} tint={Hex(GameScene.Tint.color)} spin={Math.Round(GameScene.Spinner.localEulerAngles.z) % 360} props={names.Count(n => n.StartsWith("Prop"))}")
        + FormattableString.Invariant($" result={(restart.activeSelf ? Hex(restart.GetComponent<Image>().color) : "hidden")} toggles={(GameScene.SingleToggle.gameObject.activeSelf ? $"Single:{OnOff(GameScene.SingleToggle.isOn)},Friend:{OnOff(GameScene.FriendToggle.isOn)}" : "hidden")}");
}

static string OnOff(bool on) => on ? "on" : "off";

static string On(GameObject go) => OnOff(go.activeInHierarchy);

// The side is in when the climber's y turn lies within 90 degrees of 180: y=170 is in, y=0 or
// y=350 is out. z is rounded before % 360, so 359.6 shows as 0, not 360.
static string Runner(PlayerRotateAxis axis, ClimbOver climb)
{
    if (!axis.gameObject.activeInHierarchy) return "hidden";
    var side = Math.Abs(climb.transform.localEulerAngles.y - 180) < 90 ? "in" : "out";
    return FormattableString.Invariant($"{Math.Round(axis.transform.localEulerAngles.z) % 360},{side},{axis.CurSpeed}");
}

static string Score(Text text) => text.gameObject.activeSelf ? text.text : "-";

static string Sound(AudioSource source) => source.isPlaying ? FormattableString.Invariant($"{source.volume:0.00}/{source.pitch:0.00}") : "-";

// Alpha is dropped; a channel of 0.5 scales to 127.5, rounds to the even 128 and prints as 80.
static string Hex(Color c) => $"#{(int)Math.Round(c.r * 255):X2}{(int)Math.Round(c.g * 255):X2}{(int)Math.Round(c.b * 255):X2}";
