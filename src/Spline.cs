using System;
using UnityEngine;

namespace IxberelCommonTools
{
	/// <summary>
	/// A curve of cubic Hermite segments between its points
	/// </summary>
	public class Spline : MonoBehaviour
	{
		[Serializable]
		public class Point
		{
			public Vector3 position;
			public Vector3 inTangent;
			public Vector3 outTangent;
		}

		public Point[] points = new Point[0];
		public bool isClosed;

		//! Position at s in [0, 1], leaving p0 along its outTangent and reaching p1 along its inTangent
		public Vector3 GetPositionInSegment (Point p0, Point p1, float s)
		{
			float s2 = s * s, s3 = s2 * s;
			return p0.position * (2*s3 - 3*s2 + 1) + p0.outTangent * (s3 - 2*s2 + s)
				+ p1.position * (3*s2 - 2*s3) + p1.inTangent * (s3 - s2);
		}

		//! Derivative of GetPositionInSegment by s
		public Vector3 GetTangentInSegment (Point p0, Point p1, float s)
		{
			float s2 = s * s;
			return p0.position * (6*s2 - 6*s) + p0.outTangent * (3*s2 - 4*s + 1)
				+ p1.position * (6*s - 6*s2) + p1.inTangent * (3*s2 - 2*s);
		}

		//! Length from s = 0 to s1 (held to [0, 1]) as the sum of steps straight steps, equal in s
		public float ComputePartialSegmentLength (Point p0, Point p1, float s1, int steps)
		{
			s1 = Mathf.Clamp01(s1);
			float length = 0;
			Vector3 last = p0.position;
			for (int i = 1; i <= steps; ++i)
			{
				Vector3 next = GetPositionInSegment(p0, p1, s1 * i / steps);
				length += Vector3.Distance(last, next);
				last = next;
			}
			return length;
		}
	}
}
