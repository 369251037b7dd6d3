/*
 * Title screen: plays music on start and shows the continue button once the saved desCount reaches
 * 1. Continue and start each set PlayerPrefs flags and load a scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour
{
    [SerializeField]
    private AudioCue m_music = null;
    public GameObject conBtn;

    void Start()
    {
        AudioManager.Get.PlayMusic(m_music, 0);
    }

    void Update()
    {
        if (PlayerPrefs.GetInt("desCount") >= 1)
        {
            conBtn.SetActive(true);
        }
    }

    public void ContinueGame()
    {
        SDKManager.GetInstance().AdShowRequest_Unity(3, 3);

        Time.timeScale = 1;

        SceneManagerEx.Get.LoadScene("Game", SceneManagerEx.Transition.Skull);

        PlayerPrefs.SetInt("CC", 1);


        PlayerPrefs.SetInt("dd", 1);
        PlayerPrefs.SetInt("ji", 1);
    }
    public void StartGame()
    {
        // Resets Time.timeScale to 1 so the loaded scene runs even if time had been stopped.
        Time.timeScale = 1;
        PlayerPrefs.SetInt("desCount", 0);
        PlayerPrefs.SetInt("dd", 0);
        SceneManagerEx.Get.LoadScene("Intro", SceneManagerEx.Transition.Skull);
        PlayerPrefs.SetInt("con", 1);
    }

    public void ExitGame()
    {
        SDKManager.GetInstance().Quit_Unity();
    }

}
