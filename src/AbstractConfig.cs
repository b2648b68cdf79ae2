/*
 * Base for config assets built from tables of string cells. OnEnable calls InitDict, and the
 * public ReSetData passes the rows to the subclass's ReSet.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractConfig : ScriptableObject, IConfig
{

    public virtual void OnEnable()
    {
        InitDict();
    }

    abstract internal void ReSet(List<List<string>> data);

    abstract internal void InitDict();

    abstract internal void GeneralList();

    public void ReSetData(List<List<string>> data)
    {
        ReSet(data);
    }
}
