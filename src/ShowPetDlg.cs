/*
 * Presents a newly shown pet. OnShow takes its info and data; EnterShow then waits for the game
 * layer's gift display to end, spawns the pet model for the target camera and reveals the name and
 * the guide panel. The button handler plays the exit animation, removes the model and hides the
 * dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShowPetDlg : BaseDlg 
{
    [SerializeField]
    GameObject savePetPoint;
    [SerializeField]
    Text petTip;
    [SerializeField]
    GameObject petImg;
    [SerializeField]
    GameObject dlgBg;

    GameObject showPet;

    Constants.PetInfo petInfo;
    Constants.PetData petData;

    public override void OnShow(object objs)
    {
        // objs must be an object array holding the PetInfo at index 0 and the PetData at index 1;
        // any argument that is not an array throws when indexed.
        petInfo = (objs as object[])[0] as Constants.PetInfo;
        petData = (objs as object[])[1] as Constants.PetData;
        dlgBg.SetActive(false);
        savePetPoint.SetActive(false);
        base.OnShow(objs);
        StartCoroutine(EnterShow());
    }

    public void OnBtnLisiter()
    {
        SoundManager.Instance.Play(Constants.SoundId.SoundBtn);
        StartCoroutine(ExitShow());
    }

    public IEnumerator EnterShow()
    {
        // Yields every frame while isShowGift is set, so the pet appears only after the gift
        // display ends.
        while((UIMgr.Instance.GetLayer(Enums.LayerId.LayerGame) as GameLayer).isShowGift)
        {
            yield return true;
        }
        if (petInfo != null)
        {
            // Destroying any earlier model keeps only one spawned pet alive.
            if (showPet != null)
            {
                Destroy(showPet);
            }
            showPet = Instantiate(PrefabMgr.Instance.GetPrefab(petInfo.prefab));
            showPet.GetComponent<BasePet>().InitData(petData);
            showPet.GetComponent<BasePet>().SetWalk();
            showPet.transform.localScale = Vector3.one;
            TargetCamera.Instance.ShowHero(showPet);
            petTip.transform.gameObject.SetActive(true);
            petImg.SetActive(true);
            petTip.text = petInfo.name;
            savePetPoint.SetActive(true);
            savePetPoint.GetComponent<Animator>().Play("GuideSavePet_Enter");
            dlgBg.SetActive(true);
        }
    }

    IEnumerator ExitShow()
    {
        yield return null;
        savePetPoint.GetComponent<Animator>().Play("GuideSavePet_Exit");
        // The half-second wait lets the exit animation play before the model is destroyed and the
        // dialog hides.
        yield return new WaitForSeconds(0.5f);
        petImg.SetActive(false);
        if(showPet!=null)
        {
            Destroy(showPet);
        }
        OnHide();
    }


}
