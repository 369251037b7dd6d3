/*
 * Builds a rectangular grid of ObjectTile instances centred on this transform and looks tiles up
 * by column and row. Tiles are stored column by column, so GetTile can index the list directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectGrid : MonoBehaviour
{
    [SerializeField]
    bool m_setupOnAwake = false;
    [SerializeField]
    Vector2 m_gridSize;
    [SerializeField]
    Vector2 m_gridSpacing;
    [SerializeField]
    ObjectTile m_tilePrefab;
    

    public List<ObjectTile> m_tiles;

    public void Setup()
    {
        // This is the offset of the first tile centre that keeps the grid centred. With 4 columns
        // at spacing 1 it is -1.5, giving x positions -1.5, -0.5, 0.5 and 1.5.
        Vector2 centre = -m_gridSpacing * m_gridSize * 0.5f + m_gridSpacing * 0.5f;
        for (int x = 0; x < m_gridSize.x; x++)
        {
            for (int y = 0; y < m_gridSize.y; y++)
            {
                ObjectTile tile = Instantiate<ObjectTile>(m_tilePrefab, transform);
                tile.m_grid = this;
                tile.m_x = x;
                tile.m_y = y;
                tile.transform.localPosition = centre + new Vector2(x * m_gridSpacing.x, y * m_gridSpacing.y);
                m_tiles.Add(tile);
            }
        }
    }

    public ObjectTile GetTile(int x, int y)
    {
        // Coordinates outside the grid return null instead of throwing.
        if (x < 0 || x >= m_gridSize.x || y < 0 || y >= m_gridSize.y)
        {
            return null;
        }
        // Matches the x-outer, y-inner order of Setup: in a 4x3 grid, tile (2,1) is at 2*3+1 = 7.
        int index = x * Mathf.FloorToInt(m_gridSize.y) + y;
        return m_tiles[index];
    }

    // Use this for initialization
    private void Awake()
    {
        if (m_setupOnAwake)
        {
            Setup();
        }
    }

    private void OnDrawGizmos()
    {
        Vector3 size = m_gridSize * m_gridSpacing;
        // Outlines the whole grid extent around the transform.
        Gizmos.DrawWireCube(transform.position, size);
    }
}
