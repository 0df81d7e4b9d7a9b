/*
 * Checks the trail package's gizmo helpers by reading back the lines they record into
 * Gizmos.lines, where each Key is a start point and each Value an end point. The list is cleared
 * before each drawing so only that drawing's lines are counted. Also checks Range's bounds.
 */
using System.Linq;
using PigeonCoopToolkit.Utillities;
using UnityEngine;
using Xunit;

/// <summary>The trail package's GizmosExtra and Range.</summary>
public class UtilityTests : GameTest {
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 1e-4f, expected + " vs " + actual); }

	[Fact]
	public void GizmosDrawAClosedCircleAcrossUpAndAnArrowWithTwoHeadLines() {
		Gizmos.lines.Clear();
		Vector3 centre = new Vector3(1, 2, 3);
		GizmosExtra.GizmosDrawCircle(centre, Vector3.up, 2, 8);
		var ring = Gizmos.lines.ToArray();
		Assert.Equal(8, ring.Length);
		for (int i = 0; i < 8; i++) {
			// The modulo wraps the last segment back to the first, so the eight segments form a
			// closed loop.
			Near(ring[i].Value, ring[(i + 1) % 8].Key);
			Assert.Equal(2, Vector3.Distance(ring[i].Key, centre), 0.0001);
			Assert.Equal(centre.y, ring[i].Key.y, 0.0001);
			// Eight segments split the full turn into 360/8 = 45 degrees each.
			Assert.Equal(45, Vector3.Angle(ring[i].Key - centre, ring[i].Value - centre), 0.01);
		}

		// A ring around an up that leans along x stays square to it, at full size.
		Gizmos.lines.Clear();
		Vector3 leaning = new Vector3(1, 1, 0).normalized;
		GizmosExtra.GizmosDrawCircle(centre, leaning, 2, 8);
		foreach (var line in Gizmos.lines) {
			Assert.Equal(2, Vector3.Distance(line.Key, centre), 0.0001);
			// A zero dot product with the leaning normal means the ring lies in the plane
			// perpendicular to it.
			Assert.Equal(0, Vector3.Dot(line.Key - centre, leaning), 0.0001);
		}

		Gizmos.lines.Clear();
		GizmosExtra.GizmosDrawArrow(Vector3.zero, new Vector3(4, 0, 0), 1);
		var arrow = Gizmos.lines.ToArray();
		Assert.Equal(3, arrow.Length);
		Near(Vector3.zero, arrow[0].Key);
		Near(new Vector3(4, 0, 0), arrow[0].Value);
		Near(new Vector3(4, 0, 0), arrow[1].Key);
		// Each head line has length 1 and points 45 degrees back from the tip, so it spans
		// sqrt(0.5) along both x and y.
		Near(new Vector3(4 - Mathf.Sqrt(0.5f), -Mathf.Sqrt(0.5f), 0), arrow[1].Value);
		Near(new Vector3(4, 0, 0), arrow[2].Key);
		Near(new Vector3(4 - Mathf.Sqrt(0.5f), Mathf.Sqrt(0.5f), 0), arrow[2].Value);
	}

	[Fact]
	public void RangeHoldsBothEndsAndNothingWhenMinIsAboveMax() {
		var range = new Range { Min = 1, Max = 3 };
		// Both ends count as inside, while values just beyond either end are outside.
		Assert.Equal(new[] { false, true, true, true, false }, new[] { 0.999f, 1, 2, 3, 3.001f }.Select(range.WithinRange));
		range = new Range { Min = 3, Max = 1 };
		// When Min is above Max, no value is inside the range.
		Assert.Equal(new[] { false, false, false }, new[] { 1f, 2f, 3f }.Select(range.WithinRange));
	}
}
