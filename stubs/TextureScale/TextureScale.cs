// Stand-in for the TextureScale helper: Point resizes a texture (pixels are not kept here).
using UnityEngine;

public class TextureScale
{
    public static void Point(Texture2D tex, int newWidth, int newHeight)
    {
        tex.Resize(newWidth, newHeight);
    }
}
