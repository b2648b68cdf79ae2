/*
 * Base panel: SetParam stores its argument, then calls the overridable OnRefresh.
 */
using UnityEngine;

public class BaseUpgrade : MonoBehaviour
{
    protected object param;

    public virtual void OnRefresh()
    {

    }

    public virtual void SetParam(object _param)
    {
        param = _param;
        OnRefresh();
    }
}
