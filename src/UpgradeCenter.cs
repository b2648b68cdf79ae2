/*
 * Switches among upgrade panels through their tab toggles. Each entry in infos ties an upgrade
 * type, a ToggleSelect tab and a BaseUpgrade panel. Selecting by type or by tab shows that panel
 * and refreshes it. SetParam passes a value to the panel of the current tab, so a selection must
 * come first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeCenter : MonoBehaviour
{
    [SerializeField]
    private List<Constants.UpgradeInfo> infos;

    [SerializeField]
    private ToggleSelect lastSelect;

    public void SetUpgrade(Constants.UpgradeType type)
    {
        // Activates and refreshes each panel whose type matches and deactivates the rest.
        foreach (var item in infos)
        {
            if (item.type == type)
            {
                item.upgrade.gameObject.SetActive(true);
                item.upgrade.OnRefresh();
            }
            else
            {
                item.upgrade.gameObject.SetActive(false);
            }
        }
    }

    public void SetSelect(ToggleSelect select)
    {
        // Reselecting the current tab does nothing, so the panel is not refreshed here; SetParam
        // refreshes it instead.
        if(lastSelect == select)
            return;
        if (lastSelect != null)
        {
            Debug.Log("lastSelect  false"+lastSelect.gameObject);

            lastSelect.SetSelect(false);
        }

        var info = infos.Find(item => item.toggle == select);
        SetUpgrade(info.type);

        lastSelect = select;
        select.SetSelect(true);
        // Guide step: between PetPoint and UpgradePet, each tab change fires UpgradePet_1.
        if (AppData.Instance.completeGuids.Contains(Constants.GuideId.PetPoint)
            && !AppData.Instance.completeGuids.Contains(Constants.GuideId.UpgradePet))
        {
            EventCenter.Instance.TriggerEvent(EventCenter.EventKey.UpgradePet_1, Constants.GuideId.PetPoint);
            Debug.LogError("TriggerEvent.......");
        }
    }

    public void SetSelect(Constants.UpgradeType type)
    {
        Debug.Log(type);
        var info = infos.Find(item => item.type == type);
        // Turning the Toggle on keeps the UI toggle in step with a tab chosen in code.
        info.toggle.GetComponent<Toggle>().isOn = true;
        SetSelect(info.toggle);
    }

    public void SetParam(object param)
    {
        var info = infos.Find(item => item.toggle == lastSelect);
        info.upgrade.SetParam(param);
        info.upgrade.OnRefresh();
    }

    public void OnBtnListener(GameObject obj)
    {
        switch (obj.name)
        {
            default:
            {
                break;
            }
        }
    }
}
