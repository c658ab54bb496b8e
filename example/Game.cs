// The host: does Unity's part for the game's scripts. It builds the two scenes in code, runs the frames
// and feeds them the commands typed on standard input, one a line, printing a status line after each.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Game
{
    public static void Main()
    {
        // Fixes number parsing and formatting to the invariant culture, so "axis 0.5", "wait 1.5"
        // and the status line use a dot as the decimal separator whatever the machine's settings.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Register();
        Run(Console.In);
    }

    /// <summary>
    /// Build actions by scene index: 0 is the title, a lone object carrying StartGame, and 1 is
    /// Level. SceneManager.LoadScene only stores the index, and the next Engine.Frame clears the
    /// world and runs the matching action at its end.
    /// </summary>
    public static void Register() => Engine.scenes = new Action[] { () => new GameObject("Titolo").AddComponent<StartGame>(), Level };

    public static void Run(TextReader input)
    {
        SceneManager.LoadScene(0);
        Engine.Frame();
        Console.WriteLine(Status());
        // Stops at end of input, or as soon as a script has set Engine.quit, so commands after a
        // quit are never read.
        for (string line; !Engine.quit && (line = input.ReadLine()) != null;)
        {
            // A blank line yields no words and prints nothing, not even a status line.
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            // Any failure, such as a missing argument, an unparsable number or an unknown name,
            // lands in the catch. For "call" the reflection wraps the script's exception, so its
            // inner message is printed. The status line still follows.
            try
            {
                switch (w[0])
                {
                    // The key goes into Engine.pressed, and this frame moves it to the down set,
                    // so Input.GetKeyDown sees it for this single frame only.
                    case "key": Engine.Press(Enum.Parse<KeyCode>(w[1])); Engine.Frame(); break;
                    // Only stores the value, which holds for every later frame until the next axis
                    // command; no frame runs here.
                    case "axis": Engine.axis = float.Parse(w[1]); break;
                    // Sends OnMouseDown straight to the named live object, without a frame. A name
                    // no live object has gives null, which throws inside Click.
                    case "click": Engine.Click(GameObject.Find(w[1])); break;
                    case "wait":
                        // Seconds become whole frames at the fixed frame time: "wait 1" runs 60
                        // frames, "wait 0.1" runs 6, and "wait 0.005" rounds to 0 and runs none.
                        for (int i = (int)Math.Round(float.Parse(w[1]) / Time.deltaTime); i > 0 && !Engine.quit; i--) Engine.Frame();
                        break;
                    case "call":
                        // Looks up a public GameManager method by name and converts the following
                        // words to its parameter types in order, so "call loadTips 3 1" passes 3
                        // and 1. Extra words are ignored.
                        var m = typeof(GameManager).GetMethod(w[1]);
                        m.Invoke(Object.FindObjectOfType<GameManager>(),
                            m.GetParameters().Select((p, i) => Convert.ChangeType(w[i + 2], p.ParameterType)).ToArray());
                        break;
                    default: Console.WriteLine("comandi: key Space|Escape, axis V, click NOME, wait S, call METODO [ARG...]"); continue;
                }
            }
            catch (Exception e) { Console.WriteLine("errore: " + (e.InnerException ?? e).Message); }
            Console.WriteLine(Status());
        }
    }

    /// <summary>
    /// One line of state: the time, then either a title notice or the ghost, the demon and each
    /// body with its position (a star marks a body that can move), the GameManager flags, the
    /// active panels with the tip text, the time bar fill and the playing sounds.
    /// </summary>
    static string Status()
    {
        var s = $"t={Time.time:0.00}";
        var gm = Object.FindObjectOfType<GameManager>();
        if (gm == null) return s + " titolo (key Space per giocare)";
        var actors = new Component[] { Object.FindObjectOfType<GhostSwitcher>(), Object.FindObjectOfType<AIManager>() };
        foreach (var a in actors.Concat(Object.FindObjectsOfType<Utente>()))
            s += $" {a.gameObject.name}{(a is Utente u && u.canMove ? "*" : "")}({a.transform.position.x:0.00},{a.transform.position.y:0.00})";
        s += $" pause={gm.pause} dead={gm.dead} won={gm.won} pannelli=[";
        foreach (var p in new[] { gm.pauseMenu, gm.gameOver, gm.youWon, gm.tips }.Where(p => p.activeSelf))
            s += " " + p.name + (p == gm.tips ? $" \"{gm.tipsText.GetComponent<Text>().text}\"" : "");
        var playing = Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying).Select(a => a.gameObject.name);
        // The level holds a single Image, the time bar, so the first one found is it.
        return s + $" ] barra={Object.FindObjectOfType<Image>().fillAmount:0.00} suoni=[{string.Join(" ", playing)}]";
    }

    /// <summary>
    /// The position is set directly and the parent link is added afterwards. Callers therefore give
    /// a child its parent's coordinates themselves.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null)
    {
        var g = new GameObject(name);
        g.transform.position = new Vector3(x, y, 0);
        if (parent != null) g.transform.parent = parent.transform;
        return g;
    }

    static Collider2D Box(GameObject g, bool trigger = false)
    {
        var c = g.AddComponent<Collider2D>();
        c.isTrigger = trigger;
        return c;
    }

    /// <summary>
    /// A possessable body: a rigidbody and a solid box so physics moves and blocks it, a Utente
    /// with speed 2 tied to the shared time bar, and a child holding the Animator and
    /// SpriteRenderer, which the tests reach through GetComponentInChildren.
    /// </summary>
    static GameObject Body(string name, float x, float y, Image timeBar)
    {
        var g = Make(name, x, y);
        g.AddComponent<Rigidbody2D>();
        Box(g);
        var u = g.AddComponent<Utente>();
        u.speedMovement = 2;
        u.timeBar = timeBar.gameObject;
        var sprite = Make(name + "Anim", x, y, g);
        sprite.AddComponent<Animator>();
        sprite.AddComponent<SpriteRenderer>();
        return g;
    }

    /// <summary>
    /// A room is a trigger 30 wide and 2 tall laid across one floor. RoomName holds the name of
    /// that floor's music object, and idstanza holds its number.
    /// </summary>
    static void Room(string name, float y, string music, int id)
    {
        var g = Make(name, 0, y);
        Box(g, true).size = new Vector2(30, 2);
        g.AddComponent<Room>().RoomName = music;
        g.AddComponent<PlayerTrigger>().idstanza = id;
    }

    // Scene 1, the level: the ground floor at y 0, the first floor at y 5.
    static void Level()
    {
        var gm = Make("GameManager").AddComponent<GameManager>();
        var menu = Make("PauseMenu").AddComponent<Pause>();
        menu._continue = Make("Continua", 0, 0, menu.gameObject);
        menu._restart = Make("Ricomincia", 0, 0, menu.gameObject);
        menu._exit = Make("Esci", 0, 0, menu.gameObject);
        gm.pauseMenu = menu.gameObject;
        gm.gameOver = Make("GameOver");
        gm.youWon = Make("YouWon");
        gm.tips = Make("Tips");
        gm.tipsText = Make("TipsText", 0, 0, gm.tips);
        gm.tipsText.AddComponent<Text>();
        // Both step arrays hold ground-floor points: x -1 for the first step, x -6 and 6 for the
        // second.
        gm.firstStep = new[] { Make("FirstStep", -1) };
        gm.secondStep = new[] { Make("SecondStep1", -6), Make("SecondStep2", 6) };
        foreach (var sound in "Passi Possessione AscensoreChiudi AscensoreApri MusicaTerra MusicaPrimo".Split(' '))
            Make(sound).AddComponent<AudioSource>();
        var timeBar = Make("TimeBar").AddComponent<Image>();

        // Tagged Player, with a trigger box so it passes through solid bodies, while its rigidbody
        // still makes the physics report its contacts.
        var ghost = Make("Fantasma");
        ghost.tag = "Player";
        Box(ghost, true);
        ghost.AddComponent<Rigidbody2D>();
        var switcher = ghost.AddComponent<GhostSwitcher>();
        switcher.speedSwitch = 0.2f;
        switcher.range = 0.5f;
        switcher.tolerance = 0.5f;
        switcher.raggio_visivo = 10;
        switcher.anim = Make("FantasmaAnim", 0, 0, ghost).AddComponent<Animator>();

        // Claire stands beyond the solid door: she is at x -12 and the door at -9, so a body
        // walking left from the director's x -4 is held at the door until the door is gone.
        Box(Make("Claire", -12)).gameObject.AddComponent<Claire>();
        var door = Box(Make("Porta", -9)).gameObject;
        var key = Body("Direttore", -4, 0, timeBar).AddComponent<Chiave>();
        key.length = 1;
        key.ChiavePorta = door;
        Body("Elettricista", 3, 0, timeBar).AddComponent<Elettricista>().length = 1;
        Box(Make("Quadro", 6)).gameObject.tag = "Riparabile";
        var below = Make("AscensoreSotto", 10);

        var above = Make("AscensoreSopra", 10, 5);
        Body("Guardia", 2, 5, timeBar).AddComponent<Opener>();
        Box(Make("Cancello", -2, 5)).gameObject.tag = "Locked";
        var demon = Make("Demone", -8, 5);
        var ai = demon.AddComponent<AIManager>();
        ai.points = new[] { Make("Punto1", -8, 5), Make("Punto2", -5, 5) };
        ai.time = 8;
        ai.minDistance = 4;
        ai.speedMovement = 0.01f;
        Box(demon, true);
        demon.AddComponent<Rigidbody2D>();

        var lift = Make("Ascensore").AddComponent<Ascensore>();
        lift.sopra = above;
        lift.sotto = below;
        foreach (var landing in new[] { below, above })
        {
            landing.AddComponent<Animator>();
            landing.AddComponent<AscensoreTrigger>().manager = lift;
            Make(landing.name + "Sprite", 10, landing.transform.position.y, landing).AddComponent<SpriteRenderer>();
            // Each landing gets a solid box shifted right, with its centre at 10 + 1.5 = 11.5, so
            // it spans x 11 to 12 on its floor.
            Box(landing).offset = new Vector2(1.5f, 0);
        }

        // Room 0 is the ground floor, room 1 the first floor, each with its own music.
        Room("Terra", 0, "MusicaTerra", 0);
        Room("Primo", 5, "MusicaPrimo", 1);
    }
}
