/*
 * Caches the transform, rigidbody and collider on first access, so subclasses reuse the stored
 * reference instead of fetching the component each time.
 */
using UnityEngine;

public class CachedComponent : MonoBehaviour 
{
	Transform _cachedTransform;
	public Transform cachedTransform
	{
		get
		{
			if(!_cachedTransform)
				_cachedTransform = transform;
			return _cachedTransform;
		}
	}

	Rigidbody _cachedRigidbody;
	public Rigidbody cachedRigidbody
	{
		get
		{
			if(!_cachedRigidbody)
				_cachedRigidbody = rigidbody;
			return _cachedRigidbody;
		}
	}

	Collider _cachedCollider;
	public Collider cachedCollider
	{
		get
		{
			if(!_cachedCollider)
				_cachedCollider = collider;
			return _cachedCollider;
		}
	}
}
