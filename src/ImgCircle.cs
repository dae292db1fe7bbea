/*
 * Image subclass that replaces the rectangle mesh with a filled circle drawn as a fan of 50
 * segments. The mesh has one centre vertex at the pivot plus 51 rim vertices from 0 to 2π, and the
 * last rim vertex repeats the first to close the ring. The radius is pivot.x times the width, so a
 * 0.5 pivot on a 200-wide rect gives a radius of 100. Rim offsets map linearly into the sprite's
 * outer UV rect around its centre.
 */
using UnityEngine;
using UnityEngine.Sprites;
using UnityEngine.UI;

/// <summary>
/// 依附UGUI上的可设置花瓣状的圆形Image组件 
/// </summary>
public class ImgCircle : Image
{
    /// <summary>
    /// 圆的等分数量总数 
    /// </summary>
    private int segementCount;
    private int circleVertexCount;

    /// <param name="vertexHelper"></param>
    protected override void OnPopulateMesh(VertexHelper vertexHelper)
    {
        segementCount = 50;
        // Centre vertex plus 51 rim vertices, 52 in all.
        circleVertexCount = segementCount + 2;
        vertexHelper.Clear();

        float width = rectTransform.rect.width;
        float height = rectTransform.rect.height;

        var centerUV = sprite != null ? DataUtility.GetOuterUV(sprite) : Vector4.zero;
        float halfUV_X = (centerUV.x + centerUV.z) * 0.5f;
        float halfUV_Y = (centerUV.y + centerUV.w) * 0.5f;

        // UV span per local unit. For a 0–1 UV rect 200 wide, x = 100 maps to 100 × (1/200) + 0.5
        // = 1.
        float mulUV_X = (centerUV.z - centerUV.x) / width;
        float mulUV_Y = (centerUV.w - centerUV.y) / height;

        float radianStep = 2 * Mathf.PI / segementCount;//每段角度步进

        float radius = rectTransform.pivot.x*width;//半径

        //添加圆心点
        UIVertex vertex = new UIVertex();
        vertex.position = Vector2.zero;
        vertex.color = color;
        vertex.uv0 = new Vector2(halfUV_X, halfUV_Y);
        vertexHelper.AddVert(vertex);


        float radian = 0;
        // Runs 51 times with radian from 0 to 50 steps (2π), so the final vertex sits on the
        // first.
        for (int i = 0; i < circleVertexCount - 1; i++)
        {
            UIVertex tempVertex = new UIVertex();

            float x = Mathf.Cos(radian) * radius;
            float y = Mathf.Sin(radian) * radius;
            tempVertex.position = new Vector2(vertex.position.x + x, vertex.position.y + y);
            tempVertex.color = color;

            //计算映射后的uv坐标
            tempVertex.uv0 = new Vector2(x * mulUV_X + halfUV_X, y * mulUV_Y + halfUV_Y);
            vertexHelper.AddVert(tempVertex);

            radian += radianStep;
        }

        // Triangles (i, 0, i+1) for i = 1 to 50 use rim vertices 1 to 51 around the centre vertex
        // 0.
        for (int i = 1; i < circleVertexCount - 1; i++)
        {
            vertexHelper.AddTriangle(i, 0, i + 1);
        }
    }
}
