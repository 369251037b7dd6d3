/*
 * Grid cell that records its coordinates and the TileAgents standing on it, which TileAgent adds
 * and removes as it moves.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectTile : MonoBehaviour
{
    public ObjectGrid m_grid;
    public int m_x;
    public int m_y;
    public List<TileAgent> m_contains = new List<TileAgent>();

    public T GetFirstContained<T>() where T : MonoBehaviour
    {
        // Returns the T of the first agent carrying one, or null.
        TileAgent found = m_contains.Find(x => x.GetComponent<T>());
        if (found)
        {
            return found.GetComponent<T>();
        }
        return null;
    }
}
