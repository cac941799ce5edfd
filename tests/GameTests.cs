/*
 * Drives the game through the engine's frame loop and checks menu, movement, eating, death and
 * end-screen behaviour. Each test's constructor registers the scenes afresh. Load queues a scene
 * and runs two zero-length frames: the first builds it and sends Awake, and the second sends Start
 * and Update. Helpers then move objects or invoke buttons and run one more frame so that triggers
 * fire. Engine state is static and PlayerPrefs persists to PlayerPrefs.txt, so tests run one at a
 * time and set every pref they read.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    private static readonly Vector3 OffBoard = new Vector3(100, 100, 0);

    public GameTests()
    {
        Scenes.Register();
    }

    private static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame(0);
        Engine.Frame(0);
    }

    private static Snake StartGame(int players, int sound)
    {
        PlayerPrefs.SetInt("players", players);
        PlayerPrefs.SetInt("SoundState", sound);
        Load("GameScene");
        // Parks the food far off so that its random spawn cannot land on the head and score.
        GameObject.Find("food").transform.position = new Vector3(-100, -100, 0);
        return GameObject.Find("head").GetComponent<Snake>();
    }

    private static void Move(Snake snake, params KeyCode[] keys)
    {
        // Advances time by exactly MoveTime, which the asserts treat as one step.
        Engine.Frame(snake.MoveTime, keys);
    }

    private static void Eat(Snake snake)
    {
        GameObject.Find("food").transform.position = snake.transform.position;
        // A zero-length frame only checks overlaps, so the head meets the food without moving.
        Engine.Frame(0);
    }

    private static void Die(Snake snake)
    {
        // borderRight is centred at (40, 10), so the head lands inside it.
        snake.transform.position = GameObject.Find("borderRight").transform.position;
        Engine.Frame(0);
    }

    private static void Click(string button)
    {
        GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
        Engine.Frame(0);
    }

    private static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    private static string SoundSprite()
    {
        return GameObject.Find("Sound").GetComponent<Button>().image.sprite.name;
    }

    private static GameObject[] Named(string name)
    {
        // Objects made outside a scene build are unlisted, so the templates are not counted.
        return Object.FindObjectsOfType<Collider2D>().Select(c => c.gameObject).Where(o => o.name == name).ToArray();
    }

    [Fact]
    public void OnePlayerStartsGameWithOneSnake()
    {
        Load("MenuScene");
        Click("1 Player");
        Assert.Equal(1, PlayerPrefs.GetInt("players"));
        Assert.NotNull(GameObject.Find("head"));
        Assert.Null(GameObject.Find("head_player2"));
        Assert.Null(GameObject.Find("Score2Text"));
    }

    [Fact]
    public void TwoPlayersStartsGameWithBothSnakes()
    {
        Load("MenuScene");
        Click("2 Players");
        Assert.Equal(2, PlayerPrefs.GetInt("players"));
        Assert.NotNull(GameObject.Find("head"));
        Assert.NotNull(GameObject.Find("head_player2"));
        Assert.NotNull(GameObject.Find("Score2Text"));
    }

    [Fact]
    public void SoundToggleFlipsSpriteAndKeepsState()
    {
        PlayerPrefs.SetInt("SoundState", 0);
        Load("MenuScene");
        Assert.Equal("SoundOn", SoundSprite());
        Click("Sound");
        Assert.Equal("SoundOff", SoundSprite());
        // SetInt writes the file at once, so the state is on disk before the reload.
        Assert.Contains("SoundState=1", File.ReadAllLines("PlayerPrefs.txt"));
        Load("MenuScene");
        Assert.Equal("SoundOff", SoundSprite());
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        var log = new StringWriter();
        var error = System.Console.Error;
        // Debug.Log writes to standard error, so the message is captured here.
        System.Console.SetError(log);
        Load("MenuScene");
        Click("Quit");
        System.Console.SetError(error);
        Assert.True(Application.hasQuit);
        Assert.Contains("The application has quit.", log.ToString());
    }

    [Fact]
    public void SpaceStartsTheSnakeMoving()
    {
        var snake = StartGame(1, 1);
        var start = snake.transform.position;
        Move(snake);
        Move(snake);
        Assert.Equal(start, snake.transform.position);
        Assert.NotNull(GameObject.Find("Text"));
        Move(snake, KeyCode.Space);
        Assert.Null(GameObject.Find("Text"));
        // The frame that reads Space already takes the first step right.
        Assert.Equal(start + Vector2.right, snake.transform.position);
        Move(snake);
        Assert.Equal(start + Vector2.right + Vector2.right, snake.transform.position);
    }

    [Fact]
    public void SnakesSteerButNeverTurnStraightBack()
    {
        var snake = StartGame(2, 1);
        var head2 = GameObject.Find("head_player2").transform;
        Move(snake, KeyCode.Space);
        var one = snake.transform.position;
        var two = head2.position;
        // LeftArrow is straight back for player 1, who moves right, and D is straight back for
        // player 2, who moves left, so both are ignored.
        Move(snake, KeyCode.LeftArrow, KeyCode.D);
        Assert.Equal(one + Vector2.right, snake.transform.position);
        Assert.Equal(two + Vector2.left, head2.position);
        Move(snake, KeyCode.UpArrow, KeyCode.S);
        Assert.Equal(one + Vector2.right + Vector2.up, snake.transform.position);
        // -Vector2.up is one cell down, from the S key.
        Assert.Equal(two + Vector2.left + -Vector2.up, head2.position);
    }

    [Fact]
    public void EatingScoresRespawnsFoodSpawnsWallAndGrowsTail()
    {
        var snake = StartGame(1, 0);
        snake.transform.position = OffBoard;
        // The food sits one cell right of the head, so the Space frame's step eats it.
        GameObject.Find("food").transform.position = OffBoard + Vector2.right;
        Move(snake, KeyCode.Space);
        Assert.Equal("1", Text("Score1Text"));
        Assert.Same(snake.Food, snake.GetComponent<AudioSource>().clip);
        Assert.Empty(Named("tail"));
        Move(snake);
        // The tail appears one step after the meal, on the head's previous cell: the head goes
        // from OffBoard+1 to OffBoard+2, leaving the tail at OffBoard+1.
        Assert.Equal(OffBoard + Vector2.right, Assert.Single(Named("tail")).transform.position);
        Move(snake);
        Assert.Equal(OffBoard + Vector2.right + Vector2.right, Assert.Single(Named("tail")).transform.position);

        // Repeated because placement is random. With the top border at y 3 and the right one at x
        // 4, every run must put the one wall at (2, 1) and the food on the head's cell.
        for (int i = 0; i < 10; i++)
        {
            snake = StartGame(1, 1);
            GameObject.Find("borderTop").transform.position = new Vector3(0, 3, 0);
            GameObject.Find("borderRight").transform.position = new Vector3(4, 0, 0);
            snake.transform.position = new Vector3(1, 1, 0);
            Eat(snake);
            Assert.Equal(new Vector3(2, 1, 0), Assert.Single(Named("wall")).transform.position);
            Assert.Equal(snake.transform.position, Assert.Single(Named("food")).transform.position);
        }
    }

    [Fact]
    public void DyingStoresScoresRaisesHighscoreAndEnds()
    {
        PlayerPrefs.SetInt("highscore", 0);
        var snake = StartGame(1, 0);
        var source = snake.GetComponent<AudioSource>();
        snake.transform.position = OffBoard;
        Eat(snake);
        Die(snake);
        Assert.Same(snake.Death, source.clip);
        Assert.Equal(1, PlayerPrefs.GetInt("score1"));
        Assert.Equal(1, PlayerPrefs.GetInt("highscore"));
        Assert.NotNull(GameObject.Find("ShowScore"));
    }

    [Fact]
    public void EndScreenShowsScoreAndHighscoreForOnePlayer()
    {
        PlayerPrefs.SetInt("players", 1);
        PlayerPrefs.SetInt("score1", 3);
        PlayerPrefs.SetInt("highscore", 5);
        Load("EndScene");
        Assert.Equal("3", Text("score"));
        Assert.Equal("5", Text("highscore"));
        Assert.Null(GameObject.Find("player1wins"));
        Assert.Null(GameObject.Find("player2wins"));
        Assert.Null(GameObject.Find("draw"));
    }

    [Fact]
    public void SpawnFoodSpawnsOneFoodInsideItsBorders()
    {
        // Made outside a build, this template stays unlisted, so Named sees only the spawned copy.
        var food = new GameObject("food");
        food.AddComponent<Collider2D>();
        Engine.AddScene("SpawnFoodScene", () =>
        {
            var spawner = new GameObject("spawner").AddComponent<SpawnFood>();
            spawner.foodPrefab = food;
            spawner.borderTop = new GameObject("borderTop") { transform = { position = new Vector3(5, 10, 0) } }.transform;
            spawner.borderBottom = new GameObject("borderBottom").transform;
            spawner.borderLeft = new GameObject("borderLeft").transform;
            spawner.borderRight = new GameObject("borderRight") { transform = { position = new Vector3(10, 5, 0) } }.transform;
        });
        Load("SpawnFoodScene");
        var position = Assert.Single(Named("food")).transform.position;
        // The top border is at y 10 and the right one at x 10, with bottom and left at the origin,
        // so the food must land within 1..9 on both axes.
        Assert.InRange(position.x, 1, 9);
        Assert.InRange(position.y, 1, 9);
    }

    [Fact]
    public void WallsPerFoodRiseEveryInterval()
    {
        var snake = StartGame(1, 1);
        snake.transform.position = OffBoard;
        // Select is lazy: each Eat runs once, in order, when ToArray enumerates it.
        var walls = Enumerable.Range(0, 4).Select(_ => { Eat(snake); return Named("wall").Length; });
        Assert.Equal(new[] { 1, 2, 3, 5 }, walls.ToArray());
    }

    [Fact]
    public void HighscoreKeptWhenNotBeatenAndUntouchedByTwoPlayers()
    {
        PlayerPrefs.SetInt("highscore", 5);
        // A score of 0 does not beat 5.
        Die(StartGame(1, 1));
        Assert.Equal(5, PlayerPrefs.GetInt("highscore"));

        PlayerPrefs.SetInt("highscore", 0);
        // In two-player games the scores are stored but the highscore stays unchanged.
        var snake = StartGame(2, 1);
        snake.transform.position = OffBoard;
        Eat(snake);
        Die(snake);
        Assert.Equal(1, PlayerPrefs.GetInt("score1"));
        Assert.Equal(0, PlayerPrefs.GetInt("score2"));
        Assert.Equal(0, PlayerPrefs.GetInt("highscore"));
    }

    [Theory]
    [InlineData(2, 1, "player1wins")]
    [InlineData(1, 2, "player2wins")]
    [InlineData(1, 1, "draw")]
    public void EndScreenNamesTheTwoPlayerOutcome(int score1, int score2, string shown)
    {
        PlayerPrefs.SetInt("players", 2);
        PlayerPrefs.SetInt("score1", score1);
        PlayerPrefs.SetInt("score2", score2);
        Load("EndScene");
        Assert.Null(GameObject.Find("score"));
        // Exactly one of the three outcome labels may be active.
        Assert.Equal(shown, new[] { "player1wins", "player2wins", "draw" }.Single(n => GameObject.Find(n) != null));
    }

    [Fact]
    public void NoClipPlaysWithSoundOff()
    {
        var snake = StartGame(1, 1);
        snake.transform.position = OffBoard;
        Eat(snake);
        Move(snake, KeyCode.Space);
        Die(snake);
        // SoundState 1 means sound off, as the toggle test shows: state 0 shows SoundOn, and
        // clicking writes 1 and shows SoundOff.
        Assert.Null(snake.GetComponent<AudioSource>().clip);
    }
}
