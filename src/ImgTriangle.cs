/*
 * Image subclass that draws one triangle. Its base corners sit at (±w/2, −h/2) and its apex at (0,
 * h) relative to the pivot. Vertices use Color.white, so the Image colour has no effect on them.
 * The base corners take the bottom corners of the sprite's outer UV rect. The apex takes the
 * horizontal UV centre and v = w − y, which is 1 for a 0–1 UV rect.
 */
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;


public class ImgTriangle : Image
{
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
        var width = rectTransform.rect.width;
        var height = rectTransform.rect.height;
        var centerUV = sprite != null ? DataUtility.GetOuterUV(sprite) : Vector4.zero;
        var halfUV_X = (centerUV.x + centerUV.z) * 0.5f;
        var halfUV_Y = (centerUV.y + centerUV.w) * 0.5f;
        var mulUV_X = (centerUV.z - centerUV.x) / 2;
        var mulUV_Y = (centerUV.w - centerUV.y) / 2;
        vh.AddVert(new Vector2(width / 2, -height / 2), Color.white, new Vector2(halfUV_X + mulUV_X, halfUV_Y - mulUV_Y));
        vh.AddVert(new Vector2(-width / 2, -height / 2), Color.white, new Vector2(halfUV_X - mulUV_X, halfUV_Y - mulUV_Y));
        vh.AddVert(new Vector2(0, height), Color.white, new Vector2(halfUV_X, mulUV_Y * 2));
        vh.AddTriangle(0, 1, 2);
    }
}
