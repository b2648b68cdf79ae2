using UnityEngine;


/// <summary>
/// Callback that receives a score amount.
/// </summary>
public delegate void DeleAddScore(int value);
