/*
 * Growth-stage behaviour that keeps a pet wandering. PetAnim loops forever, picking one of five
 * animations at random, and only the Walk choice makes Update move the parent forward at one unit
 * per second in its own space. Touching a railing or another pet adds a random 150 to 209 degrees
 * to the parent's x Euler angle.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ChildPeriod : BasePeriod
{
    protected string[] aniName = new string[] { "Idle", "Happy","Walk", "Foraging", "Rotate" };

    private void Update()
    {
        if (isMoving)
        {
            transform.parent.Translate(Vector3.forward * Time.deltaTime, Space.Self);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Railing") || other.CompareTag("Pet"))
        {
            rota = UnityEngine.Random.Range(150, 210);
            transform.parent.localEulerAngles = new Vector3(transform.parent.localEulerAngles.x + rota,
                transform.parent.localEulerAngles.y, transform.parent.localEulerAngles.z);
        }
    }

    public override IEnumerator PetAnim()
    {
        yield return null;

        while (true)
        {
            aniIndex = UnityEngine.Random.Range(0, 5);
            anim.Play(aniName[aniIndex]);
            if (aniIndex == 2)
            {
                isMoving = true;
            }
            else
            {
                isMoving = false;
            }
            // Happy, Foraging and Rotate each hold for 1.3 s. Idle waits 2 s and Walk waits 4 s,
            // from index + 2.
            if (aniIndex == 3 || aniIndex == 4 || aniIndex == 1)
                yield return new WaitForSeconds(1.3f);
            else
                yield return new WaitForSeconds(aniIndex + 2);
        }
    }
}
