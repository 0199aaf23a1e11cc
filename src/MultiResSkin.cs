/*
 * Picks the high-resolution GUI skin for screens wider than 640 pixels, otherwise the
 * low-resolution one.
 */
using UnityEngine;

public class MultiResSkin : MonoBehaviour
{
	public GUISkin lowResSkin;

	public GUISkin hiResSkin;

	private int lowResSkinWidthMax = 640;

	public GUISkin getGUISkinForScreenWidth(int screenWidth)
	{
		if (screenWidth > lowResSkinWidthMax)
		{
			return hiResSkin;
		}
		return lowResSkin;
	}
}
