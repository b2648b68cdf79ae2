/*
 * Spins its object about world up by 2 degrees each frame, so the spin speed depends on the frame
 * rate.
 */
using UnityEngine;

public class Windmill : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(Vector3.up * 2f, Space.World);
    }
}
