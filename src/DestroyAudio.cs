/*
 * A component whose Start and Update bodies are empty.
 */
using UnityEngine;

public class DestroyAudio : MonoBehaviour 
{
	void Start()
	{
	
	}
	
	void Update()
	{
	
	}
}
