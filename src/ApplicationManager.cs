/*
 * Sets point filtering on the listed fonts' textures, then spawns the m_singletons prefabs only if
 * this instance succeeds in claiming the singleton.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ApplicationManager : Singleton<ApplicationManager>
{
    #region Fields
    [SerializeField]
    private GameObject[] m_singletons;

    [SerializeField]
    private Font[] m_fontsPointFilter;
    #endregion

    void Awake()
    {
        // Runs before the singleton check, so a duplicate manager also applies the filter mode.
        foreach (Font font in m_fontsPointFilter)
        {
            font.material.mainTexture.filterMode = FilterMode.Point;
        }

        if (SetSingleton())
        {
            foreach (GameObject singleton in m_singletons)
            {
                Instantiate(singleton);
            }
        }
    }
}
