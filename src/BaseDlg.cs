/*
 * Base dialog: OnShow keeps the argument for subclasses and activates the object, and OnHide
 * deactivates it.
 */
using UnityEngine;

public class BaseDlg : MonoBehaviour
{
    public Enums.DlgId id;
    protected object _params;

    public virtual void OnShow(object objs)
    {
        _params = objs;
        gameObject.SetActive(true);
    }

    public virtual void OnHide()
    {
        gameObject.SetActive(false);
    }

    public virtual void OnRefresh()
    {

    }
}
