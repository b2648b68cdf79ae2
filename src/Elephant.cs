/*
 * Elephant pet type, using BasePet behaviour unchanged.
 */
using UnityEngine;

public class Elephant : BasePet
{
}
