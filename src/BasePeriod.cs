/*
 * Runs an idle pet's behaviour on its own. Awake caches the Animation, Rigidbody and BoxCollider.
 * SetFarmIdle starts a coroutine that keeps picking a random clip, and Update moves the parent
 * forward while the Walk clip is the current choice. Touching an object tagged Railing or Pet
 * turns the parent by a random angle. Disabling the object stops the loop.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class BasePeriod : MonoBehaviour
{
    [HideInInspector] public Animation anim;
    [HideInInspector] public Rigidbody rigid;
    [HideInInspector] public BoxCollider boxCollider;
    public Constants.PeriodType period;

    protected bool isMoving; //是否移动

    protected Coroutine petCoroutine;

    protected int aniIndex;

    protected string[] _AniName = new[] {"Idle", "Foraging", "Walk", "Happy"};


    //旋转角度
    protected int rota=180;

    public virtual void Awake()
    {
        anim = GetComponent<Animation>();
        rigid = GetComponent<Rigidbody>();
        boxCollider = GetComponent<BoxCollider>();
    }

    private void Update()
    {
        if (isMoving)
        {
            // Moves the parent rather than this object, at one unit per second along the parent's
            // own forward axis.
            transform.parent.Translate(Vector3.forward*Time.deltaTime,Space.Self);
        }
    }

    private  void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Railing")||other.CompareTag("Pet"))
        {
            // Random.Range with ints excludes the upper bound, so the turn is 150 to 209 degrees,
            // and it is added to the parent's local x angle.
            rota = Random.Range(150, 210);
            transform.parent.localEulerAngles = new Vector3(transform.parent.localEulerAngles.x+rota,transform.parent.localEulerAngles.y,transform.parent.localEulerAngles.z);
        }
        
    }
    

    public virtual Vector3 GetSize()
    {
        Vector3 size = boxCollider.size;
        // Scales the collider size per axis by this object's own localScale; size (1, 2, 1) with
        // scale 0.5 gives (0.5, 1, 0.5).
        return new Vector3(size.x * transform.localScale.x, size.y * transform.localScale.y,
            size.z * transform.localScale.z);
    }
    
    public virtual void SetFarmIdle()
    {
        // An earlier loop is stopped first so only one PetAnim runs per pet.
        if (petCoroutine != null)
        {
            StopCoroutine(petCoroutine);
            petCoroutine = null;
        }
        petCoroutine = StartCoroutine(PetAnim());
    }

    public virtual IEnumerator PetAnim()
    {
        yield return null;
        while (true)
        {
            // Each choice lasts aniIndex+2 seconds, so 2 to 5 seconds, and only Walk moves the pet.
            aniIndex = Random.Range(0, 4);
            anim.Play(_AniName[aniIndex]);
            if (aniIndex == 2)
            {
                isMoving = true;
            }
            else
            {
                isMoving = false;
            }
            yield return new WaitForSeconds(aniIndex+2);
        }
    }

    private void OnDisable()
    {
        if (petCoroutine != null)
        {
            StopCoroutine(petCoroutine);
            petCoroutine = null;
        }
    }
}
