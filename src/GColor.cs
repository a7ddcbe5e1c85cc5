using System;
using UnityEngine;

namespace IxberelCommonTools
{
	//! Named colours for gizmos
	public static class GColor
	{
		public static readonly Color white = Color.white;
		public static readonly Color orange = ParseColorHex("#FF9800"); // Material Design orange 500
		public static readonly Color accentOrange = ParseColorHex("#FFAB40"); // its accent A200

		//! Color of "#RRGGBB", alpha 1
		public static Color ParseColorHex (string hex)
		{
			Func<int, float> channel = i => Convert.ToInt32(hex.Substring(i, 2), 16) / 255f;
			return new Color(channel(1), channel(3), channel(5));
		}
	}
}
