/*
 * Holds a map label's text, style, world position and layout priority; the shorter constructors
 * default the priority to 6, and the text-only one also sets font size 20 in black.
 */
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main.UI
{
	public class LocationLabelData
	{
		public int FontSize { get; set; }

		public Color FontColor { get; set; }

		public Vector3 WorldPosition { get; set; }

		public string Text { get; set; }

		public float Priority { get; set; }

		/// <summary>
		/// The layout sorts by Priority, highest first, and earlier objects hide later ones they
		/// overlap.
		/// </summary>
		public LocationLabelData(int fontSize, Color fontColor, Vector3 worldPosition, string text, float priority)
		{
			FontSize = fontSize;
			FontColor = fontColor;
			WorldPosition = worldPosition;
			Text = text;
			Priority = priority;
		}

		public LocationLabelData(string text, Vector3 worldPosition)
		{
			Text = text;
			WorldPosition = worldPosition;
			FontSize = 20;
			FontColor = Color.black;
			Priority = 6f;
		}

		public LocationLabelData(string text, Vector3 worldPosition, int fontSize, Color fontColor)
		{
			Text = text;
			WorldPosition = worldPosition;
			FontSize = fontSize;
			FontColor = fontColor;
			Priority = 6f;
		}
	}
}
