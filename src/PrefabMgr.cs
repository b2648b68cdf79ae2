/*
 * Singleton that, in Awake, loads every GameObject under Resources/Prefabs/Roles and
 * Resources/Prefabs/Pets and serves them by asset name.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabMgr : MonoSingleton<PrefabMgr>
{
    private Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
    
    public override void Awake()
    {
        base.Awake();
        LoadPrefab();
    }
    //加载指定的预制体
    private void LoadPrefab()
    {
        //Role
        var roles = Resources.LoadAll<GameObject>("Prefabs/Roles/");
        foreach (var item in roles)
        {
            // On duplicate names the first loaded asset stays, so a role wins over a pet with the
            // same name.
            if (!_prefabs.ContainsKey(item.name))
            {
                _prefabs.Add(item.name, item);
            }
        }
        //Pets
        var pets = Resources.LoadAll<GameObject>("Prefabs/Pets");
        foreach (GameObject item in pets)
        {
            if (!_prefabs.ContainsKey(item.name))
            {
                _prefabs.Add(item.name, item);
            }
        }
        
    }

    public GameObject GetPrefab(string name)
    {
        // Unknown names give null.
        return _prefabs.ContainsKey(name) ? _prefabs[name] : null;
    }
}
