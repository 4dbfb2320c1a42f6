/*
 * Screen orientations with explicit values 1 to 4; 0 names none.
 */
using System.Runtime.CompilerServices;

public enum NPUIInterfaceOrientation
{
	Portrait = 1,
	PortraitUpsideDown = 2,
	LandscapeRight = 3,
	LandscapeLeft = 4,
}
