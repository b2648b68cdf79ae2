using UnityEngine;

public class WaterPlane : MonoBehaviour
{
    /// <summary>
    /// 浪花
    /// </summary>
    [Header("浪花")]
    [SerializeField]
    GameObject spray;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Only colliders tagged Hero play the falling sound and spawn a spray at the point where they
    /// enter.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        Debug.Log(other.tag);
        if (other.CompareTag("Hero"))
        {
            MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundFalling,false);
            Instantiate(spray, other.transform.position, Quaternion.Euler(Vector3.zero));
        }
    }
}
