/*
 * Follows the hero's stage from a side view. Each frame while the hero runs, it widens the
 * orthographic size when the next gap is long and shrinks it back toward 8. It also slides the
 * camera so the stage midpoint drifts toward a fixed spot on the screen.
 */
using UnityEngine;

public class GameCamera : MonoSingleton<GameCamera>
{
    public Camera heroCamera;
    public Hero hero;
    Vector3 targetPos;

    void Start()
    {
        // The target spot is centred across the screen and 38.2% of the way up.
        targetPos = new Vector3(Screen.width / 2, Screen.height * 0.382f);
    }

    public void Update()
    {
        if (hero.isDie || !hero.isRun) return;

        Vector3 screenP = heroCamera.WorldToScreenPoint(StageControl.Instance.midPos);

        float disX = StageControl.Instance.GetNextDisX();

        float size = heroCamera.orthographicSize;
        if (disX > 5f)
        {
            // The size limit grows by 1.6 for each unit of gap beyond 5, and the size itself
            // changes by one unit per second. For example, disX 7 lets the size reach 11.2.
            if (size < 8f + (disX - 5f) * 1.6f)
            {
                heroCamera.orthographicSize += Time.deltaTime;
            }
        }
        else
        {
            if (size > 8f)
            {
                heroCamera.orthographicSize -= Time.deltaTime;
            }
        }

        Vector2 offset = Vector2.zero;
        // The move speed is the pixel error divided by 50, so larger errors are fixed faster.
        offset.x = Mathf.Abs(targetPos.x - screenP.x) / 50;
        offset.y = Mathf.Abs(targetPos.y - screenP.y) / 50;

        // A 5-pixel dead zone on each axis stops the camera from jittering around the target.
        if (targetPos.x - screenP.x > 5f)
        {
            transform.Translate(Vector3.left * Time.deltaTime * offset.x, Space.World);
        }
        else if (screenP.x - targetPos.x > 5f)
        {
            transform.Translate(Vector3.right * Time.deltaTime * offset.x, Space.World);
        }

        if (targetPos.y - screenP.y > 5f)
        {
            // Screen y is corrected by moving along world z, not world y.
            transform.Translate(Vector3.back * Time.deltaTime * offset.y, Space.World);
        }
        else if (screenP.y - targetPos.y > 5f)
        {
            transform.Translate(Vector3.forward * Time.deltaTime * offset.y, Space.World);
        }
    }
}
