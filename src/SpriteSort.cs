/*
 * Sets the sprite's sorting order from its height so lower objects draw in front; for example, y
 * 2.7 gives order -2.
 */
using UnityEngine;

public class SpriteSort : MonoBehaviour
{
    SpriteRenderer m_spriteRenderer = null;

    void Awake()
    {
        m_spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void LateUpdate()
    {
        m_spriteRenderer.sortingOrder = -Mathf.FloorToInt(transform.position.y);
    }
}
