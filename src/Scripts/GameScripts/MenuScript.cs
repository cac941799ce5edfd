/*
 * Runs the main menu. The two start buttons store 1 or 2 under the "players" pref before loading
 * GameScene. The sound toggle flips a stored flag and swaps its icon to match.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuScript : MonoBehaviour
{ 
    public Button player;
    public Button players;
    public Button QuitButton;
    public Button SoundToggle;
    public Sprite SoundOn;
    public Sprite SoundOff;
    private bool SoundState;
    // Start is called before the first frame update
    void Start()
    {
        // A stored 0 means sound on, and GetInt returns 0 for a key that was never set, so sound
        // starts on by default.
        if (PlayerPrefs.GetInt("SoundState") == 0)
        {
            SoundToggle.image.sprite = SoundOn;
            SoundState = true;
        }
        else
        {
            SoundToggle.image.sprite = SoundOff;
            SoundState = false;
        }

        player.onClick.AddListener(OnStartButtonClick);
        players.onClick.AddListener(OnPlayersClick);
        QuitButton.onClick.AddListener(OnQuitButtonClick);
        SoundToggle.onClick.AddListener(OnSoundToggleClick);
    }

    public void OnStartButtonClick()
    {
        PlayerPrefs.SetInt("players", 1);
        SceneManager.LoadScene("GameScene");
        
    }

    public void OnPlayersClick()
    {
        PlayerPrefs.SetInt("players", 2);
        SceneManager.LoadScene("GameScene");
    }

    public void OnQuitButtonClick()
    {
        Application.Quit();
        Debug.Log("The application has quit.");

    }


    public void OnSoundToggleClick()
    {
        // The flag is flipped before saving, so the saved value and the sprite match the new
        // state: true stores 0 and false stores 1.
        SoundState = !SoundState;
        if (SoundState)
        {
            PlayerPrefs.SetInt("SoundState", 0);
            SoundToggle.image.sprite = SoundOn;
        }


        else
        {
            PlayerPrefs.SetInt("SoundState", 1);
            SoundToggle.image.sprite = SoundOff;
        }
           
    }
}
