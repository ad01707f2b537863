// The start: a console host doing the engine's part. It loads the game's scene, keeps PlayerPrefs
// in a file in the working folder, and runs frames on the player's typed commands, one a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// An optional first argument seeds Random so the random sequence repeats from run to run; a
// non-number throws here, outside the command loop's catch.
if (args.Length > 0) UnityEngine.Random.InitState(int.Parse(args[0]));
PlayerPrefs.UseFile("game.prefs");
GameScene.Register();
SceneManager.LoadScene(0);
// One frame runs right after loading, so each enabled behaviour has had Start and one Update
// before the first command.
Engine.Frame();
Console.WriteLine("commands: click NAME | press LeftArrow|RightArrow|Escape SECONDS | touch X Y SECONDS | wait SECONDS | show");

float Seconds(string s) => float.Parse(s, CultureInfo.InvariantCulture);
string line;
// The loop stops at the end of input or once Application.quitting is set.
while (!Application.quitting && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        // An empty or all-space line splits to nothing, so FirstOrDefault gives null and the line
        // is skipped.
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "click":
                // The name may contain spaces; only active objects are searched, and the first one
                // with that name and a Button wins.
                var name = string.Join(' ', words.Skip(1));
                var button = Engine.Objects.Where(g => g.name == name).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
                if (button == null) Console.WriteLine($"no button {name} is shown");
                else if (!button.Click()) Console.WriteLine($"{name} does not answer");
                // A click runs one frame whether or not the button was found.
                Engine.Frame();
                break;
            case "press":
                var key = Enum.Parse<KeyCode>(words[1]);
                Input.held.Add(key);
                // SECONDS becomes whole frames, because Run rounds seconds times the frame rate.
                Engine.Run(Seconds(words[2]));
                Input.held.Remove(key);
                break;
            case "touch":
                // X and Y are screen coordinates; the touch is held for the whole run and then
                // removed.
                Input.touches = new[] { new Touch { position = new Vector2(Seconds(words[1]), Seconds(words[2])) } };
                Engine.Run(Seconds(words[3]));
                Input.touches = new Touch[0];
                break;
            case "wait":
                Engine.Run(Seconds(words[1]));
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
    {
        Console.WriteLine("cannot read: " + line);
    }
}

static void Show()
{
    var music = SoundManager.instance.musicSource;
    Console.WriteLine($"time {Time.time:0.00} s, time scale {Time.timeScale}, background {Camera.main.backgroundColor}, "
        + (music.mute ? "sound muted" : music.isPlaying ? $"music {music.clip.name} (pitch {music.pitch:0.00})" : "music paused"));
    foreach (var g in Engine.Objects)
    {
        var sprite = g.GetComponent<SpriteRenderer>();
        var text = g.GetComponent<Text>();
        var image = g.GetComponent<Image>();
        // Show lists objects with an enabled sprite by position, texts above zero alpha by
        // content, and images above zero alpha by sprite name.
        if (sprite != null && sprite.enabled) Console.WriteLine($"  {g.name} at {g.transform.position}");
        if (text != null && text.color.a > 0) Console.WriteLine($"  {g.name}: \"{text.text}\"");
        if (image != null && image.color.a > 0) Console.WriteLine($"  {g.name}: image {image.sprite?.name}".TrimEnd());
    }
}
