using System.Collections.Generic;
using UnityEngine;

public class PetTipDlg : BaseDlg
{
    [SerializeField]
    private PetTipItem tipItem;
    private List<Constants.PetInfo> petInfos;
    private List<PetTipItem> items = new List<PetTipItem>();


    public override void OnShow(object objs)
    {
        base.OnShow(objs);
        // Tips come only from the first pet data entry; an empty petDatas list throws here.
        petInfos = ConfigManager.Instance.petConfig.GetPetInfos(AppData.Instance.petDatas[0].id);
        for (int i = 0; i < petInfos.Count; i++)
        {
            // Item views are pooled: existing ones are reused, and new ones are cloned from the
            // template under the same parent. Extra items left from a longer earlier list are
            // hidden below.
            if (items.Count > i)
            {
                items[i].OnShow(petInfos[i]);
                items[i].gameObject.SetActive(true);
            }
            else
            {
                PetTipItem item = Instantiate(tipItem, tipItem.transform.parent);
                item.OnShow(petInfos[i]);
                item.gameObject.SetActive(true);
                items.Add(item);
            }
        }
        for (int i = petInfos.Count; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }
    }

    public void OnBtnLisitener()
    {
        MonoSingleton<SoundManager>.Instance.Play(Constants.SoundId.SoundBtn);
        OnHide();
    }
}
