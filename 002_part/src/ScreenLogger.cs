using UnityEngine;
using System.Text.RegularExpressions;

public class ScreenLogger : MonoBehaviour {

	public static ScreenLogger @get;
	
	private string orientations = string.Empty;
	private int i = 1;
	
	void Awake ()
	{
		@get = this;
	}
	
	void OnGUI() 
	{
	}
	
	public void Message (string msg)
	{	
		// The dot matches any character, so any character followed by a space counts. The log
		// clears once there are more than 10 matches.
		if (Regex.Matches(orientations, ". ").Count > 10) {
			orientations = string.Empty;
		}
		
		orientations += i + ". " + msg + "\n";
		// The counter keeps rising across clears.
		i++;
	}
}
