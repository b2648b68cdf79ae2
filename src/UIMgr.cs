/*
 * Singleton registry and switcher for full-screen layers and dialogs. Start runs LoadUI, which
 * first registers layers and dialogs already placed under the two roots, then instantiates
 * Resources prefabs only for ids still missing, so scene objects win over prefabs and the first
 * object for any id is kept. Every registered object starts inactive except the splash layer,
 * which becomes the current layer. ShowLayer hides the current layer before showing the next;
 * dialogs are shown without touching layers.
 */
using System.Collections.Generic;
using UnityEngine;
using Enums;

public class UIMgr : MonoSingleton<UIMgr>
{

    [SerializeField]
    Transform _layerRoot;

    [SerializeField]
    Transform _dlgRoot;

    BaseLayer _showLayer;

    [HideInInspector]
    public Vector2 size;

    Dictionary<LayerId, BaseLayer> _layers = new Dictionary<LayerId, BaseLayer>();

    Dictionary<DlgId, BaseDlg> _dlgs = new Dictionary<DlgId, BaseDlg>();

    public override void Awake()
    {
        base.Awake();
        // Records the root RectTransform's sizeDelta at Awake as the UI size.
        size = GetComponent<RectTransform>().sizeDelta;
    }

    void Start()
    {
        LoadUI();
    }

    void LoadUI()
    {

        // The true argument includes inactive children, so layers disabled in the scene are still
        // found.
        var layers = _layerRoot.GetComponentsInChildren<BaseLayer>(true);
        foreach (var layer in layers)
        {
            if (!_layers.ContainsKey(layer.id))
            {
                if (layer.id == LayerId.LayerSplash)
                {
                    _showLayer = layer;
                    layer.gameObject.SetActive(true);
                }
                else
                {
                    layer.gameObject.SetActive(false);
                }
                _layers.Add(layer.id, layer);
            }
        }

        var dlgs = _dlgRoot.GetComponentsInChildren<BaseDlg>(true);
        foreach (var dlg in dlgs)
        {
            if (!_dlgs.ContainsKey(dlg.id))
            {
                dlg.gameObject.SetActive(false);
                _dlgs.Add(dlg.id, dlg);
            }

        }

        // Each prefab must carry a BaseLayer, or GetComponent returns null and reading its id
        // throws.
        GameObject[] layerPrefabs = Resources.LoadAll<GameObject>("Prefabs/UIs/Layers");
        foreach (var layerPrefab in layerPrefabs)
        {
            LayerId id = layerPrefab.GetComponent<BaseLayer>().id;
            if (!_layers.ContainsKey(id))
            {
                BaseLayer layer = Instantiate(layerPrefab, _layerRoot).GetComponent<BaseLayer>();
                layer.gameObject.SetActive(false);
                layer.transform.localScale = Vector3.one;
                _layers.Add(id, layer);
            }
        }

        GameObject[] dlgPrefabs = Resources.LoadAll<GameObject>("Prefabs/UIs/Dlgs");
        foreach (var dlgPrefab in dlgPrefabs)
        {
            DlgId id = dlgPrefab.GetComponent<BaseDlg>().id;
            if (!_dlgs.ContainsKey(id))
            {
                BaseDlg dlg = Instantiate(dlgPrefab, _dlgRoot).GetComponent<BaseDlg>();
                dlg.gameObject.SetActive(false);
                dlg.transform.localScale = Vector3.one;
                _dlgs.Add(id, dlg);
            }
        }
    }


    public void ShowLayer(LayerId id, params object[] objs)
    {
        Debug.Log("ShowLayer0");
        // Showing the current layer again calls its OnShow with no arguments and skips OnHide;
        // objs are not passed on.
        if (_showLayer != null && _showLayer.id == id)
        {
            Debug.Log("ShowLayer1");
            _showLayer.OnShow();
            return;
        }
        if (_showLayer != null)
        {
            _showLayer.OnHide();
        }
        if (_layers.ContainsKey(id))
        {
            _showLayer = _layers[id];
            _showLayer.OnShow(objs);
        }
        else
        {
            Debug.Log("can't find layer:" + id);
        }
    }

    public void ShowDlg(DlgId id, params object[] objs)
    {
        // Dialogs are independent of layers; showing one hides nothing here.
        if (_dlgs.ContainsKey(id))
        {
            _dlgs[id].OnShow(objs);
        }
        else
        {
            Debug.Log("can't find dlg:" + id);
        }
    }

    /// <summary>
    /// Returns null for an id that LoadUI did not register, which includes every id before Start
    /// has run.
    /// </summary>
    public BaseLayer GetLayer(LayerId id)
    {
        if (_layers.ContainsKey(id))
        {
            return _layers[id];
        }
        else
        {
            return null;
        }
    }

    public BaseDlg GetDlg(DlgId id)
    {
        if (_dlgs.ContainsKey(id))
        {
            return _dlgs[id];
        }
        else
        {
            return null;
        }
    }
}
