/*
 * Collects exception stack traces from Unity's threaded log event into a static string, and OnGUI
 * shows any collected text in an on-screen box with a Close button that empties it. LogError
 * always writes to the Unity log and, in DebugMode, also queues an OK popup through SharedMsgUI.
 * The log handler is only subscribed if DebugMode is already true when the component is enabled.
 */
using UnityEngine;

public class DebugManager : UnitySingleton<DebugManager>
{
	public bool DebugMode = false;
	
	private static string errorMsg = string.Empty;
	
	public static string ErrorMsg
	{
		get { return errorMsg; }
	}
	
	private bool showDebugGUI = false;
	
	public void OnEnable()
	{
		if(!DebugMode)
			return;
		
		Application.logMessageReceivedThreaded += HandleLog;
	}

	public void OnDisable()
	{
		if(!DebugMode)
			return;
		
		Application.logMessageReceivedThreaded -= HandleLog;
	}
	
	// Use this for initialization
	private void Start ()
	{
	}

	// Update is called once per frame
	private void Update ()
	{
	}
	
	public void LogError(string error)
	{
		Debug.LogError(error);
		
		if(DebugMode)
		{
			string okText = "OK";
			SharedMsgUI.Instance.AddMsgToMainThread(error, okText, null);
		}
	}
	
	public void HandleLog(string logString, string stackTrace, LogType type)
	{
		if(type == LogType.Exception)
		{
			if(errorMsg == string.Empty)
			{
				errorMsg = stackTrace;
			}
			else
			{
				// Traces are appended until the text reaches 500 characters. After that, the next
				// trace replaces the whole buffer, so the buffer holds the newest trace again.
				if(errorMsg.Length < 500)
					errorMsg = errorMsg + "\n" + stackTrace;
				else
					errorMsg = stackTrace;
			}
		}
	}
	
	private void OnGUI()
	{
		// showDebugGUI stays on while error text exists. Close clears both the flag and the text,
		// so the box stays hidden until a new exception arrives.
		if(errorMsg.Length > 0)
			showDebugGUI = true;
		
		if(showDebugGUI)
		{
			GUI.TextArea(new Rect (10, 300, 200, 200), errorMsg);
			if(GUI.Button(new Rect (220, 300, 100, 70), "Close"))
			{
				showDebugGUI = false;
				errorMsg = string.Empty;
			}
		}
	}
}	
