// Stand-in for the native image plug-in (ImageMerger): copies a block of 32-bit pixels into a larger image.
using UnityEngine;

public static class ImageMerger
{
    public static void SetPixels32_src32(Color32[] dst, int dstWidth, int dstX, int dstY, int width, int height, Color32[] src, int srcX, int srcY, int srcWidth)
    {
        for (int y = 0; y < height; ++y)
        {
            System.Array.Copy(src, (srcY + y) * srcWidth + srcX, dst, (dstY + y) * dstWidth + dstX, width);
        }
    }
}
