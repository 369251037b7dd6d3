/*
 * Runs the battle between the player's ship at index 0 and the AI ship at index 1 through a
 * four-state machine in Update. The AI ship slides in and the two fight until one life bar
 * empties. Then either the AI ship sails away and another arrives, or the results screen opens.
 * PlayerPrefs carries the sink count, AI level, saved health, help and revive counters across
 * rounds and scene loads. Methods named in Invoke strings, such as G, Win2 and LoseGame, re-arm
 * flags that keep the win screen and SDKManager requests from repeating.
 */
using System;
using PowerTools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShipBattle : Singleton<ShipBattle>
{
    public GameObject HelpUI;
    public Sprite[] helpImg;  //图片
    public Image helpMain;  //当前
    public GameObject FuHuoBtn;
    public GameObject WinUI;
    public GameObject PauseBtn;

    /// <summary>
    /// Index 0 is the player's ship and index 1 the AI ship, matching m_lifeBars. Each bar's x
    /// scale shows remaining health, from 1 (full) down to 0.
    /// </summary>
    [SerializeField] private Ship[] m_ships = null;
    [SerializeField] private GameObject[] m_lifeBars = null;
    [SerializeField] private TextMesh m_scoreText = null;
    [SerializeField] private GameObject m_result = null;
    [SerializeField] private TextMesh m_resultScoreText = null;

    public GameObject m_cursor = null;
    public AnimationClip m_cursorAnimNormal = null;
    public AnimationClip m_cursorAnimAim = null;

    public AudioCue m_music = null;
    public AudioCue m_AIArrive = null;
    public AudioCue m_captainPositive = null;
    public AudioCue m_captainDefeat = null;
    public AudioCue m_captainVictory = null;

    public enum State
    {
        ArriveAIShip,
        RemoveAIShip,
        Battle,
        Results
    }



    /// <summary>
    /// Changed through SetState, except in Fuhuo2, which returns to Battle directly without
    /// SetState's entry actions.
    /// </summary>
    public State m_state;

    /// <summary>
    /// Share of damaged tiles at which a ship's life bar reaches zero and the ship is destroyed.
    /// </summary>
    public float m_destroyRatioTarget = 0.75f;

    public GameObject[] m_easterEggs;

    public GameObject m_escape;

    private int m_destroyCount;
    private float m_escapeDelay;
    private float m_roundEndTimer;

    private float m_resultDelay = 1.0f;

    /// <summary>
    /// win2 and lose stop the SDKManager requests on the win and results paths from repeating until
    /// Win2 or LoseGame re-arms them. win gates the win screen; WinGame clears it and G restores
    /// it.
    /// </summary>
    private bool win2=true;
    private bool lose=true;
    private bool win = true;
    /// <summary>
    /// True until the first AI ship arrives; it selects the slow first approach speed and the intro
    /// dialog.
    /// </summary>
    private bool m_firstArrival = true;
    public void SetCursorAnimation(AnimationClip cursorAnim)
    {
        m_cursor.GetComponentInChildren<SpriteAnim>().Play(cursorAnim, 1f);
    }

 

    /// <summary>
    /// Hides the results panel and every easter egg at scene load.
    /// </summary>
    private void Awake()
    {
        SetSingleton();

        m_result.SetActive(false);

        Array.ForEach(m_easterEggs, x => x.SetActive(false));
    }

    /// <summary>
    /// Each ship receives the other as its enemy before spawning. The AI ship is then moved
    /// off-screen to x = 350 so the ArriveAIShip state can slide it in.
    /// </summary>
    void Start()
    {
        // While the help count is 0 or 1, H runs after 3 s. HelpClose advances the count, and
        // Update hides HelpUI once it reaches 2.
        if (PlayerPrefs.GetInt( "help")==0||PlayerPrefs.GetInt("help") == 1) {

            Invoke("H",3f);
        }
        Singleton<AudioManager>.Get.PlayMusic(m_music);
        PowerTools.SystemAudio.Play("CueAmbient");
        m_ships[0].Setup(m_ships[1], false);
        m_ships[1].Setup(m_ships[0], true);

        m_ships[1].transform.position = new Vector3(350f, -17f, 0f);

        SetState(State.ArriveAIShip);
        Debug.LogError("222");

       
    }
    /// <summary>
    /// Time stays paused until HelpClose sets the scale back to 1.
    /// </summary>
    public void H(){
  
       
        if (GameObject.Find("help") != null)
        {
           
            Time.timeScale = 0f;
        }
    }

    /// <summary>
    /// Regaining focus confines the cursor to the window again. OnEnable hides the system cursor,
    /// and Update draws m_cursor at the mouse position.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            Cursor.lockState = CursorLockMode.Confined;
        }
    }



    private void OnEnable()
    {
        Cursor.visible = false;
    }
   

    private void Update()
    {
        if (PlayerPrefs.GetInt("help") == 2) {
            HelpUI.SetActive(false);
        }

        // After ten revives, the revive button is hidden and the counter restarts at 0.
        if (PlayerPrefs.GetInt("numFuHuo") >= 10)
        {
            FuHuoBtn.SetActive(false);
            PlayerPrefs.SetInt("numFuHuo",0);
        }



        // The sprite cursor follows the mouse in world space, with z flattened to 0.
        m_cursor.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition).WithZ(0);

        if (m_state == State.ArriveAIShip)
        {
            // The first arrival moves at 30 units per second and later ones at 140. MoveTowards
            // lands exactly on its target once within one step, so the exact x == 116 comparison
            // does succeed; arrival shakes the ship and starts the battle.
            float speed = m_firstArrival ? 30.0f : 140.0f;
            m_ships[1].transform.position =
                Vector3.MoveTowards(m_ships[1].transform.position, new Vector3(116f, -17f, 0f), speed * Time.deltaTime);
            if (m_ships[1].transform.position.x == 116.0f)
            {
                m_firstArrival = false;
                m_ships[1].OnArrive();
                SetState(State.Battle);
            }
        }
        else if (m_state == State.RemoveAIShip)
        {
            // The AI ship sails back to x = 350 at 60 units per second. The next arrival waits
            // until it is there and more than 4 s have passed: (350 - 116) / 60 = 3.9 s of
            // movement, so the timer decides.
            m_roundEndTimer += Time.deltaTime;
            m_ships[1].transform.position = Vector3.MoveTowards(m_ships[1].transform.position, 
                new Vector3(350f, -17f, 0f), 60f * Time.deltaTime);
            if (m_ships[1].transform.position.x == 350.0f && m_roundEndTimer > 4.0f)
            {
                m_roundEndTimer = 0f;
                SetState(State.ArriveAIShip);
                Debug.LogError("1111");
            }

            // While win is true, time is paused and WinUI is shown; with timeScale 0, deltaTime is
            // 0, so the departure above does not advance until WinGame. The SDKManager request is
            // made once, and Win2, invoked 8 s later in scaled time, re-arms it.
            if (win)
            {
                Time.timeScale = 0f;
                WinUI.SetActive(true);

                if(win2)
                {
                    Debug.LogError("游戏胜利");
                    SDKManager.GetInstance().AdShowRequest_Unity(3, 2);

                    win2 = false;
                    Invoke("Win2",8);

                }
            }
        }
        else if (m_state == State.Battle)
        {
            for (int i = 0; i < m_ships.Length; ++i)
            {
                if (i == 0)
                {
                    // A pending "dd" flag restores the player's life bar once from the saved
                    // "blood" value.
                    if (PlayerPrefs.GetInt("dd") == 1)
                    {
                        m_lifeBars[0].transform.localScale = new Vector3(PlayerPrefs.GetFloat("blood"), 1, 1);
                        PlayerPrefs.SetInt("dd", 0);
                    }
                }

                // Bars empty as damage approaches m_destroyRatioTarget. With 0.75, 30% damage
                // gives ratio 0.4 and a target width of 0.6, which the bar approaches at 2 units
                // per second. Damage at or above 0.75 clamps ratio to 1 and destroys the ship.
                float ratio = Mathf.InverseLerp(0, m_destroyRatioTarget, m_ships[i].GetDamagedPercentage());
                m_lifeBars[i].transform.localScale = Vector3.MoveTowards(m_lifeBars[i].transform.localScale, m_lifeBars[i].transform.localScale.WithX(1f - ratio), 2f * Time.deltaTime);

                if (!m_ships[i].m_destroyed)
                {
                    m_ships[0].StopCaptainAudio();//自己的船
                    if (ratio >= 1.0f)
                    {
                        m_ships[i].Destroy();
                        m_lifeBars[i].transform.localScale = m_lifeBars[i].transform.localScale.WithX(0f);

                        // Sinking an AI ship adds to the persistent "desCount", which drives the
                        // score text and the next ship's difficulty, and starts its departure.
                        if (m_ships[i].m_ai)
                        {
                            m_destroyCount += 1;

                            PlayerPrefs.SetInt("desCount", 1 + PlayerPrefs.GetInt("desCount"));

                            SetState(State.RemoveAIShip);
                            // The player's next life-bar width, one step of the same movement as
                            // above, is saved as "blood" for a later restore through "dd".
                            PlayerPrefs.SetFloat("blood",Vector3.MoveTowards(m_lifeBars[0].transform.localScale, m_lifeBars[0].transform.localScale.WithX(1f - Mathf.InverseLerp(0, m_destroyRatioTarget, m_ships[0].GetDamagedPercentage())), 2f * Time.deltaTime).x);
                            Debug.LogError("存血量     " + PlayerPrefs.GetFloat("blood", 1));
                            Array.ForEach(m_easterEggs, x => x.SetActive(false));


                            // About 30% of sinks reveal one random easter egg after hiding any
                            // shown before, and about half queue the victory dialog.
                            if (UnityEngine.Random.value > 0.7f)
                            {
                                

                                var egg = Util.GetRandomArrayValue(m_easterEggs);
                                egg.SetActive(true);
                            }

                           

                            m_scoreText.text = "击沉敌舰 <size=200>" + PlayerPrefs.GetInt( "desCount") + "</size>";

                            if (UnityEngine.Random.value > 0.5f)
                            {
                                Invoke("PlayVictoryDialog", 0.5f);
                            }

                            PowerTools.SystemAudio.Play("CueSinkChicken");

                        }
                        else
                        {
                            // Losing the player's ship ends the battle and opens the results.
                            SetState(State.Results);
                            Invoke("PlayDefeatDialog", 1.5f);
                            PowerTools.SystemAudio.Play("CueDefeat");
                        }
                    }
                }
            }
        }
        else if (m_state == State.Results)
        {
            m_resultDelay -= Time.deltaTime;
            if (m_resultDelay <= 0.0f)
            {
            }
        }
    }

    private void PlayDefeatDialog()
    {
        Singleton<AudioManager>.Get.Play(m_captainDefeat);
    }

    private void PlayIntroDialog()
    {
        Singleton<AudioManager>.Get.Play(m_captainVictory);
    }

    private void PlayVictoryDialog()
    {
       
        Singleton<AudioManager>.Get.Play(m_captainPositive);
    }

    private void PlayAIArriveDialog()
    {
        Singleton<AudioManager>.Get.Play(m_AIArrive);
    }

    /// <summary>
    /// Runs the new state's entry actions and then stores it; only ArriveAIShip and Results have
    /// entry actions.
    /// </summary>
    private void SetState(State state)
    {
      
        Debug.LogError("State   " + state);
        if (state == State.ArriveAIShip)
        {
            // The first arrival plays the intro dialog after 0.5 s, and later ones play the
            // arrival dialog after 2 s.
            if (m_firstArrival)
            {
                Invoke("PlayIntroDialog", 0.5f);
            }
            else
            {
                Invoke("PlayAIArriveDialog", 2.0f);
            }

            // Keeps the AI ship idle until Update calls OnArrive at the end of its approach.
            m_ships[1].m_arriving = true;

            // A sunk AI ship is repaired and re-crewed at a level equal to the number of ships
            // sunk. When "CC" is 1, it is also reset to the saved "numLv" level and the score text
            // is refreshed.
            if (m_ships[1].m_destroyed)
            {
                m_ships[1].Reset();
                m_ships[1].SetAIDifficultyLevel(PlayerPrefs.GetInt("desCount"));//难度数值
                Debug.LogError("走到这了");
            }
            if (PlayerPrefs.GetInt("CC") == 1)
            {
              
                m_ships[1].Reset();
                m_ships[1].SetAIDifficultyLevel(PlayerPrefs.GetInt("numLv"));//难度数值
                m_scoreText.text = "击沉敌舰 <size=200>" + PlayerPrefs.GetInt("desCount") + "</size>";
            }
           
            
            Debug.LogError("desCount arriveship    " + PlayerPrefs.GetInt("desCount"));

            // With "CC" set, the player gets one more crew member and the flag is cleared.
            // Otherwise one is added when exactly one AI ship has been sunk.
            if (PlayerPrefs.GetInt("CC") == 1)
            {

                Debug.LogError("numlv 2222   " + PlayerPrefs.GetInt("numLv"));
                if (PlayerPrefs.GetInt("numLv") >1)
                {
                    
                    m_ships[0].SpawnCrew(1);
                  
                    Debug.LogError("222生成两个");

                }
                else
                {
                    m_ships[0].SpawnCrew(1);
                    Debug.LogError("222生成一个");

                }
                PlayerPrefs.SetInt("CC",0);
            }
            else if(PlayerPrefs.GetInt("desCount")==1) {
                m_ships[0].SpawnCrew(1);
            }

        }
        else if (state == State.Results)
        {
            Debug.LogError("游戏结束");
            // The SDKManager request runs once until LoseGame re-arms it 10 s later. The final
            // count is then shown and the pause button hidden.
            if (lose) {

                SDKManager.GetInstance().AdShowRequest_Unity(3, 2);

                lose = false;
                Invoke("LoseGame", 10);
            }

            m_resultScoreText.text = "击沉敌舰 <size=260>" + PlayerPrefs.GetInt( "desCount") + "</size>";
            m_result.SetActive(true);

            PauseBtn.SetActive(false);
        }

        m_state = state;
    }

    //win
    public void WinGame()
    {

        // Closes the win screen, resumes time and clears win so the RemoveAIShip state can
        // proceed. G restores win 10 s later, after the roughly 4 s departure has finished.
        SDKManager.GetInstance().AdShowRequest_Unity(3, 3);

        WinUI.SetActive(false);
        Time.timeScale = 1f;
        win = false;
        Invoke("G",10);
    }
    public  void G() {
        win = true;
    }

    public void BackMain() {
        // Time is resumed before loading "Splash" because Time.timeScale is global and persists
        // across scene loads.
        Time.timeScale = 1f;
        SceneManager.LoadScene("Splash");

    }
    //复活   position     tile清除方法
    public void clearLine()
    {
        // Destroys every child of the object named "TileArrow(Clone)", finding it again on each
        // pass, and stops at once if no such object exists. Destroy is deferred to the end of the
        // frame, so childCount does not shrink during the loop.
        for (int i = 0; GameObject.Find("TileArrow(Clone)") != null && i < GameObject.Find("TileArrow(Clone)").transform.childCount; i++)
        {
            Debug.LogError(GameObject.Find("TileArrow(Clone)").GetComponent<Transform>());
            if (GameObject.Find("TileArrow(Clone)").GetComponent<Transform>() != null)
            {
                Destroy(GameObject.Find("TileArrow(Clone)").transform.GetChild(i).gameObject);
            }
        }

        Debug.LogError("ClearLine被调用");
    }

    public void Fuhuo()
    {
       
        // Marks "fuhuo" and makes the SDKManager request; Fuhuo2 restores the board.
        PlayerPrefs.SetInt("fuhuo", 1);

        SDKManager.GetInstance().AdShowRequest_Unity(5, 5);

    }

    public void Fuhuo2()
    {

        // Returns the player to the same battle. It clears arrow children after 0.2 s, counts the
        // revive, hides the results and sets Battle directly. It then refills the player's bar and
        // rebuilds the ship with new crew: two if any AI ship has been sunk, otherwise one.
        Invoke("clearLine",0.2f);
        PlayerPrefs.SetInt("numFuHuo", PlayerPrefs.GetInt("numFuHuo", 0) + 1);

        PauseBtn.SetActive(true);

        m_result.SetActive(false);

        m_state = State.Battle;  //进入作战状态：

        m_lifeBars[0].transform.localScale = new Vector3(1, 1, 1);

        m_ships[0].ClearCrew();

        m_ships[0].Reset();

        Debug.LogError("desCount   " + PlayerPrefs.GetInt("desCount"));
        if (PlayerPrefs.GetInt("desCount") > 0)
        {
            m_ships[0].SpawnCrew(2);
            Debug.LogError("生成两个");
        }
        else
        {
            m_ships[0].SpawnCrew(1);
            Debug.LogError("生成一个");
        }
    }

    public void RestartGame()
    {
        // Stops the music before reloading "Game"; ContinueGame reloads it without the SDKManager
        // call and without stopping music.
        SDKManager.GetInstance().AdShowRequest_Unity(3, 3);
        Singleton<AudioManager>.Get.StopMusic();
        Singleton<SceneManagerEx>.Get.LoadScene("Game", SceneManagerEx.Transition.Skull);
    }

    public void ContinueGame() {

      
        Singleton<SceneManagerEx>.Get.LoadScene("Game", SceneManagerEx.Transition.Skull);
    }

    public void Win2() {

        win2 = true;
    
    }

    public void LoseGame() {
        lose = true;
    }

    public void HelpClose()
    {
        // Resumes time and advances the persistent help count; after two closes, Start no longer
        // schedules H.
        HelpUI.SetActive(false);
        Time.timeScale = 1.0f;

        PlayerPrefs.SetInt("help",PlayerPrefs.GetInt("help")+1);

       
    }
    /// <summary>
    /// Page index into helpImg, clamped to 0..2 by HelpLeft and HelpRight, so helpImg needs at
    /// least three sprites.
    /// </summary>
    int m_helpPage=0;
    public void HelpLeft() {

        m_helpPage--;
        if (m_helpPage <= 0) {

            m_helpPage = 0;

        }
        helpMain.sprite= helpImg[m_helpPage];

    }
    public void HelpRight()
    {
        m_helpPage++;
        if (m_helpPage >= 2)
        {
            m_helpPage = 2;

        }
        helpMain.sprite = helpImg[m_helpPage];

    }
}
