/*
 * Handles the player's trigger collisions: eating dots, power dots, frightened monsters and fruit.
 * It adds points to GameMain.score and drives the shared monster state in GameMain.MON_MODE,
 * MONSTER and MON_move_direction. Power-up time is counted with ON_POWER_UP and chained 8-second
 * POWERUP_OFF invokes. Score popups are spawned from prefabs, spun each frame in Update while
 * their flags are set, and destroyed by 3-second invokes. The static one_pass flags are reset in
 * Start and keep the death and stage-clear handling from running more than once.
 */
using UnityEngine;

public class PACMAN : MonoBehaviour
{
    private GameObject FRUIT_SCORE;
    public GameObject BASE_BLOCK;

    /// <summary>
    /// Popup prefabs for a monster-eating chain, indexed by IJIKE_RENZOKU; the private MON_SCORE
    /// array holds the spawned instances at the same index.
    /// </summary>
    public GameObject[] MON_SCORE_ = new GameObject[4];
    private GameObject[] MON_SCORE = new GameObject[4];
    public GameObject[] FRUIT_SCORE_ = new GameObject[2];

    private bool SOUND_SW;

   /// <summary>
   /// Y rotations indexed by a monster's MON_move_direction value, so a swapped-in model faces the
   /// same way as before.
   /// </summary>
   float[] angle = new float[] {270f, 90f, 180f, 0};
    private bool[] DSP_MOJI_M = new bool[4];
    private bool DSP_MOJI_F;

   /// <summary>
   /// Points for eating a frightened monster, picked by how many have already been eaten in the
   /// current chain.
   /// </summary>
   private int[] GET_IJIKE_SCORE = new int[] {200, 400, 1600, 7650};
   private int IJIKE_RENZOKU;

   static public bool one_pass = false;
    static public bool one_pass2 = false;

   private Animator animator;
   private int ON_POWER_UP;

    public AudioClip sound_pac;
    public AudioClip sound_pac_BIG;
    public AudioClip sound_pac_DOWN;
    public AudioClip sound_kowai;
    public AudioClip sound_MONEAT;

