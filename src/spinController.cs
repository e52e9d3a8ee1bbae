using UnityEngine;

public class spinController : MonoBehaviour
{
    public float speed = 5;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        spin();
    }
    void spin() {
        // Turns about world Z at speed degrees per second. At 5, a full turn takes 72 seconds.
        transform.Rotate(0, 0, speed * Time.deltaTime, Space.World);
    }
}
