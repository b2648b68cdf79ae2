/*
 * Activates only the child objects whose language matches AppSetting.Instance.language and hides
 * the rest, once at Start; a later language change needs another call to the public Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageObj : MonoBehaviour
{
    public List<LanguageInfo> infos;

    // Start is called before the first frame update
    public void Start()
    {
        foreach (LanguageInfo info in infos)
        {
            if (info.language == AppSetting.Instance.language)
            {
                info.obj.SetActive(true);
            }
            else
            {
                info.obj.SetActive(false);
            }
        }
    }

    [System.Serializable]
    public class LanguageInfo
    {
        public SystemLanguage language;
        public GameObject obj;
    }
}
