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
		// Each entry ends its line, so the log clears once it holds more than 10 entries.
		if (Regex.Matches(orientations, "\n").Count > 10) {
			orientations = string.Empty;
		}
		
		orientations += i + ". " + msg + "\n";
		// The counter keeps rising across clears.
		i++;
	}
}
