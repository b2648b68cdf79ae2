/*
 * Base class for scene singletons. Each subclass's Awake publishes itself as the static Instance,
 * so the last one to wake wins, and unless _isDestory is ticked the object survives scene loads.
 */
using UnityEngine;

/// <summary>
/// MonoBehaviour单例
/// 开发时注意：子类不应该在Awake或Start方法有依赖于实例的操作
/// 必须执行base.Awake()和base.OnDestory()方法
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    [SerializeField]
    private bool _isDestory;
    public static T Instance;

    public virtual void Awake()
    {
        Instance = this as T;
        if (!_isDestory)
            DontDestroyOnLoad(gameObject);
    }

    public virtual void OnDestory()
    {
        Instance = null;
    }
}
