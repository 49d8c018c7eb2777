using UnityEngine;

public class GameController : MonoBehaviour
{
    public static int STAGE = 1;

    /// <summary>
    /// These are static so their values survive scene loads; EndingScene reads them.
    /// </summary>
    public static bool SOUND_SWITCH;
    public static int HI_SCORE;
    public static int SCORE;
    public static int UP1_SCORE;

    public bool SOUND_SW;

    // Start is called before the first frame update
    void Start()
    {
        SOUND_SWITCH = SOUND_SW;
    }


}
