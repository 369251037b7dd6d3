using UnityEngine;

/// <summary>
/// Empty; it does nothing at runtime.
/// </summary>
public class first : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
