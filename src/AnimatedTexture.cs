/*
 * Scrolls a renderer's main texture by speed times elapsed time each frame, and scales it to one
 * cell of a colCount by rowCount grid.
 */
using UnityEngine;

public class AnimatedTexture : MonoBehaviour {

    public float xSpeed = 0f;
    public float ySpeed = 0f;
    public float colCount = 8;
    public float rowCount = 4;
    public bool useOwnMaterial = false;

    Material mat;

    void Awake()
    {
        if (useOwnMaterial) mat = GetComponent<Renderer>().material;
        // sharedMaterial scrolls every renderer that uses it; material gives this renderer its own
        // copy.
        if (!useOwnMaterial) mat = GetComponent<Renderer>().sharedMaterial;
    }

    void Update()
    {
        Vector2 offset = new Vector2(Time.time * xSpeed, Time.time * -ySpeed);
        mat.mainTextureOffset = offset;
        mat.mainTextureScale = new Vector2(1/colCount, 1/rowCount);
    }
}
