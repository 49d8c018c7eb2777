/*
 * Keeps the stage's shared state in statics and shows each monster's model for its current mode.
 * Start resets that state from the scene; Update ends the stage once, after death or the last dot,
 * saving the score, raising the high score when beaten and loading the ending three seconds later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMain : MonoBehaviour
{
    public static int NO_OF_DOTS;
    public static int score;
    public static int[] MON_MODE = new int[4];
    public static int[] MON_move_direction = new int[4];
    public static GameObject[,] MONSTER = new GameObject[3, 4];
    public static bool GET_POWERUP;
    public static bool stop;
    public static bool isDETH;
    public static bool ON_DSP_FRUIT;

    // the twelve monster models: mode 0 (normal), 1 (frightened), 2 (eaten), four monsters each
    public GameObject[] MONSTERp = new GameObject[12];

    private bool one_pass;

    // Start is called before the first frame update
    void Start()
    {
        score = GameController.SCORE;
        // One less than the dots present, so the count goes negative only on the last: five dots
        // start it at 4 and the fifth EAT_DOT gives -1.
        NO_OF_DOTS = GameObject.FindGameObjectsWithTag("DOT").Length + GameObject.FindGameObjectsWithTag("DOTB").Length - 1;
        ON_DSP_FRUIT = GameObject.FindGameObjectsWithTag("FRUIT").Length > 0;
        GET_POWERUP = false;
        stop = false;
        isDETH = false;
        one_pass = true;
        for (int i = 0; i < 4; i++)
        {
            MON_MODE[i] = 0;
            for (int mode = 0; mode < 3; mode++) MONSTER[mode, i] = MONSTERp[mode * 4 + i];
        }
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < 4; i++)
        {
            for (int mode = 0; mode < 3; mode++) MONSTER[mode, i].SetActive(MON_MODE[i] == mode);
        }

        if ((isDETH || NO_OF_DOTS < 0) && one_pass)
        {
            // Stops the ending from being scheduled again on later frames.
            one_pass = false;
            GameController.UP1_SCORE = score;
            if (score > GameController.HI_SCORE) GameController.HI_SCORE = score;
            Invoke("ENDING", 3f);
        }
    }

    public static void EAT_DOT(int x, int z)
    {
        NO_OF_DOTS--;
    }

    void ENDING()
    {
        SceneManager.LoadScene("EndingScene");
    }
}
