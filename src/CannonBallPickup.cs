/*
 * Caches the TileAgent on the same GameObject during Awake.
 */
using UnityEngine;

public class CannonBallPickup : MonoBehaviour
{
    public TileAgent m_tileAgent;

    void Awake()
    {
        m_tileAgent = GetComponent<TileAgent>();
    }
}
