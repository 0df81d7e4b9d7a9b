/*
 * Static gizmo helpers that draw a circle as a ring of line segments and an arrow as a shaft with
 * two angled head lines.
 */
using UnityEngine;

namespace PigeonCoopToolkit.Utillities
{
	public static class GizmosExtra
	{
	    public static void GizmosDrawCircle(Vector3 position, Vector3 up, float size, int divisions) {
	        // The radius is size × |up|, starting from forward rotated onto `up`. Each step
	        // rotates it by 360/divisions around `up`, so 4 divisions draw a square and 0 draw
	        // nothing.
	        Vector3 side_full = Quaternion.FromToRotation(Vector3.up, up) * (Vector3.forward * up.magnitude * size);
	        for(int i = 0; i < divisions; i++) {
	            Vector3 pos = Quaternion.AngleAxis(360f / divisions, up) * side_full;
	            Gizmos.DrawLine(position + side_full, position + pos);
	            side_full = pos;
	        }
	    }

	    public static void GizmosDrawArrow(Vector3 from, Vector3 to, float arrowSize) {
	        Gizmos.DrawLine(from, to);
	        Vector3 arrow = (to - from);
	        arrow = arrow.normalized * arrowSize;
	        // The head lines are the shaft direction rotated ±45° about world Z, so they spread
	        // within the XY plane.
	        Gizmos.DrawLine(to, to - (Quaternion.Euler(0, 0, 45) * arrow));
	        Gizmos.DrawLine(to, to - (Quaternion.Euler(0, 0, -45) * arrow));
	    }
	}
}
