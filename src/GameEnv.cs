/*
 * At start, puts the material matching the saved env value on the plane and shows only the wharf
 * object with that index.
 */
using UnityEngine;

public class GameEnv : MonoBehaviour
{
    [SerializeField]
    Material[] envObjs;

    [SerializeField]
    GameObject[] wharfObjs;

    [SerializeField]
    GameObject plane;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < envObjs.Length; i++)
        {
            if (i == (int)AppData.Instance.env)
            {
                plane.GetComponent<MeshRenderer>().material = envObjs[i];
            }
        }
        // The loop runs over envObjs.Length, so wharfObjs needs at least that many entries.
        for (int i = 0; i < envObjs.Length; i++)
        {
            wharfObjs[i].SetActive(i == (int)AppData.Instance.env);
        }
    }
}
