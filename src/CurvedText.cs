/*
 * Bends the characters of a UI Text along a quadratic Bezier arc. After the base Text fills its
 * vertex list, OnFillVBO walks it one four-vertex quad at a time. For each quad it takes the
 * midpoint of the first two vertices, dropped to y = 0, moves that point onto the curve, and
 * rotates the quad by the curve's slope there. The curve runs from x -100 to 100 at y 0, and its
 * middle control point sits variation units above.
 */
using UnityEngine;
using System.Collections.Generic;

public class CurvedText : UnityEngine.UI.Text
{

    private Vector3 c0;
    private Vector3 c1;
    private Vector3 c2;

    private Vector3 start = new Vector3(-100, 0, 0);
    private Vector3 end = new Vector3(100, 0, 0);
    public float variation = 30;

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnFillVBO(List<UIVertex> vbo)
    {
        base.OnFillVBO(vbo);

        c0 = start;
        // With start (-100,0), end (100,0) and variation 30, c1 is (0,30), so the arc peaks at
        // (0,15), halfway to the control point.
        c1 = (start + end) / 2 + variation * Vector3.up;
        c2 = end;

        // Assumes the list holds whole quads, stepping four vertices at a time.
        for (int i = 0; i < vbo.Count; i += 4)
        {
            var uiv1 = vbo[i];
            var uiv2 = vbo[i + 1];
            var uiv3 = vbo[i + 2];
            var uiv4 = vbo[i + 3];
            var p0 = uiv1.position;
            var p1 = uiv2.position;
            var p2 = uiv3.position;
            var p3 = uiv4.position;

            var pc = (p0 + p1) / 2;
            pc.y = 0;

            var bezier0 = calculateBezier(p0);
            var bezier1 = calculateBezier(p1);
            // Crossing the chord between the two curve points with forward gives its
            // perpendicular, the curve's normal at this glyph; the angle between that normal and
            // up is the tilt applied.
            Vector3 cross = Vector3.Cross(bezier0 - bezier1, Vector3.forward);
            var angleD = angleDifference(cross, Vector3.up);
            var bpc = this.calculateBezier(pc);

            // Each vertex keeps its offset from pc, rotated by the tilt, so the glyph keeps its
            // shape while it follows the arc.
            p0 = bpc + (Quaternion.AngleAxis(angleD, Vector3.forward) * (p0 - pc));
            p1 = bpc + (Quaternion.AngleAxis(angleD, Vector3.forward) * (p1 - pc));
            p2 = bpc + (Quaternion.AngleAxis(angleD, Vector3.forward) * (p2 - pc));
            p3 = bpc + (Quaternion.AngleAxis(angleD, Vector3.forward) * (p3 - pc));

            uiv1.position = p0;
            uiv2.position = p1;
            uiv3.position = p2;
            uiv4.position = p3;

            vbo[i] = uiv1;
            vbo[i + 1] = uiv2;
            vbo[i + 2] = uiv3;
            vbo[i + 3] = uiv4;
        }
    }

    private float angleDifference(Vector3 vectorA, Vector3 vectorB)
    {
        // Atan2 takes x before y, so both angles are measured from the +y axis; DeltaAngle returns
        // the signed shortest difference, in -180..180.
        float angleA = Mathf.Atan2(vectorA.x, vectorA.y) * Mathf.Rad2Deg;
        float angleB = Mathf.Atan2(vectorB.x, vectorB.y) * Mathf.Rad2Deg;
        return Mathf.DeltaAngle(angleA, angleB);
    }

    Vector3 calculateBezier(Vector3 position)
    {
        // Only x is used, mapped linearly to t: x -100 gives 0, x 0 gives 0.5, x 100 gives 1. An x
        // outside that range gives t outside 0..1 and extends the parabola.
        float t = (position.x - start.x) / (end.x - start.x);
        float tl2 = t * t;
        float subbedT = 1 - t;
        float subbedTsqr = subbedT * subbedT;
        return subbedTsqr * c0 + 2 * t * subbedT * c1 + tl2 * c2;
    }

}
