/*
 * Shows one level of DebugManager's command tree as buttons and opens on the path the manager last
 * stored. Clicking a folder navigates deeper, clicking a command runs it, and the path button goes
 * up one level or closes the menu at the root. On destroy it stores the scroll position back in
 * the manager for the next ShowMenu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugMenu : MonoBehaviour
{
    #region Fields
    [SerializeField] private Text m_pathText;
    [SerializeField] private Transform m_list;
    [SerializeField] private GameObject m_nodeListItemPrefab;

    [Header("Style")]
    [SerializeField] private Font m_directoryFont;
    [SerializeField] private Color m_directoryColor;
    [SerializeField] private Font m_commandFont;
    [SerializeField] private Color m_commandColor;

    private string m_path;
    private char m_pathSeperator = '/';
    #endregion

    void Awake()
    {
        DontDestroyOnLoad(this);
        
        NavigatePath(Singleton<DebugManager>.Get.m_path);
    }

    private int NodeSort(DebugManager.DebugNode a, DebugManager.DebugNode b)
    {
        return a.m_id.CompareTo(b.m_id);
    }

    /// <summary>
    /// The path is stored in the manager before the lookup, so a reopened menu returns here.
    /// </summary>
    private void NavigatePath(string path)
    {
        Singleton<DebugManager>.Get.m_path = path;

        List<DebugManager.DebugNode> nodes = Singleton<DebugManager>.Get.GetNodes(path);

        if (nodes != null)
        {
            List<DebugManager.DebugNode> sortedNodes = new List<DebugManager.DebugNode>();
            // Folders are listed first, sorted by id; commands follow in registration order,
            // unsorted.
            sortedNodes.AddRange(nodes.FindAll(x => x.m_children.Count > 0));
            sortedNodes.Sort(new Comparison<DebugManager.DebugNode>(NodeSort));
            sortedNodes.AddRange(nodes.FindAll(x => x.m_children.Count == 0));

            m_path = path;
            m_list.gameObject.ResizeChildren(sortedNodes.Count, m_nodeListItemPrefab);
            for (int i = 0; i < sortedNodes.Count; i++)
            {
                DebugManager.DebugNode itemNode = sortedNodes[i];
                Button button = m_list.GetChild(i).GetComponent<Button>();
                // Clearing listeners keeps a reused list item from also firing the handler of an
                // earlier path.
                button.onClick.RemoveAllListeners();
                // itemNode is declared inside the loop, so each closure captures its own node
                // rather than the last one.
                button.onClick.AddListener(() => OnDebugListItemClicked(itemNode));

                Image image = m_list.GetChild(i).GetComponentInChildren<Image>();
                Text text = m_list.GetChild(i).GetComponentInChildren<Text>();
                text.text = itemNode.m_id;
                if (itemNode.m_children.Count > 0)
                {
                    text.font = m_directoryFont;
                    image.color = m_directoryColor;
                    text.text = " / " + text.text;
                }
                else
                {
                    text.font = m_commandFont;
                    image.color = m_commandColor;
                    text.text = " -- " + text.text;
                }
            }
        }

        // A path "Tools/Audio" is shown as "Tools / Audio / ."; if the lookup failed, m_path keeps
        // its previous value.
        m_pathText.text = m_path.Replace("/", " / ") + " / .";
    }

    private void OnDebugListItemClicked(DebugManager.DebugNode node)
    {
        if (node.m_children.Count > 0)
        {
            // From the root, m_path is "", so clicking Tools yields "/Tools", which GetNodes
            // resolves because it skips empty segments.
            NavigatePath(m_path + m_pathSeperator + node.m_id);
        }
        else
        {
            node.m_command();
        }
    }

    void OnDestroy()
    {
        Transform scrollView = transform.Find("ScrollView");
        if (scrollView && scrollView.GetComponent<ScrollRect>())
        {
            Singleton<DebugManager>.Get.SetPreviousScrollPosition(scrollView.GetComponent<ScrollRect>().verticalNormalizedPosition);
        }
    }

    private void OnCloseClicked()
    {
        Destroy(gameObject);
    }

    private void OnPathClicked()
    {
        // "/Tools" gives index 0 and navigates back to "", while "" gives -1 and closes the menu.
        int index = m_path.LastIndexOf(m_pathSeperator);
        if (index != -1)
        {
            NavigatePath(m_path.Substring(0, index));
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
