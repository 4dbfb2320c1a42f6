/*
 * Builds a random reflector layout: with even odds either two static reflectors mirrored through
 * the origin or one moving reflector, then always a rotating reflector at the origin.
 */
using UnityEngine;

public static class SpawnReflectors 
{

	public static void Spawn()
	{
		GameObject rotatingReflector = Resources.Load("Reflectors/NewPhysics/RotatingReflector", 
			typeof(GameObject)) as GameObject;
		GameObject movingReflector = Resources.Load("Reflectors/NewPhysics/MovingReflector", 
			typeof(GameObject)) as GameObject;
		GameObject staticReflector = Resources.Load("Reflectors/NewPhysics/StaticReflector",
			typeof(GameObject)) as GameObject;
		
		Vector3 center = new Vector3(0, 0, 0);
		Vector3[] staticPositions = new Vector3[6]; // position til static reflectors
		staticPositions[0] = new Vector3(20, 0, -42);
		staticPositions[1] = new Vector3(-20, 0, -42);
		staticPositions[2] = new Vector3(20, 0, -15); 
		staticPositions[3] = new Vector3(-20, 0, -15);
		staticPositions[4] = new Vector3(19, 0, -42);
		staticPositions[5] = new Vector3(-19, 0, -42);
		
		if (UnityEngine.Random.value > 0.5f)
		{
			// symetric
			int shift = UnityEngine.Random.Range(0, staticPositions.Length);
			// Range with int arguments excludes the max, so shift is 0 to 5; negating mirrors the
			// point, e.g. (20,0,-42) pairs with (-20,0,42).
			Object.Instantiate(staticReflector, staticPositions[shift], Quaternion.identity);
			Object.Instantiate(staticReflector, -staticPositions[shift], Quaternion.identity);
		}
		
		else
		{
			// symetric but moving
			float r1 = UnityEngine.Random.Range(0, 10f);
			// Half the time x lands in -20..-10, otherwise in 10..20, so the moving reflector is
			// never within 10 units of the center on x; z spans -30..30.
			float xPos = r1 > 5f ? Random.Range(-20f, -10f) : Random.Range(10f, 20f);
			Vector3 posMoving = new Vector3(xPos, 0, Random.Range(-30f, 30f));
			Object.Instantiate(movingReflector, posMoving, Quaternion.identity);
		}
		
		Object.Instantiate(rotatingReflector, center, Quaternion.identity);
	}
}
