/*
 * Shows either adItem or noAdItem at start, following the AppSetting isAd flag; either reference
 * may be left unset.
 */
using UnityEngine;

public class AdOBj : MonoBehaviour
{
    public GameObject adItem;
    public GameObject noAdItem;

    void Start()
    {
        if (adItem != null)
        {
            adItem.SetActive(MonoSingleton<AppSetting>.Instance.isAd);
        }
        
        if (noAdItem != null)
        {
            noAdItem.SetActive(!MonoSingleton<AppSetting>.Instance.isAd);
        }
    }
}
