// The start: does the host's part (what Unity and the scene files do) and no more. It builds each
// scene from the game's classes with blank placeholders, loads "TitleScene", then runs frames on
// commands typed one a line: space, esc, wait SECONDS, touch TAG. Argument --mute: sound off.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host
{
    /// <summary>
    /// One frame of game time; one second of waiting is 60 steps of it.
    /// </summary>
    const float FRAME = 1f / 60;

    public static void Main(string[] args)
    {
        // Sound is on only when there are no arguments; any argument, not just --mute, turns it
        // off.
        Load(args.Length == 0);
        Console.WriteLine(State());
        // Stops at end of input or once a frame has called Application.Quit.
        for (string line; !Application.hasQuit && (line = Console.ReadLine()) != null;) Console.WriteLine(Do(line));
    }

    public static void Load(bool sound)
    {
        // Engine.Step runs a scene's builder after destroying every object of the previous scene,
        // so each builder creates everything its scene needs.
        SceneManager.scenes["TitleScene"] = () =>
        {
            // A new GameController is made on every title load, carrying the sound choice.
            new GameObject("GameController").AddComponent<GameController>().SOUND_SW = sound;
            var title = WithAudio("TitleScene").AddComponent<TitleScene>();
            for (int i = 0; i < 4; i++) title.MONSTERp[i] = Prefab("MONSTER" + i, 2);
            title.PAC = Prefab("PAC");
            title.BLOCK = Prefab("BLOCK");
            title.PANEL1 = new GameObject("PANEL1");
            title.PANEL2 = new GameObject("PANEL2");
            title.t_SCORE = Text("t_SCORE");
            title.t_HISCORE = Text("t_HISCORE");
            title.mess = Text("mess");
            title.mess.text = "PUSH SPACE KEY";
            title.sound_start = Clip("sound_start");
            title.sound_game_start = Clip("sound_game_start");
        };
        SceneManager.scenes["STAGE1"] = () =>
        {
            var main = new GameObject("GameMain").AddComponent<GameMain>();
            // Index i is monster i % 4 in mode i / 4, e.g. i = 6 is MONSTER2_MODE1 tagged "2":
            // mode-1 models take their monster's number as tag, which is what touch 0 to touch 3
            // reach.
            for (int i = 0; i < 12; i++)
                main.MONSTERp[i] = new GameObject("MONSTER" + i % 4 + "_MODE" + i / 4) { tag = i < 4 ? "MONSTER" : i < 8 ? (i - 4).ToString() : "Untagged" };
            var pac = WithAudio("PACMAN");
            pac.AddComponent<Animator>();
            var pacman = pac.AddComponent<PACMAN>();
            for (int i = 0; i < 4; i++) pacman.MON_SCORE_[i] = Prefab("MON_SCORE" + i);
            for (int i = 0; i < 2; i++) pacman.FRUIT_SCORE_[i] = Prefab("FRUIT_SCORE" + i);
            pacman.sound_pac = Clip("sound_pac");
            pacman.sound_pac_BIG = Clip("sound_pac_BIG");
            pacman.sound_pac_DOWN = Clip("sound_pac_DOWN");
            pacman.sound_kowai = Clip("sound_kowai");
            pacman.sound_MONEAT = Clip("sound_MONEAT");
            // Three plain dots, two power dots and one fruit, at x = 1 to 6.
            foreach (var (tag, x) in new[] { ("DOT", 1), ("DOT", 2), ("DOT", 3), ("DOTB", 4), ("DOTB", 5), ("FRUIT", 6) })
                new GameObject(tag) { tag = tag }.transform.position = new Vector3(x, 0, 0);
        };
        SceneManager.scenes["EndingScene"] = () =>
        {
            var ending = WithAudio("EndingScene").AddComponent<EndingScene>();
            ending.PAC = Prefab("PAC");
            ending.END2 = Clip("END2");
            ending.t_SCORE = Text("t_SCORE");
            ending.t_HISCORE = Text("t_HISCORE");
        };
        // LoadScene only records the name; this frame builds the title and runs its Start methods.
        SceneManager.LoadScene("TitleScene");
        Engine.Step(FRAME);
    }

    public static string Do(string command)
    {
        // A blank line has no first word and gets the help text.
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "space": Hold(KeyCode.Space); break;
            case "esc": Hold(KeyCode.Escape); break;
            // Seconds round to whole frames, so wait 0.25 runs 15; a number that does not parse
            // gets the help text.
            case "wait" when words.Length == 2 && float.TryParse(words[1], out var seconds):
                for (int i = 0; i < Math.Round(seconds * 60); i++) Engine.Step(FRAME);
                break;
            case "touch" when words.Length == 2:
                // Contact is between the first object with a PACMAN component and the first active
                // object with the tag, followed by one frame.
                var pac = Engine.objects.FirstOrDefault(o => o.GetComponent<PACMAN>() != null);
                var other = Engine.objects.FirstOrDefault(o => o.activeSelf && o.tag == words[1]);
                if (pac == null || other == null) return "nothing tagged " + words[1] + " to touch";
                Engine.Touch(pac, other);
                Engine.Step(FRAME);
                break;
            default: return "commands: space, esc, wait SECONDS, touch TAG";
        }
        return State();
    }

    static string State()
    {
        // Disabled texts and texts on inactive objects drop out, so a hidden message is absent
        // from the state.
        var texts = Engine.objects.Select(o => o.GetComponent<TextMeshProUGUI>()).Where(t => t != null && t.enabled && t.gameObject.activeSelf);
        var state = $"{SceneManager.active} | {string.Join(", ", texts.Select(t => t.gameObject.name + " " + t.text))} | objects {Engine.objects.Count}";
        if (SceneManager.active == "STAGE1")
            state += $" | score {GameMain.score} dots {GameMain.NO_OF_DOTS} modes {string.Join(",", GameMain.MON_MODE)}";
        return state;
    }

    static void Hold(KeyCode key)
    {
        // The key is down for exactly one frame, then released.
        Input.held = key;
        Engine.Step(FRAME);
        Input.held = KeyCode.None;
    }

    static GameObject WithAudio(string name)
    {
        var gameObject = new GameObject(name);
        gameObject.AddComponent<AudioSource>();
        return gameObject;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static TextMeshProUGUI Text(string name) => new GameObject(name).AddComponent<TextMeshProUGUI>();

    // a prefab is an asset, kept out of the scene
    static GameObject Prefab(string name, int children = 0)
    {
        // Everything created from here on is taken off the engine's list, so the prefab and its
        // children get no Start or Update and survive scene changes; only Instantiate's copies
        // enter play.
        int count = Engine.objects.Count;
        var prefab = new GameObject(name);
        for (int i = 0; i < children; i++) new GameObject(name + "_" + i).transform.parent = prefab.transform;
        Engine.objects.RemoveRange(count, Engine.objects.Count - count);
        return prefab;
    }
}
