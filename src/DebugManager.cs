/*
 * Keeps a tree of named debug commands addressed by slash-separated paths, and opens a debug menu
 * prefab when the top tenth of the screen is tapped three times quickly or held. RegisterCommand
 * builds the tree, GetNodes walks it for the menu, and UnregisterCommand prunes it. m_path and
 * m_previousScrollPosition are written by the open DebugMenu, so a reopened menu starts at the
 * last folder and scroll position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DebugManager : Singleton<DebugManager>
{
    /// <summary>
    /// A node with children acts as a folder in DebugMenu; only a childless node's m_command is
    /// invoked when clicked.
    /// </summary>
    public class DebugNode
    {
        public string m_id;
        public Action m_command;
        public List<DebugNode> m_children = new List<DebugNode>();

        public DebugNode(string id, Action command)
        {
            m_id = id;
            m_command = command;
        }
    }

    public string m_path;
    private char[] m_pathSeperators = { '/' };
    private List<DebugNode> m_rootNodes = new List<DebugNode>();
    [SerializeField] private GameObject m_debugMenuPrefab;
    private GameObject m_debugMenu;
    private int m_showDebugClickCount;
    private float m_resetShowDebugClickCountTimer;
    private float m_previousScrollPosition;
    private float m_showDebugHoldTimer;

    /// <summary>
    /// Returns the live child list at a path, not a copy, or null with an error logged if a segment
    /// is not found; empty segments are skipped, so "/Tools" and "Tools" both resolve to the
    /// children of the root node Tools.
    /// </summary>
    public List<DebugNode> GetNodes(string path)
    {
        if (String.IsNullOrEmpty(path))
        {
            return m_rootNodes;
        }

        List<DebugNode> nodes = m_rootNodes;
        string[] pathSplit = path.Split(m_pathSeperators);
        for (int i = 0; i < pathSplit.Length; i++)
        {
            if (String.IsNullOrEmpty(pathSplit[i]))
            {
                continue;
            }

            DebugNode node = nodes.Find(x => x.m_id == pathSplit[i]);
            if (node == null)
            {
                Debug.LogError("Unable to traverse to path: " + path + ". Error at: " + pathSplit[i]);
                return null;
            }

            nodes = node.m_children;
        }

        return nodes;
    }

    /// <summary>
    /// Missing intermediate segments are added with no command; for "Tools/Audio/Mute", Tools and
    /// Audio are created if absent and Mute receives the command.
    /// </summary>
    public void RegisterCommand(string path, Action command)
    {
        List<DebugNode> nodes = m_rootNodes;
        string[] pathSplit = path.Split(m_pathSeperators);
        for (int i = 0; i < pathSplit.Length; i++)
        {
            DebugNode node = nodes.Find(x => x.m_id == pathSplit[i]);
            if (i == pathSplit.Length - 1)
            {
                if (node == null)
                {
                    nodes.Add(new DebugNode(pathSplit[i], command));
                }
                else
                {
                    // Re-registering an existing path replaces only the command and keeps any
                    // children.
                    node.m_command = command;
                }
            }
            else
            {
                if (node == null)
                {
                    nodes.Add(new DebugNode(pathSplit[i], null));
                    nodes = nodes.GetLast().m_children;
                }
                else
                {
                    nodes = node.m_children;
                }
            }
        }
    }

    /// <summary>
    /// Removes the final node together with all its children; if any segment is missing the call
    /// stops without change, and emptied parent folders stay in the tree.
    /// </summary>
    public void UnregisterCommand(string path)
    {
        List<DebugNode> nodes = m_rootNodes;
        string[] pathSplit = path.Split(m_pathSeperators);
        for (int i = 0; i < pathSplit.Length; i++)
        {
            DebugNode node = nodes.Find(x => x.m_id == pathSplit[i]);
            if (node != null)
            {
                if (i == pathSplit.Length - 1)
                {
                    nodes.Remove(node);
                }
                else
                {
                    nodes = node.m_children;
                }
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Only one menu may exist at a time; a second call logs a warning and returns.
    /// </summary>
    public void ShowMenu()
    {
        if (m_debugMenu)
        {
            Debug.LogWarning("CYTERIADebugManager - Menu already shown!");
            return;
        }

        m_debugMenu = Instantiate(m_debugMenuPrefab);

        // Restore scroll position from previously opened menu
        Transform scrollView = m_debugMenu.transform.Find("ScrollView");
        // Rebuilding the layout first gives the scroll content its size before the saved
        // normalized position is applied.
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(scrollView.GetComponent<RectTransform>());
        if (scrollView && scrollView.GetComponent<UnityEngine.UI.ScrollRect>())
        {
            scrollView.GetComponent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition = m_previousScrollPosition;
        }
    }

    public void Close()
    {
        Destroy(m_debugMenu);
    }

    public void SetPreviousScrollPosition(float position)
    {
        m_previousScrollPosition = position; 
    }
    
    void Awake()
    {
        SetSingleton();
    }

    /// <summary>
    /// Uses unscaled time for the click window so the triple-tap still works when the time scale is
    /// zero.
    /// </summary>
    void Update()
    {
        if (m_resetShowDebugClickCountTimer > 0f)
        {
            m_resetShowDebugClickCountTimer -= Time.unscaledDeltaTime;
            if (m_resetShowDebugClickCountTimer <= 0f)
            {
                m_showDebugClickCount = 0;
            }
        }

        if (!m_debugMenu)
        {
            // With a 1000-pixel-high screen, presses at y of 900 or above count.
            float screenTopThreshold = Screen.height * 0.9f;
            if (Input.GetMouseButtonDown(0))
            {
                if (Input.mousePosition.y >= screenTopThreshold)
                {
                    m_showDebugClickCount++;
                    // Each tap restarts a 0.4-second window; once it runs out the count drops back
                    // to zero.
                    m_resetShowDebugClickCountTimer = 0.4f;
                    if (m_showDebugClickCount >= 3)
                    {
                        m_showDebugClickCount = 0;
                        ShowMenu();
                    }
                }
            }
            else if (Input.GetMouseButton(0))
            {
                if (Input.mousePosition.y >= screenTopThreshold)
                {
                    // Holding accumulates scaled time, so after more than 2 seconds held in the
                    // zone the menu opens.
                    m_showDebugHoldTimer += Time.deltaTime;
                    if (m_showDebugHoldTimer > 2f)
                    {
                        ShowMenu();
                    }
                }
            }
            else
            {
                // Releasing the button resets the hold timer; a hold that moves below the zone
                // keeps its accumulated time.
                m_showDebugHoldTimer = 0f;
            }
        }
    }
}
