using UnityEngine;
using System.Text.RegularExpressions;

public class ScreenLogger : MonoBehaviour {

	public static ScreenLogger @get;
	
	private string messages = string.Empty;
	private int messageNumber = 1;
	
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
		if (Regex.Matches(messages, "\n").Count > 10) {
			messages = string.Empty;
		}
		
		messages += messageNumber + ". " + msg + "\n";
		// The counter keeps rising across clears.
		messageNumber++;
	}
}
