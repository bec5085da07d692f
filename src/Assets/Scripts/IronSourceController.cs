using System;

using UnityEngine;


//Enum used for selecting the ad banner position
public enum IronSourceBannerPosition
{
	/// <summary>
	/// Numbering starts at 1, so a default (zero) value matches neither position.
	/// </summary>
	TOP    = 1,
	BOTTOM = 2
}
