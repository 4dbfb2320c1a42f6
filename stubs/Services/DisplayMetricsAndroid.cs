// Stand-in for the device's display metrics (DisplayMetricsAndroid): pixels from density-independent
// pixels at the screen's density.
using UnityEngine;

public static class DisplayMetricsAndroid
{
	public static float PxFromDp(float dp) { return dp * Screen.dpi / 160f; }
}
