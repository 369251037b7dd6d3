/*
 * Shows one ship tile as normal or damaged, using the index fixed by SetSpriteIdx to pick the same
 * slot from both sprite arrays. A tile holding a Cannon ignores hits, and OnRepair restores it.
 */
using UnityEngine;

public class ShipTile : MonoBehaviour
{
    public SpriteRenderer m_spriteRenderer;
    public Sprite[] m_normalSprites;
    public Sprite[] m_damagedSprites;

    public bool m_damaged;

    private int m_spriteIdx;

    public void SetSpriteIdx(int idx)
    {
        m_spriteIdx = idx;
        m_spriteRenderer.sprite = m_normalSprites[m_spriteIdx];
    }

    public void OnHit()
    {
        var tile = GetComponent<ObjectTile>();
        if (tile.GetFirstContained<Cannon>())
        {
            return;
        }

        m_damaged = true;
        m_spriteRenderer.sprite = m_damagedSprites[m_spriteIdx];
    }

    public void OnRepair()
    {
        m_damaged = false;
        m_spriteRenderer.sprite = m_normalSprites[m_spriteIdx];
    }
}
