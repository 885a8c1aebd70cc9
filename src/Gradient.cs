/*
 * Recolours a UI graphic's vertices with a two-colour gradient. ModifyMesh first scans every
 * vertex to find the mesh's bounding box. It then rewrites each vertex colour by interpolating
 * between colorStart and colorEnd by its normalised position along the chosen Angle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
    public Angle angle;
    public Color32 colorStart = Color.white;
    public Color32 colorEnd = Color.black;

    public override void ModifyMesh(VertexHelper helper)
    {
        // Inactive effects and empty meshes return early, so vertices[0] below always exists.
        if (!this.IsActive() || helper.currentVertCount == 0)
        {
            return;
        }
        List<UIVertex> vertices = new List<UIVertex>();
        // This vertex stream is only used to measure bounds. Colours are written back by index
        // through PopulateUIVertex and SetUIVertex.
        helper.GetUIVertexStream(vertices);

        float bottomY, topY, leftmostX, rightmostX, height, width, cos, sin, yPos, xPos;
        int i, x;
        UIVertex vertex;
        bottomY = vertices[0].position.y;
        topY = vertices[0].position.y;
        leftmostX = vertices[0].position.x;
        rightmostX = vertices[0].position.x;

        for (i = 1; i < vertices.Count; i++)
        {
            yPos = vertices[i].position.y;
            if (yPos > topY)
            {
                topY = yPos;
            }
            else if (yPos < bottomY)
            {
                bottomY = yPos;
            }

            xPos = vertices[i].position.x;
            if (xPos > rightmostX)
            {
                rightmostX = xPos;
            }
            else if (xPos < leftmostX)
            {
                leftmostX = xPos;
            }

        }

        height = topY - bottomY;
        width = rightmostX - leftmostX;
        vertex = new UIVertex();

        // An angle matching neither case leaves every colour unchanged.
        switch (angle)
        {
            // Vertical
            case Angle.TopToBot:
                for (i = 0; i < helper.currentVertCount; i++)
                {
                    helper.PopulateUIVertex(ref vertex, i);
                    // The bottom edge gets colorEnd and the top gets colorStart. A vertex halfway
                    // up gets t = 0.5, an even mix.
                    vertex.color = Color32.Lerp(colorEnd, colorStart, (vertex.position.y - bottomY) / height);
                    helper.SetUIVertex(vertex, i);
                }
                break;
            // Horizontal
            case Angle.LeftToRight:
                for (x = 0; x < helper.currentVertCount; x++)
                {
                    helper.PopulateUIVertex(ref vertex, x);
                    // The leftmost vertices get colorStart, and colour moves toward colorEnd as x
                    // reaches the rightmost edge.
                    vertex.color = Color32.Lerp(colorStart, colorEnd, (vertex.position.x - leftmostX) / width);
                    helper.SetUIVertex(vertex, x);
                }
                break;
        }
    }
}
