using UnityEngine;

public class UVanimation : MonoBehaviour
{
    public Material myMat;
    public float scrollSpeed;

    // Use this for initialization
    void Start()
    {

    }

    private float offsetX = 0;
    Vector2 offsetVector;
    // Update is called once per frame
    void Update()
    {
        // Offset grows without bound; texture wrapping makes the scroll seamless, at a tenth of
        // scrollSpeed per second.
        offsetX += scrollSpeed * Time.deltaTime / 10;
        offsetVector = new Vector2(offsetX, 0);
        myMat.SetTextureOffset("_MainTex", offsetVector);
    }
}
