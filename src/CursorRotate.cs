/*
 * Spins the object about its local forward axis by rotateSpeed degrees every frame.
 */
using UnityEngine;

public class CursorRotate : MonoBehaviour
{
    public float rotateSpeed = 3;
    void Update()
    {
        transform.Rotate(Vector3.forward * rotateSpeed, Space.Self);
    }
}
