// Defines where to position the notification.
public enum NPNotificationPosition
{
	/// <summary>
	/// Starting at 1 numbers the rest 2 through 8, so a default value of 0 matches no position.
	/// </summary>
	NPNotificationPosition_TOP = 1,
	NPNotificationPosition_BOTTOM,
	NPNotificationPosition_TOP_LEFT,
	NPNotificationPosition_BOTTOM_LEFT,
	NPNotificationPosition_TOP_RIGHT,
	NPNotificationPosition_BOTTOM_RIGHT,
	NPNotificationPosition_LEFT,
	NPNotificationPosition_RIGHT,
}
