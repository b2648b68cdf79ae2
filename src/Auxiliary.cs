/*
 * Grows a strip along its local x while isScale is set, stretching the texture tiling to match,
 * until the strip is one unit longer than the stage's next distance. Reset puts it back to its
 * start and hides it.
 */
using UnityEngine;

public class Auxiliary :MonoBehaviour
{
    private GameObject curPlate;
    [HideInInspector]
    public bool isScale;
    private GameObject platePrefab;
    [SerializeField]
    Material mat;

    void Update()
    {
        if (Hero.Instance.isDie)
        {
            return;
        }
        if (isScale)
        {
            transform.localScale += Vector3.right * Time.deltaTime * 6f;
            // The tiling y is twice the x scale, so the texture repeats in step with the length.
            // Reset's 0.08 matches its starting x scale of 0.04.
            mat.SetTextureScale("_MainTex", new Vector2(1, transform.localScale.x * 2));
            if (GetLength() > StageControl.Instance.GetNextDis() + 1f)
            {
                isScale = false;
            }
        }
    }

    public void Reset()
    {
        transform.localPosition = new Vector3(0f, 0.03f, 0.4f);
        transform.localRotation = Quaternion.Euler(-90f, 90f, 0f);
        transform.localScale = new Vector3(0.04f, 0.8f, 0.8f);
        mat.SetTextureScale("_MainTex", new Vector2(1, 0.08f));
        gameObject.SetActive(false);
    }
    public float GetLength()
    {
        return transform.localScale.x;
    }
}