    private AudioSource audioSource;
    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.volume = 0.5f;
        SOUND_SW = GameController.SOUND_SWITCH;
        one_pass = true;
        one_pass2 = true;
        animator = GetComponent<Animator>();
        animator.SetBool("isDETH", false);
        ON_POWER_UP = 0;
        DSP_MOJI_F = false;
        for(int i=0;i<4;i++){
         DSP_MOJI_M[i] = false;
        }
        IJIKE_RENZOKU = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Stops the looping audio once, the first frame the shared dot counter drops below zero.
        if(GameMain.NO_OF_DOTS < 0 && one_pass2){
         one_pass2 = false;
         audioSource.Stop();
        }
        if(DSP_MOJI_F){
         // Spins the popup at 180 degrees per second around Y until FRUIT_SCORE_DSP_OFF clears the
         // flag.
         FRUIT_SCORE.transform.Rotate( new Vector3(0, 180, 0) * Time.deltaTime );
        }
        for(int i=0;i<4;i++){
         if(DSP_MOJI_M[i]){
            MON_SCORE[i].transform.Rotate( new Vector3(0, 180, 0) * Time.deltaTime );
         }
        }
    }

    private void OnTriggerEnter(Collider other) {
      if(other.tag == "DOT"){
         Vector3 PosV = other.transform.position;
         Destroy(other.gameObject); 
         // Rounds the dot's world position to whole grid cells for EAT_DOT, so for example x 3.98
         // becomes 4.
         int PosX = (int)System.Math.Round(PosV.x);
         int PosZ = (int)System.Math.Round(PosV.z);
         GameMain.EAT_DOT(PosX,PosZ);
         GameMain.score = GameMain.score + 60;
         if(SOUND_SW){
            audioSource.PlayOneShot(sound_pac);
         }
         
      }

      if(other.tag == "DOTB"){
         Vector3 PosV = other.transform.position;
         Destroy(other.gameObject); 
         int PosX = (int)System.Math.Round(PosV.x);
         int PosZ = (int)System.Math.Round(PosV.z);
         GameMain.EAT_DOT(PosX,PosZ);
         GameMain.score = GameMain.score + 200;

         if(SOUND_SW){
            audioSource.PlayOneShot(sound_pac_BIG);
         }

         for(int i=0; i<4; i++)
         {
            // Only monsters in mode 0 become frightened (mode 1) and are turned to match their
            // current heading; monsters in other modes are left alone.
            if(GameMain.MON_MODE[i] == 0)
            {
               GameMain.MON_MODE[i] = 1;
               int angle_no = GameMain.MON_move_direction[i];
               GameMain.MONSTER[1,i].transform.rotation = Quaternion.Euler(0, angle[angle_no], 0);
            }
         }

         // The warning sound plays here only when no power-up was already running; POWERUP_OFF
         // replays it while extensions remain.
         if(SOUND_SW && ON_POWER_UP == 0){
            audioSource.PlayOneShot(sound_kowai);
         }
         if(IJIKE_RENZOKU == 4){
            IJIKE_RENZOKU = 0;
         }
         // Each power dot adds one to the counter and queues its own POWERUP_OFF. With dots eaten
         // at 0s and 3s, the count drops to 1 at 8s and another 8s timer is queued, then reaches 0
         // at 11s and the power-up ends.
         ON_POWER_UP++;
         Debug.Log("POWER UP   ON_POWER_UP"+ON_POWER_UP); 
         GameMain.GET_POWERUP = true;
         Invoke("POWERUP_OFF", 8f);
      }

      if(other.tag =="MONSTER"){
         if(one_pass){
            one_pass = false;
            GameMain.stop = true;
            animator.SetBool("isDETH", true);
            GameMain.isDETH = true;
            if(SOUND_SW){
               audioSource.PlayOneShot(sound_pac_DOWN);
            }
         }
      }

      // Each frightened monster's tag is its index as text, and the switch below turns it into
      // that number.
      if(other.tag == "0" || other.tag == "1" || other.tag == "2" || other.tag == "3"){

         var no = 0;
         switch(other.tag){
            case "0" : no = 0; break;
            case "1" : no = 1; break;
            case "2" : no = 2; break;
            case "3" : no = 3; break;
         }
         

         if(one_pass){
            one_pass = false;
            if( SOUND_SW ){
               audioSource.PlayOneShot(sound_MONEAT);
            }

            GameMain.MON_MODE[no] = 2;
            int angle_no = GameMain.MON_move_direction[no];
            GameMain.MONSTER[2, no].transform.rotation = Quaternion.Euler(0, angle[angle_no], 0);         
            one_pass = true;
            // The score, popup prefab and flag all use the chain count. With two already eaten,
            // index 2 gives 1600 points and the third popup.
            GameMain.score = GameMain.score + GET_IJIKE_SCORE[IJIKE_RENZOKU];
            MON_SCORE[IJIKE_RENZOKU] = Instantiate(MON_SCORE_[IJIKE_RENZOKU], other.transform.position, Quaternion.identity);
            DSP_MOJI_M[IJIKE_RENZOKU] = true;

            switch (IJIKE_RENZOKU)
            {
               case 0:
                  Invoke("IJIKE_MOJI_OFF0", 3f);
               break;

               case 1:
                  Invoke("IJIKE_MOJI_OFF1", 3f);
               break;

               case 2:
                  Invoke("IJIKE_MOJI_OFF2", 3f);
               break;

               case 3:
                  Invoke("IJIKE_MOJI_OFF3", 3f);
               break;

            }
         
            IJIKE_RENZOKU++;
         }
      }

      if(other.tag == "FRUIT"){
         GameMain.ON_DSP_FRUIT = false;
         Destroy(other.gameObject);
         var no = GameController.STAGE;
         // The bonus grows with the stage: 1000 plus 1000 per stage, so stage 1 gives 2000.
         GameMain.score = GameMain.score + 1000 + no * 1000;
         DSP_MOJI_F = true;
         FRUIT_SCORE = Instantiate(FRUIT_SCORE_[no], other.transform.position, Quaternion.identity);
         Invoke("FRUIT_SCORE_DSP_OFF", 3f);
         if(SOUND_SW){
            audioSource.PlayOneShot(sound_pac_BIG);
         }
      }

   }

   void IJIKE_MOJI_OFF0(){
      DSP_MOJI_M[0] = false;
      Destroy(MON_SCORE[0]);
   }

   void IJIKE_MOJI_OFF1(){
      DSP_MOJI_M[1] = false;
      Destroy(MON_SCORE[1]);
   }

   void IJIKE_MOJI_OFF2(){
      DSP_MOJI_M[2] = false;
      Destroy(MON_SCORE[2]);
   }

   void IJIKE_MOJI_OFF3(){
      DSP_MOJI_M[3] = false; 
      Destroy(MON_SCORE[3]); 
   }

   void FRUIT_SCORE_DSP_OFF(){
      DSP_MOJI_F = false; 
      Destroy(FRUIT_SCORE); 
   }

   /// <summary>
   /// Power-up time ends only when the counter reaches zero. Ending it resets the eating chain and
   /// turns every frightened monster back to mode 0.
   /// </summary>
   void POWERUP_OFF(){
      ON_POWER_UP--;
      if(ON_POWER_UP > 0){
         if(SOUND_SW){
            audioSource.PlayOneShot(sound_kowai);
         }
         Invoke("POWERUP_OFF", 8f);
      }else{
         IJIKE_RENZOKU = 0;
         ON_POWER_UP = 0;
         Debug.Log("POWER OFF");
         GameMain.GET_POWERUP = false;
         for(int i=0; i<4; i++)
         {
            if(GameMain.MON_MODE[i] == 1)
            {
               GameMain.MON_MODE[i] = 0;
               int angle_no = GameMain.MON_move_direction[i];
               GameMain.MONSTER[0,i].transform.rotation = Quaternion.Euler(0, angle[angle_no], 0);
            }
         }
      }
   }
}
