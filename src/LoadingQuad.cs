/*
 * Scrolls the texture of its material leftward every frame and resets the offset to zero when
 * disabled. The material is found once and cached, from a Renderer first and otherwise from a UI
 * Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingQuad : MonoBehaviour
{
    Material material;

    public float moveSpeed = 0.5f;

    // Update is called once per frame
    void Update()
    {
        // The offset falls by 0.2 × moveSpeed per second; with the default 0.5 it falls by 0.1 per
        // second.
        GetMaterial().mainTextureOffset += new Vector2(-Time.deltaTime * moveSpeed * 0.2f, 0);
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
        GetMaterial().mainTextureOffset = Vector2.zero;
    }

    void OnDisable()
    {
        Reset();
    }

}
