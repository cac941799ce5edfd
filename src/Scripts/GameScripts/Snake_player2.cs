/*
 * Drives the second snake with W, A, S and D, starting leftward and stepping on its own MoveTime
 * timer. It uses the same tail shifting and wall growth as Snake but plays no movement sound. When
 * it eats, food removal and respawn go through player one's Snake, whose SpawnFood checks both
 * wall sets. On death it writes both scores before loading EndScene. Its wall points and food
 * count are exposed by index and count for Snake to read.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Snake_player2 : MonoBehaviour
{

    /// <summary>
    /// These parallel lists hold this snake's wall points. Snake reads them through RequestCoordsX
    /// and RequestCoordsY, with RequestWallCount as the bound.
    /// </summary>
    List<int> wall_coord_x = new List<int>();
    List<int> wall_coord_y = new List<int>();
    public float MoveTime;
    public int WallCountIncreaseInterval;
    Vector2 dir = Vector2.left;
    List<Transform> tail = new List<Transform>();
    private Vector2 last_dir;
    private int food_count;
    private int walls_to_spawn = 1;
    private int wall_count;
    public GameObject WallPrefab;
    public GameObject FoodPrefab;
    public Text txt;
    public Transform borderTop;
    public Transform borderBottom;
    public Transform borderLeft;
    public Transform borderRight;
    Snake snake;
    GameObject Player;

    private AudioSource source;
    public AudioClip Food;
    public AudioClip Death;
    public AudioClip Movement;


    bool ate = false;
    public GameObject tailPrefab;
    void Start()
    {
        source = GetComponent<AudioSource>();
    }

    void Awake()
    {
        // Requires a scene object named "head" that carries a Snake component.
        Player = GameObject.Find("head");
        snake = Player.GetComponent<Snake>();
    }

    public void StartMoving()
    {
        InvokeRepeating("Move", MoveTime, MoveTime);
    }

    // Update is called once per frame
    void Update()
    {
        // This uses the same reversal guard against last_dir as player one. When several keys are
        // held, D wins over S, then A, then W.
        if (Input.GetKey(KeyCode.D) && last_dir != -Vector2.right)
        {
            dir = Vector2.right;
        }
        else if (Input.GetKey(KeyCode.S) && last_dir != Vector2.up)
        {
            dir = -Vector2.up;
        }
        else if (Input.GetKey(KeyCode.A) && last_dir != Vector2.right)
        {
            dir = -Vector2.right;
        }
        else if (Input.GetKey(KeyCode.W) && last_dir != -Vector2.up)
        {
            dir = Vector2.up;
        }
    }

    void Move()
    {
        
        // As in Snake, the last segment jumps into the cell the head just left and moves to the
        // list front, or a new segment is added there after eating.
        Vector2 last_head_pos = transform.position;
        

        transform.Translate(dir);
        last_dir = dir;
        if (ate)
        {
            GameObject tail_instance = Instantiate(tailPrefab, last_head_pos, Quaternion.identity);
            tail.Insert(0, tail_instance.transform);
            ate = false;
        }
        else if (tail.Count > 0)
        {
            tail.Last().position = last_head_pos;
            tail.Insert(0, tail.Last());
            tail.RemoveAt(tail.Count - 1);
        }
    }

    private void SpawnWall()
    {
        for (int i = 0; i < walls_to_spawn; i++)
        {
            int x = (int)Random.Range(borderLeft.position.x + 1, borderRight.position.x - 1);
            int y = (int)Random.Range(borderBottom.position.y + 1, borderTop.position.y - 1);
            // Points on either head are rejected, and the loop retries by undoing the increment.
            if ((Vector2)transform.position == new Vector2(x, y) || (Vector2)snake.transform.position == new Vector2(x, y))
            {
                i--;
                continue;
            }
            Instantiate(WallPrefab, new Vector2(x, y), Quaternion.identity);
            wall_coord_x.Insert(wall_count, x);
            wall_coord_y.Insert(wall_count, y);
            wall_count++;
        }
        // The same growth rule applies: walls per food rise by one whenever the food count is a
        // multiple of WallCountIncreaseInterval.
        if (food_count % WallCountIncreaseInterval == 0)
        {
            walls_to_spawn++;
        }
    }

    public void SpawnFood()
    {

        bool CoordsOk = true;
        int x = (int)Random.Range(borderLeft.position.x + 1, borderRight.position.x - 1);
        int y = (int)Random.Range(borderBottom.position.y + 1, borderTop.position.y - 1);

        // Only this snake's own walls are checked here, and a match leads to a fresh draw by
        // recursion.
        for (int i = 0; i < wall_count; i++)
        {
            if (wall_coord_x[i] == x && wall_coord_y[i] == y)
            {
                CoordsOk = false;
            }
        }
        if (CoordsOk)
        {
            Instantiate(FoodPrefab, new Vector2(x, y), Quaternion.identity);
        }

        else
        {
            SpawnFood();
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "food")
        {

            if (PlayerPrefs.GetInt("SoundState") == 0)
            {
                source.clip = Food;
                source.Play();
            }
            ate = true;
            food_count++;

            SetScore(food_count);
            // Both removal and the replacement food go through player one's Snake, so the new food
            // avoids both snakes' walls.
            snake.FoodEaten(coll);


            SpawnWall();
            snake.SpawnFood();
            Debug.Log("The player has acquired food.");
        }
        else if (coll.gameObject.tag == "kill_trigger")
        {
            if (PlayerPrefs.GetInt("SoundState") == 0)
            {
                source.clip = Death;
                source.Play();
            }
            // Both scores are saved from here, with score1 taken from player one's snake so
            // EndScene can compare them. No high score is written.
            PlayerPrefs.SetInt("score2", food_count);
            PlayerPrefs.SetInt("score1", snake.RequestScore());
            Debug.Log("The player has collided.");
            CancelInvoke("Move");

            SceneManager.LoadScene("EndScene");
        }

    }
    public void SetScore(int Score)
    {
        txt.GetComponent<Text>().text = Score.ToString();
    }
    /// <summary>
    /// The index must be below RequestWallCount(), or the List indexer throws.
    /// </summary>
    public int RequestCoordsX(int index)
    {
        return wall_coord_x[index];
    }
    public int RequestCoordsY(int index)
    {
        return wall_coord_y[index];

    }
    public int RequestWallCount()
    {
        return wall_count;
    }

    public int RequestScore()
    {
        return food_count;
    }
}
