/*
 * Paints into a texture at world x/z positions and uploads the changes once per frame in
 * LateUpdate.
 */
using UnityEngine;

public class DrawPathManager : MonoBehaviour {

    public Texture2D myTexture;

    float radioX;
    float radioY;

    void Awake()
    {
        // Pixels per world unit, so 0.25 world units span the texture's full width; a 256-pixel
        // texture gives 1024.
        radioX = myTexture.width / 0.25f;
        radioY = myTexture.height / 0.25f;
    }

    public void SetColor(Vector3 pos,Color color)
    {
        int x = Mathf.RoundToInt(pos.x * radioX);
        int z = Mathf.RoundToInt(pos.z * radioY);
        const int width = 6;
        // Fills a 12-by-12 pixel square from x-6 to x+5, skipping pixels outside the texture.
        for (int xx = x-width; xx < x+width; xx++)
        {
            for (int zz = z-width; zz < z+width; zz++) {
                if (xx >= 0 && xx < myTexture.width && zz >= 0 && zz < myTexture.height)
                    myTexture.SetPixel(xx, zz, color);
            }
         }
    }

    public void LateUpdate()
    {
        myTexture.Apply();
    }
}
