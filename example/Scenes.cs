/*
 * Builds the game's scenes for the engine. Register makes the food, wall and tail templates and
 * records one builder per scene name. Each builder creates its scene's objects and fills the
 * script fields an inspector would set. The templates are made outside any build, so the engine
 * does not list them as scene objects, and Register must run before a scene loads because the
 * builders read them. The board spans 0..Width by 0..Height, with kill_trigger borders on its
 * edges.
 */
using UnityEngine;
using UnityEngine.UI;

// The editor's part: builds the three scenes the scripts load, with their objects and inspector values.
public static class Scenes
{
    /// <summary>
    /// Borders sit on x 0 and 40 and on y 0 and 20, leaving cells 1..39 by 1..19 inside.
    /// </summary>
    public const int Width = 40;
    public const int Height = 20;
    private static GameObject food;
    private static GameObject wall;
    private static GameObject tail;

    public static void Register()
    {
        food = Prefab("food", "food");
        wall = Prefab("wall", "kill_trigger");
        tail = Prefab("tail", "kill_trigger");
        Engine.AddScene("MenuScene", BuildMenu);
        Engine.AddScene("GameScene", BuildGame);
        Engine.AddScene("EndScene", BuildEnd);
    }

    private static GameObject Prefab(string name, string tag)
    {
        var prefab = new GameObject(name) { tag = tag };
        prefab.AddComponent<Collider2D>();
        return prefab;
    }

    private static void BuildMenu()
    {
        var menu = new GameObject("Menu").AddComponent<MenuScript>();
        menu.player = NewButton("1 Player");
        menu.players = NewButton("2 Players");
        menu.QuitButton = NewButton("Quit");
        menu.SoundToggle = NewButton("Sound");
        menu.SoundOn = new Sprite { name = "SoundOn" };
        menu.SoundOff = new Sprite { name = "SoundOff" };
    }

    /// <summary>
    /// Button.image looks up this Image; without it, Program.Draw would fail on image.sprite.
    /// </summary>
    private static Button NewButton(string name)
    {
        var button = new GameObject(name);
        button.AddComponent<Image>();
        return button.AddComponent<Button>();
    }

    private static void BuildGame()
    {
        // Order matters because Head reads top, bottom, left and right by index. Each border is
        // centred on its edge and is one cell longer than it; the top one at (20, 20), 41 wide,
        // spans x -0.5 to 40.5.
        var borders = new[]
        {
            Border("borderTop", Width / 2, Height, Width + 1, 1),
            Border("borderBottom", Width / 2, 0, Width + 1, 1),
            Border("borderLeft", 0, Height / 2, 1, Height + 1),
            Border("borderRight", Width, Height / 2, 1, Height + 1),
        };
        Label("Score1Label", "Score 1:");
        var score1 = Label("Score1Text", "0");
        var score2Label = Label("Score2Label", "Score 2:");
        var score2 = Label("Score2Text", "0");
        var prompt = Label("Text", "Press space to start");
        Head<Snake>("head", 5, 14, score1, borders);
        Head<Snake_player2>("head_player2", Width - 5, 6, score2, borders);
        var start = new GameObject("SpaceStart").AddComponent<SpaceStart>();
        start.Text = prompt.gameObject;
        start.Score2Label = score2Label.gameObject;
        start.Score2Text = score2.gameObject;
    }

    private static Transform Border(string name, int x, int y, int width, int height)
    {
        var border = new GameObject(name) { tag = "kill_trigger" };
        border.transform.position = new Vector3(x, y, 0);
        border.AddComponent<Collider2D>().size = new Vector2(width, height);
        return border.transform;
    }

    /// <summary>
    /// dynamic lets one method fill the fields of both snake types by name; a misnamed field fails
    /// only at run time, with a RuntimeBinderException.
    /// </summary>
    private static void Head<T>(string name, int x, int y, Text score, Transform[] borders) where T : MonoBehaviour, new()
    {
        var head = new GameObject(name);
        head.transform.position = new Vector3(x, y, 0);
        head.AddComponent<AudioSource>();
        head.AddComponent<Collider2D>();
        dynamic snake = head.AddComponent<T>();
        // The tests expect wall totals of 1, 2, 3 and 5 after four meals with this interval of 3.
        snake.MoveTime = 0.15f;
        snake.WallCountIncreaseInterval = 3;
        snake.WallPrefab = wall;
        snake.FoodPrefab = food;
        snake.tailPrefab = tail;
        snake.txt = score;
        snake.borderTop = borders[0];
        snake.borderBottom = borders[1];
        snake.borderLeft = borders[2];
        snake.borderRight = borders[3];
        snake.Food = new AudioClip { name = "Food" };
        snake.Death = new AudioClip { name = "Death" };
        snake.Movement = new AudioClip { name = "Movement" };
    }

    private static void BuildEnd()
    {
        var show = new GameObject("ShowScore").AddComponent<ShowScore>();
        // The score labels are children of player1, so deactivating player1 hides them all through
        // activeInHierarchy.
        show.player1 = new GameObject("player1");
        Label("ScoreLabel", "Score:", show.player1);
        show.score = Label("score", "", show.player1);
        Label("HighscoreLabel", "High score:", show.player1);
        show.highscore = Label("highscore", "", show.player1);
        show.player1wins = Label("player1wins", "Player 1 wins").gameObject;
        show.player2wins = Label("player2wins", "Player 2 wins").gameObject;
        show.draw = Label("draw", "Draw").gameObject;
    }

    private static Text Label(string name, string text, GameObject parent = null)
    {
        var label = new GameObject(name).AddComponent<Text>();
        label.text = text;
        label.transform.parent = parent?.transform;
        return label;
    }
}
