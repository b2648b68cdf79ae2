/*
 * Spins the object about its own up axis by 2 degrees every frame.
 */
using UnityEngine;

public class CoinAnim : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(transform.up * 2, Space.World);
    }
}
