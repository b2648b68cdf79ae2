/*
 * Base for screen layers. OnShow plays the Animator's "Show" state and OnHide its "Hide" state;
 * the object is deactivated only when the hide animation reports its end through OnAnimListener.
 * Without an Animator, hiding deactivates the object at once.
 */
using UnityEngine;

public class BaseLayer : MonoBehaviour
{
    public Enums.LayerId id;

    protected Animator animator;

    protected Coroutine animCoroutine;
    /// <summary>
    /// 存储层的参数
    /// </summary>
    protected object[] _params;

    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();
    }
    protected virtual void Start()
    {

    }

    public virtual void OnShow(params object[] objs)
    {
        _params = objs;
        gameObject.SetActive(true);
        if (animator != null)
        {
            animator.Play("Show");
        }
    }

    public virtual void OnRefresh()
    {
    }

    public virtual void OnHide()
    {
        if (animator != null)
        {
            animator.Play("Hide");
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only the name "Hide" deactivates the object; any other name is ignored.
    /// </summary>
    public void OnAnimListener(string animName)
    {
        if (animName == "Hide")
        {
            gameObject.SetActive(false);
        }
    }
}
