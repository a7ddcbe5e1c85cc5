using UnityEngine;

namespace IxberelCommonTools
{
	public static class DebugUtility
	{
		//! A cross of three lines, each size long and centred on position, along x, y and z
		public static void CrossMarkGizmo (Vector3 position, float size)
		{
			float h = size * 0.5f;
			Gizmos.DrawLine(position - new Vector3(h, 0, 0), position + new Vector3(h, 0, 0));
			Gizmos.DrawLine(position - new Vector3(0, h, 0), position + new Vector3(0, h, 0));
			Gizmos.DrawLine(position - new Vector3(0, 0, h), position + new Vector3(0, 0, h));
		}
	}
}
