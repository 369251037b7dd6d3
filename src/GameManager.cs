using UnityEngine;

/// <summary>
/// Empty component.
/// </summary>
public class GameManager : MonoBehaviour
{
    private void Awake()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
