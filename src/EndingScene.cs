/*
 * Shows the final score and high score from GameController's static fields, plays a closing clip
 * if sound is on, and spawns one PAC turned 90 degrees about the vertical axis. The first Space
 * press stops the sound and loads TitleScene one second later; Escape quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class EndingScene : MonoBehaviour
{
    public GameObject PAC;
    
    private bool SOUND_SW;
    /// <summary>
    /// Cleared on the first Space press, so holding the key cannot queue ENDING2 again on later
    /// frames.
    /// </summary>
    private bool one_pass;
    
    public TextMeshProUGUI  t_SCORE;
    public TextMeshProUGUI  t_HISCORE;
    public AudioClip END2;
    private AudioSource audioSource;


    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.volume = 0.3f;

        SOUND_SW = GameController.SOUND_SWITCH;

        // D6 pads to six digits, so 1234 shows as 001234.
        t_SCORE.text = GameController.UP1_SCORE.ToString("D6");
        t_HISCORE.text = GameController.HI_SCORE.ToString("D6");
        one_pass = true;
        if (SOUND_SW) { audioSource.PlayOneShot(END2); }

        Vector3 PACPOS = new Vector3(0.0f, -0.4f, -6.0f);
        Instantiate(PAC, PACPOS, Quaternion.identity).transform.rotation = Quaternion.Euler(0, 90, 0);

    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) { Application.Quit(); }
        if (Input.GetKey(KeyCode.Space) && one_pass)
        {
            one_pass = false;
            if (SOUND_SW) {audioSource.Stop();}
            Invoke("ENDING2", 1.0f);
            
        }

    }

    private void ENDING2(){ SceneManager.LoadScene("TitleScene"); }
}
