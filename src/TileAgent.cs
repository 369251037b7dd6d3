/*
 * Moves an object tile by tile across an ObjectGrid. Move computes an L-shaped path, and Update
 * steps along it on a timer, updates which tile holds the agent and calls back with each tile
 * reached. Meanwhile the transform eases toward the current node. A caller can set
 * m_pathMovementPaused, even from inside the callback, to hold the agent on a tile. PreviewMove
 * shows the same path with a TileArrow.
 */
using System.Collections.Generic;
using UnityEngine;
using PowerTools;

public class TileAgent : MonoBehaviour
{
    [SerializeField]
    TileArrow m_arrowPrefab;

    public ObjectGrid m_grid;
    public ObjectTile m_current;
    public float m_pathMovementTimer = 0.0f;
    public bool m_pathMovementPaused = false;
    public ObjectTile m_pathNodeTarget;

    public AudioCue m_cueMove;

    /// <summary>
    /// -1 means no path is in progress; IsPathing tests exactly this.
    /// </summary>
    int m_pathIndex = -1;
    List<ObjectTile> m_path;
    TileArrow m_arrow;
    System.Action<bool, ObjectTile> m_progressCallback;

    public void PreviewMove(ObjectTile target)
    {
        if (target != null)
        {
            List<ObjectTile> path = CalculatePath(m_current, target);
            if (path != null)
            {
                m_arrow.gameObject.SetActive(true);
                m_arrow.SetPath(path);
            }
        }
        else
        {
            m_arrow.gameObject.SetActive(false);
        }
    }

    public void Move(ObjectTile target, System.Action<bool, ObjectTile> progressCallback = null)
    {
        if (m_current == null)
        {
            // The first placement snaps onto the target with no path and no callback.
            m_current = target;
            m_current.m_contains.Add(this);
            transform.position = target.transform.position;
        }
        else if (target != m_current)
        {
            // A finished path has already reported its last tile, which is now the start tile.
            if (!IsPathing())
            {
                m_pathNodeTarget = null;
            }
            m_path = CalculatePath(m_current, target);
            m_progressCallback = progressCallback;
            m_pathIndex = 0;
            // The first step comes after 0.2 s; later steps wait 0.4 s.
            m_pathMovementTimer = 0.2f;
        }
    }

    public void Stop()
    {
        m_path = null;
        m_pathIndex = -1;
        // Keeps the easing target on the tile where the agent stopped.
        m_pathNodeTarget = m_current;
        m_pathMovementPaused = false;
    }

    public bool IsPathing()
    {
        return m_pathIndex != -1;
    }

    public List<ObjectTile> GetPath()
    {
        return m_path;
    }

    public List<ObjectTile> CalculatePath(ObjectTile current, ObjectTile target)
    {
        // The same tile gives null rather than an empty path.
        if (current == target)
        {
            return null;
        }

        List<ObjectTile> path = new List<ObjectTile>();
        int sx = target.m_x - current.m_x;
        if (sx != 0)
        {
            sx /= Mathf.Abs(sx);
        }
        int sy = target.m_y - current.m_y;
        if (sy != 0)
        {
            sy /= Mathf.Abs(sy);
        }

        // Walks along x first on the starting row, then along y on the target column. The path
        // therefore begins with the current tile and has |dx|+|dy|+1 tiles: (1,1) to (3,0) gives
        // (1,1), (2,1), (3,1), (3,0).
        for (int x = current.m_x; x != target.m_x; x += sx)
        {
            path.Add(m_grid.GetTile(x, current.m_y));
        }
        for (int y = current.m_y; y != target.m_y; y += sy)
        {
            path.Add(m_grid.GetTile(target.m_x, y));
        }
        path.Add(target);

        return path;
    }

    private void Awake()
    {
        if (m_arrowPrefab)
        {
            m_arrow = Instantiate<TileArrow>(m_arrowPrefab);
        }
    }

    private void Update()
    {
        if (m_path != null && !m_pathMovementPaused)
        {
            m_pathMovementTimer -= Time.deltaTime;
            if (m_pathMovementTimer < 0.0f)
            {
                if (m_pathNodeTarget && m_progressCallback != null)
                {
                    // Reports the tile reached by the previous step. Complete is true only for the
                    // last tile, reported 0.4 s after arriving on it.
                    m_progressCallback(m_pathIndex == m_path.Count - 1, m_pathNodeTarget);
                }

                // Re-read because the callback may have paused movement. Then the index does not
                // advance, and since the timer is still negative, the same tile is reported again
                // once movement resumes.
                if (!m_pathMovementPaused)
                {
                    m_pathIndex++;
                    if (m_pathIndex != m_path.Count)
                    {
                        m_current.m_contains.Remove(this);

                        m_pathNodeTarget = m_path[m_pathIndex];
                        m_current = m_pathNodeTarget;
                        m_current.m_contains.Add(this);

                        m_pathMovementTimer = 0.4f;

                        SystemAudio.Play(m_cueMove);
                    }
                    else
                    {
                        // The path ends after its last tile has been reported.
                        m_path = null;
                        m_pathIndex = -1;
                    }
                }
            }
        }

        if (m_pathNodeTarget)
        {
            // Exponential easing covers 10*deltaTime of the remaining distance each frame, about a
            // sixth at 60 fps.
            transform.position = Vector3.Lerp(transform.position, m_pathNodeTarget.transform.position, 10.0f * Time.deltaTime);
        }
    }

    private void OnDestroy()
    {
        if (m_arrow)
        {
            Destroy(m_arrow.gameObject);
        }
        if (m_current)
        {
            // Removes the agent from its tile so that GetFirstContained no longer finds it.
            m_current.m_contains.Remove(this);
        }
    }
}
