/*
 * Serializable float interval with an inclusive containment test.
 */
using UnityEngine;
using System;

namespace PigeonCoopToolkit.Utillities
{
	[Serializable]
	public class Range
	{
		public float Min;
		public float Max;

		public bool WithinRange(float value)
		{
			return (Min <= value && Max >= value);
		}
	}
}
