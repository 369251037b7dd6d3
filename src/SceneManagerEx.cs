/*
 * Singleton that loads scenes behind an animated transition. LoadScene instantiates a fade or
 * skull prefab under this object and hooks events to the ends of its In and Out clips; when In
 * ends the scene is loaded and Out is played, and when Out ends the transition is destroyed, which
 * ends IsTransitioning. Awake also records the build scene names and, when a DebugManager exists,
 * registers one debug command per scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.IO;

public class SceneManagerEx : Singleton<SceneManagerEx>
{
    public enum Transition
    {
        Fade,
        Skull
    }

    [SerializeField]
    private GameObject          m_transitionFadePrefab;

    [SerializeField]
    private GameObject          m_transitionSkullPrefab;

    private GameObject          m_transition;
    private string              m_nextSceneName;
    public Dictionary<string, object> m_sceneParameters = new Dictionary<string, object>();
    private List<string> m_buildScenes = new List<string>();

    public bool IsTransitioning()
    {
        return (m_transition != null);
    }

    public bool CanLoadScene(string sceneName)
    {
        for (int i = 0; i < SceneManager.sceneCountInBuildSettings; ++i)
        {
            string path = SceneUtility.GetScenePathByBuildIndex(i);
            // Scenes match by file name alone, so Assets/Levels/Intro.unity matches "Intro".
            string name = Path.GetFileNameWithoutExtension(path);

            if (name == sceneName)
            {
                return true;
            }
        }

        return false;
    }

    public void LoadScene(string sceneName, Transition transition = Transition.Skull)
    {
        // A request during a running transition is dropped, not queued.
        if (m_transition)
        {
            return;
        }

        m_nextSceneName = sceneName;

        if (transition == Transition.Fade)
        {
            m_transition = Instantiate(m_transitionFadePrefab);
        }
        else if (transition == Transition.Skull)
        {
            m_transition = Instantiate(m_transitionSkullPrefab);
        }

        // Parenting under this object lets upward messages from the transition, such as those sent
        // by AnimationEventBroadcaster.Broadcast, reach the OnLoad handlers here; false keeps the
        // prefab's local layout.
        m_transition.transform.SetParent(this.transform, false);

        Animator animator = m_transition.GetComponentInChildren<Animator>();
        animator.AddEventToAnimClipEnd("In", "Broadcast", "OnLoadInAnimFinished");
        animator.AddEventToAnimClipEnd("Out", "Broadcast", "OnLoadOutAnimFinished");
    }

    // Use this for initialization
    void Awake()
    {
        if (SetSingleton() && SceneManager.sceneCount > 0)
        {
            for (int i = 0; i < SceneManager.sceneCountInBuildSettings; ++i)
            {
                string path = SceneUtility.GetScenePathByBuildIndex(i);
                string sceneName = Path.GetFileNameWithoutExtension(path);
                m_buildScenes.Add(sceneName);

                string debugPath = path;
                // For Assets/Scenes/Menu.unity, removing "Assets/" and "Menu.unity" leaves
                // "Scenes/", giving the command path "LoadScene/Scenes/Menu".
                debugPath = debugPath.Replace("Assets/", string.Empty);
                debugPath = debugPath.Replace(sceneName + ".unity", string.Empty);

                if (debugPath.Length > 0)
                {
                    debugPath = "LoadScene/" + debugPath + sceneName;
                }
                else
                {
                    debugPath = "LoadScene/" + sceneName;
                }

                if (Singleton<DebugManager>.HasInstance())
                {
                    Debug.LogError(Singleton<DebugManager>.HasInstance());
                    Singleton<DebugManager>.Get.RegisterCommand(debugPath, new Action(() =>
                    {
                        // sceneName is declared inside the loop, so each lambda captures the name
                        // of its own scene.
                        string nameCopy = sceneName;
                        LoadScene(nameCopy, Transition.Skull);
                        Debug.LogError(nameCopy);
                        Singleton<DebugManager>.Get.Close();
                    }));
                }
            }
        }
    }

    void OnLoadInAnimFinished()
    {
        if (!string.IsNullOrEmpty(m_nextSceneName))
        {
            SceneManager.LoadScene(m_nextSceneName);
        }

        // Cleared so a repeated In event does not load the scene again.
        m_nextSceneName = null;

        Animator animator = m_transition.GetComponentInChildren<Animator>();
        animator.Play("Out");
    }

    void OnLoadOutAnimFinished()
    {
        Destroy(m_transition);
        m_transition = null;
    }

    public void BackMain()
    {
        // Resets the time scale so any value set elsewhere, such as 0, does not carry into the
        // splash scene.
        Time.timeScale = 1.0f;
        SceneManager.LoadScene("splash");
        SDKManager.GetInstance().AdShowRequest_Unity(3, 3);
    }
}
