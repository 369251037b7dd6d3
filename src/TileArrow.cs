/*
 * Draws a path as a chain of sprites, one per tile: a start cap, straight or corner pieces in
 * between, and an end cap, each chosen from the coordinates of neighbouring tiles. Sprite
 * renderers are kept as children and reused across calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileArrow : MonoBehaviour
{
    public ObjectGrid m_grid;

    public Sprite[] m_capStartSprites;
    public Sprite[] m_straightSprites;
    public Sprite[] m_cornerSprites;
    public Sprite[] m_capEndSprites;

    List<SpriteRenderer> m_spriteRenderers = new List<SpriteRenderer>();

    public void SetGrid(ObjectGrid grid)
    {
        m_grid = grid;
    }

    public void SetPath(List<ObjectTile> path)
    {
        // The pool only grows; renderers beyond the path length are hidden below.
        for (int i = m_spriteRenderers.Count; i < path.Count; i++)
        {
            GameObject spriteObj = new GameObject("Sprite", new System.Type[] { typeof(SpriteRenderer) });
            spriteObj.transform.SetParent(transform);

            SpriteRenderer renderer = spriteObj.GetComponent<SpriteRenderer>();
            renderer.sortingLayerName = "Player";

            m_spriteRenderers.Add(renderer);
        }

        for (int i = 0; i < m_spriteRenderers.Count; i++)
        {
            // A one-tile path hides every piece, because no piece has a direction.
            if (i < path.Count && path.Count > 1)
            {
                m_spriteRenderers[i].gameObject.SetActive(true);
                m_spriteRenderers[i].transform.position = path[i].transform.position;

                if (i == 0)
                {
                    ObjectTile current = path[i];
                    ObjectTile next = path[i + 1];
                    if (current.m_x == next.m_x)
                    {
                        // Start cap index is 0 when the path heads toward lower x, 1 toward higher
                        // x, 2 toward higher y and 3 toward lower y.
                        m_spriteRenderers[i].sprite = current.m_y > next.m_y ? m_capStartSprites[3] : m_capStartSprites[2];
                    }
                    else if (current.m_y == next.m_y)
                    {
                        m_spriteRenderers[i].sprite = current.m_x > next.m_x ? m_capStartSprites[0] : m_capStartSprites[1];
                    }

                }
                else if (i < path.Count - 1)
                {
                    ObjectTile previous = path[i - 1];
                    ObjectTile next = path[i + 1];
                    // Middle pieces compare the tiles on both sides. The same column gives
                    // straight [1] and the same row gives straight [0]. Otherwise a corner is
                    // chosen by the signs of the x and y change: previous (1,1) to next (2,2)
                    // picks corner [0].
                    if (previous.m_x == next.m_x)
                    {
                        m_spriteRenderers[i].sprite = m_straightSprites[1];
                    }
                    else if (previous.m_y == next.m_y)
                    {
                        m_spriteRenderers[i].sprite = m_straightSprites[0];
                    }
                    else
                    {
                        if (next.m_x > previous.m_x)
                        {
                            m_spriteRenderers[i].sprite = next.m_y > previous.m_y ? m_cornerSprites[0] : m_cornerSprites[3];
                        }
                        else if (next.m_x < previous.m_x)
                        {
                            m_spriteRenderers[i].sprite = next.m_y > previous.m_y ? m_cornerSprites[1] : m_cornerSprites[2];
                        }
                    }
                }
                else if (i == path.Count - 1)
                {
                    ObjectTile current = path[i];
                    // Here "next" is the preceding tile. The end cap is [0] when arriving toward
                    // higher x, [1] toward lower x, [2] toward lower y and [3] toward higher y.
                    ObjectTile next = path[i - 1];
                    if (current.m_x == next.m_x)
                    {
                        m_spriteRenderers[i].sprite = current.m_y > next.m_y ? m_capEndSprites[3] : m_capEndSprites[2];
                    }
                    else if (current.m_y == next.m_y)
                    {
                        m_spriteRenderers[i].sprite = current.m_x > next.m_x ? m_capEndSprites[0] : m_capEndSprites[1];
                    }
                }
            }
            else
            {
                m_spriteRenderers[i].gameObject.SetActive(false);
            }
        }
    }
}
