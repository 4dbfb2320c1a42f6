/*
 * A delegate type for handlers given the new screen orientation.
 */
using UnityEngine;

public delegate void OrientationEvent(ScreenOrientation orientation);
