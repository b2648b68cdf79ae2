/*
 * Swings the object back and forth along local x between -distance and +distance, at its starting
 * y and z, turning to face the way it moves. Start sets both ends and the first target. Each
 * frame, Move switches target and rotation at an end, then steps toward the target by speed ×
 * deltaTime.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Yu : MonoBehaviour
{
    private float radian = 0;              //弧度的一半
    /// <summary>
    /// 左右运动的速度
    /// </summary>
    [Header("左右运动的速度")]
    public float speed = 1;                //物体的运动速度

    /// <summary>
    /// 左右运动的距离
    /// </summary>
    [Header("左右运动的距离")]
    public float distance = 18;                   //左右运动的距离
    private float dsLeft = 100;
    /// <summary>
    /// 左边距的坐标
    /// </summary>
    [Header("左边距的坐标")]
    private Vector3 left = new Vector3(0, 0, 0);
    private float dsRigth = 100;
    /// <summary>
    /// 右边距的坐标
    /// </summary>
    [Header("右边距的坐标")]
    private Vector3 rigth = new Vector3(0, 0, 0);
    private Vector3 targetPos = new Vector3(0, 0, 0);
    /// <summary>
    /// 是否向右，默认向右
    /// </summary>
    [Header("是否向右，默认向右")]
    public bool rightBool = true;

    void Start()
    {
        // Both ends keep the starting y and z, so the object moves on x only. From another x it
        // first slides to the target end.
        left = new Vector3(-distance, transform.localPosition.y, transform.localPosition.z);
        rigth = new Vector3(distance, transform.localPosition.y, transform.localPosition.z);
        // True sends it first toward the left end at -distance; false sends it toward the right
        // end.
        if (rightBool)
        {
            targetPos = left;
        }
        else
        {
            targetPos = rigth;
        }
    }
    void Update()
    {
        Move();
    }
    void Move()
    {
        dsLeft = (transform.localPosition - left).magnitude;
        dsRigth = (transform.localPosition - rigth).magnitude;
        // MoveTowards stops exactly on the target, so the distance reaches 0 and the turn
        // triggers. With distance 18 and speed 1, each leg takes 36 s.
        if (dsLeft <= 0)
        {
            targetPos = rigth;
            // Faces 180° while heading right and 0° while heading left.
            transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
        if (dsRigth <= 0)
        {
            targetPos = left;
            transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetPos, speed * Time.deltaTime);
    }
}
