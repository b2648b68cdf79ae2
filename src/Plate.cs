/*
 * Bridge plank driven by the Hero. While isScale is set, it grows along local y at 6 units per
 * second until it passes the gap to the next stage plus 1, then asks the Hero to stop. While
 * rotating, it tips about z at a speed that falls each frame and reports its length once it nears
 * 90 degrees.
 */
using UnityEngine;
using DG.Tweening;

public class Plate : MonoBehaviour
{
    [HideInInspector]
    public bool isScale;
    [HideInInspector]
    private bool _isRotate = false;

    public bool isRotate {
        // Any assignment, even false, resets the starting speed to 8.
        set { _isRotate = value;rotateSpeed = 8; }
    }

    float rotateSpeed = 8;

    private void Update()
    {
        if (Hero.Instance.isDie)
        {
            return;
        }
        if (isScale)
        {
            transform.localScale += Vector3.up * 6 * Time.deltaTime;
            if (GetLength() > StageControl.Instance.GetNextDis() + 1f)
            {
                Hero.Instance.StopPlateScale();
            }
        }

        if (_isRotate)
        {
            transform.localEulerAngles += Vector3.forward * rotateSpeed;
            rotateSpeed -= 0.3f;

            // Within 8 degrees of 90 it snaps to an exact pose before reporting.
            if (Mathf.Abs(transform.localEulerAngles.z - 90) < 8)
            {
                transform.localEulerAngles = new Vector3(0, 90, 90);
                Hero.Instance.PlateRotateComplete(GetLength());
                isRotate = false;
            }
        }
    }

    public void Reset()
    {
        // The plank's length is its local y scale, so this hidden starting pose gives a length of
        // 0.06.
        transform.localPosition = new Vector3(0, 0.05f, 0.4f);
        transform.localRotation = Quaternion.Euler(0, 90, 0);
        transform.localScale = new Vector3(0.06f, 0.06f, 0.8f);
        gameObject.SetActive(false);
    }

    public float GetLength()
    {
        return transform.localScale.y;
    }
}
