/*
 * Contract for config classes that reload their data from rows of string cells.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IConfig
{
    void ReSetData(List<List<string>> data);
}
