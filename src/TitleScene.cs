/*
 * Runs the title screen. It shows the last and high scores, blinks a prompt and lines up the
 * player and four monsters. Pressing Space starts a timed sequence: after 1 second NEXT_SCENE
 * swaps panels, lays a floor and sets the row moving, and 4 seconds later GAME_START loads STAGE1.
 * While moving, MOVE_PACMAN steps the player through the Y_JUMP height table and keeps the
 * monsters trailing at fixed gaps.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class TitleScene : MonoBehaviour
{
    public GameObject[] MONSTERp = new GameObject[4];
    private GameObject[] MONSTER = new GameObject[4];
    private Vector3[] MON_POS = new Vector3[4];

	//点滅順
	[SerializeField] private float _cycle = 1f;

    public GameObject PAC;
    GameObject MON_D;
    private GameObject PACMAN;
    public GameObject BLOCK;

    /// <summary>
    /// Heights read by MOVE_PACMAN at index JUMP_CNT (0 to 71), halved and then lowered by 0.5.
    /// </summary>
    float[] Y_JUMP = new float[] {
        0.000f, 
        0.120f, 
        0.230f, 
        0.350f,
        0.470f, 
        0.580f, 
        0.690f, 
        0.800f, 
        0.910f, 
        1.010f, 
        1.110f, 
        1.210f, 
        1.300f, 
        1.380f, 
        1.470f, 
        1.540f, 
        1.620f, 
        1.680f, 
        1.740f, 
        1.800f, 
        1.850f, 
        1.890f, 
        1.920f, 
        1.950f, 
        1.970f, 
        1.990f, 
        2.000f, 
        2.000f, 
        1.990f, 
        1.980f, 
        1.960f, 
        1.940f, 
        1.900f, 
        1.860f, 
        1.820f, 
        1.770f, 
        1.710f, 
        1.640f, 
        1.570f, 
        1.500f, 
        1.420f, 
        1.330f, 
        1.240f,
        1.150f, 
        1.050f, 
        0.950f, 
        0.840f, 
        0.740f, 
        0.630f, 
        0.510f, 
        0.400f, 
        0.280f,
        0.170f, 
        0.000f, 
        0.120f, 
        0.240f, 
        0.340f, 
        0.420f, 
        0.470f, 
        0.500f, 
        0.490f, 
        0.450f, 
        0.390f,
        0.300f, 
        0.190f, 
        0.000f, 
        0.120f, 
        0.210f, 
        0.250f, 
        0.230f, 
        0.150f, 
        0.000f
	};

	private double _time;

    private bool SOUND_SW;

    private bool one_pass;


    public GameObject PANEL1;
    public GameObject PANEL2;
    public TextMeshProUGUI t_SCORE;
    public TextMeshProUGUI t_HISCORE;

	public TextMeshProUGUI mess;
    public float CPOS;
    private bool ON_MOVE;
    private int JUMP_CNT;
    private int JUMP_STEP;
    private int JUMP_STEP_CNT;
    private float TM;
    public AudioClip sound_start;
    public AudioClip sound_game_start;
    private AudioSource audioSource;
    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.volume = 0.3f;
        SOUND_SW = GameController.SOUND_SWITCH;
        one_pass = true;

        mess.enabled = false;
        // D6 pads the scores to six digits, so 1234 is shown as 001234.
        t_SCORE.text = GameController.UP1_SCORE.ToString("D6");
        t_HISCORE.text = GameController.HI_SCORE.ToString("D6");
        PANEL1.SetActive(true);
        PANEL2.SetActive(false);

        CPOS = -7.6f;
        Vector3 PACPOS = new Vector3(CPOS, -0.5f, -2);
        PACMAN = Instantiate(PAC, PACPOS, Quaternion.identity);
        PACMAN.transform.rotation = Quaternion.Euler(0, 90f, 0);
        for (int i=0; i<4; i++)
        {
            // Monsters trail behind the player at 1.2-unit gaps after a 2-unit lead. With CPOS at
            // -7.6 they sit at x -9.6, -10.8, -12.0 and -13.2.
            MON_POS[i] = new Vector3(CPOS - i * 1.2f-2, -0.5f, -2);
            MONSTER[i] = Instantiate(MONSTERp[i], MON_POS[i], Quaternion.identity);
            MONSTER[i].transform.rotation = Quaternion.Euler(0, 90f, 0);
        }
        ON_MOVE = false;
        JUMP_CNT = 0;
        JUMP_STEP = 1;
        JUMP_STEP_CNT = 0;

        // Score and stage are cleared here, before STAGE1 is loaded.
        GameController.SCORE = 0;
        GameController.STAGE = 0;
    }

    // Update is called once per frame
    void Update()
    {
        _time += Time.deltaTime;

        var time = Mathf.Repeat( (float)_time , _cycle );

        // The prompt is hidden for the first half of each cycle and shown for the second. With a
        // 1-second cycle, 1.3s maps to 0.3 (hidden) and 1.7s maps to 0.7 (shown).
        mess.enabled = (time >= _cycle * 0.5f); 
        
        // GetKey is true on every frame the key is held, so one_pass keeps the start sequence to a
        // single run.
        if( Input.GetKey( KeyCode.Space ) && one_pass)
        {
            one_pass = false;
            if(SOUND_SW) audioSource.PlayOneShot(sound_start);
            Invoke("NEXT_SCENE", 1f);
        }

        for (int i=0; i<4; i++)
        {
            // Only the monster's second child is spun, at 90 degrees per second.
            MON_D = MONSTER[i].transform.GetChild(1).gameObject;
            MON_POS[i] = MON_D.transform.position;
            MON_D.transform.Rotate( new Vector3(0, 90, 0) * Time.deltaTime );
        }

        TM = TM + Time.deltaTime;
        // TM counts from scene start and is never reset, so this test only delays the first moves
        // by 0.4 seconds after ON_MOVE is set.
        if (TM > 0.4f && ON_MOVE)
        {
            MOVE_PACMAN();
        }

        if( Input.GetKeyDown(KeyCode.Escape) )
		{
			Application.Quit();
		}

    }

    void MOVE_PACMAN()
    {
        // Moves the row 5.2 units per second, so the speed does not depend on frame rate.
        CPOS = CPOS + 5.2f * Time.deltaTime;
        Vector3 PACPOS = PACMAN.transform.position;
        PACPOS.x = CPOS;
        PACPOS.y = Y_JUMP[JUMP_CNT]/2 - 0.5f;
        JUMP_STEP_CNT++;
        // The height index moves on every third frame, and the last entry wraps back to 0 at
        // ground level.
        if(JUMP_STEP_CNT > 2)
        {
            JUMP_STEP_CNT = 0;
            JUMP_CNT = JUMP_CNT + JUMP_STEP;
            if (JUMP_CNT > 71)
            {
                JUMP_CNT = 0;
                PACPOS.y = -0.5f;
            }
        }
        PACMAN.transform.position = PACPOS;
        for (int i = 0; i < 4; i++)
        {
            MON_POS[i] = new Vector3(CPOS - i * 1.2f - 2, -0.5f, -2);
            MONSTER[i].transform.position = MON_POS[i];
        }

        
    }

    void NEXT_SCENE()
    {
        PANEL1.SetActive(false);
        PANEL2.SetActive(true);
        if (SOUND_SW) audioSource.PlayOneShot(sound_game_start);
        ON_MOVE = true;
        // Builds a 20 by 3 floor of blocks covering x -10 to 9 and z -3 to -1.
        for (int x=0; x<20; x++ ){
            for (int z=-3; z<0; z++ ){
                var PosV = new Vector3(x-10, -0.8f, z);
                Instantiate(BLOCK, PosV, Quaternion.identity);
            }
        }

        Invoke("GAME_START", 4f);
    }

    void GAME_START()
    {
        SceneManager.LoadScene("STAGE1");
    }

    void OnDestroy(){
        // Cancels any pending NEXT_SCENE or GAME_START call so it cannot run after this object is
        // gone.
        CancelInvoke();
    }

}
