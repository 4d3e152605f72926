/*
 * Drives a shader rotation by adding Speed times frame time to a running total each frame and
 * writing that total to the material's _TotalTime float. The total drops back to zero on Reset and
 * whenever the component is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnerRotateHelper : MonoBehaviour
{
    public float Speed = 15.71f / 4;
    private float totalNum;
    private Material material;
    private const float mDuration = 1.571f;

    void Update()
    {
        totalNum += Speed * Time.deltaTime;
        SetRotate(GetMaterial(), totalNum);
    }

    public void SetSpeedByDuration(float duration, int num = 1)
    {
        // Speed is mDuration per duration, times num; e.g. duration 0.4 and num 2 gives 1 / 0.4 ×
        // 1.571 × 2 ≈ 7.855 per second.
        Speed = (1 / duration) * mDuration * num;
    }

    Material GetMaterial()
    {
        if (material == null)
        {
            if (gameObject.GetComponent<Renderer>() != null)
            {
                material = gameObject.GetComponent<Renderer>().material;
            }
            if (material == null)
            {
                material = gameObject.GetComponent<Image>().material;
            }
        }
        return material;
    }

    public void Reset()
    {
        totalNum = 0;
        SetRotate(GetMaterial(), totalNum);
    }

    void SetRotate(Material material, float num)
    {
        material.SetFloat("_TotalTime", num);
    }

    public void OnDisable()
    {
        Reset();
    }
}
