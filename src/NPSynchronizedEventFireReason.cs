/// <summary>
/// Why a synchronized event fired; starts at 1, so 0 names none.
/// </summary>
public enum NPSynchronizedEventFireReason
{
	AllReached = 1,
	Timeout,
	AlreadyFired
};
