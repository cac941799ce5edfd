/*
 * Holds the game scene until space is pressed. On load it sets up the second snake and its score
 * labels for the stored player count and zeroes both saved scores. The first space press hides the
 * prompt and starts each active snake's timer.
 */
using UnityEngine;

public class SpaceStart : MonoBehaviour
{
    public GameObject Text;
    public GameObject Score2Label;
    public GameObject Score2Text;
    bool CanStart = true;
    Snake snake;
    GameObject Snake;
    Snake_player2 snake2;
    GameObject Player2;

    void Awake()
    {
        Snake = GameObject.Find("head");
        // Both heads are looked up before any SetActive(false), because GameObject.Find does not
        // return inactive objects.
        Player2 = GameObject.Find("head_player2");
        snake = Snake.GetComponent<Snake>();
        if (PlayerPrefs.GetInt("players") == 2)
        {

            Player2.SetActive(true);
            snake2 = Player2.GetComponent<Snake_player2>();
        }
        else
        {
            Player2.SetActive(false);
            Score2Label.SetActive(false);
            Score2Text.SetActive(false);
        }

        PlayerPrefs.SetInt("score1", 0);
        PlayerPrefs.SetInt("score2", 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("space") && CanStart)
        {
             Text.SetActive(false);
             snake.StartMoving();
            
            if(PlayerPrefs.GetInt("players") == 2)
            {
                snake2.StartMoving();
            }
            // Clearing the flag means later space presses can't start a second repeating Move.
            CanStart = false;
            
        }
    }
}
