using UnityEngine;

public class DontDestroyScript : MonoBehaviour
{

    /// <summary>
    /// Keeps this object across scene loads. Unity applies this only to root objects.
    /// </summary>
    void Start()
    {
        DontDestroyOnLoad(this);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
