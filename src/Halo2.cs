using UnityEngine;

public class Halo2 : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Same rate as Halo, in the opposite direction.
        transform.Rotate(-Vector3.forward * 2);
    }
}
