using UnityEngine;

public class Halo : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // 2 degrees per frame; at 60 fps that is 120 degrees a second.
        transform.Rotate(Vector3.forward * 2);
    }
}
