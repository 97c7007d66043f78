/*
 * Keeps the last 30 Unity log messages received through the log callback, plus a separate bounded
 * queue filled by SaveLog. OpenEmail moves the callback entries into an escaped message body and
 * opens a mail URL with a timestamped subject.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using GARVONO;

public class DebugWithEmail : MonoBehaviour 
{
	public bool registerLog = false;
	
	//------------------------------------------------
	int logMax = 30;
	//------------------------------------------------
	//------------------------------------------------
	public Queue<DebugLogQueue> debugLogQueue = new Queue<DebugLogQueue>();
	public Queue<string> simpleLog = new Queue<string>();
	//------------------------------------------------
	
	//------------------------------------------------
	public class DebugLogQueue
	{
		public string log;
		public string logType;
	}
	//------------------------------------------------
	
	void Start()
	{
		// RegisterLogCallback holds a single handler, so this replaces any handler registered
		// earlier.
		Application.RegisterLogCallback(HandleLogDebug);
	}
	
	void OnDisable()
	{
		// Passing null removes the handler. Start runs only once, so re-enabling this component
		// does not register it again.
		Application.RegisterLogCallback(null);
	}
	
	void HandleLogDebug (string logString, string stackTrace, LogType type) 
	{
		// Dropping the oldest entry before adding keeps the queue at 30 or fewer. For example, the
		// 31st message pushes out the 1st.
		if(debugLogQueue.Count >= logMax) {debugLogQueue.Dequeue();}
		DebugLogQueue entry = new DebugLogQueue();
		entry.log = logString;
		entry.logType = type.ToString();
		debugLogQueue.Enqueue(entry);
	}
	
	public void SaveLog(string log) 
	{
		// Same limit as the callback queue. OpenEmail does not read these entries.
		if(simpleLog.Count >= logMax) {simpleLog.Dequeue();}
		simpleLog.Enqueue(log);
	}
	
	public void OpenEmail()
	{
		List<DebugLogQueue> message = new List<DebugLogQueue>();
		// Draining the queue means each captured message is sent once. Later messages start a new
		// batch.
		while(debugLogQueue.Count > 0)
		{
			message.Add(debugLogQueue.Dequeue());
		}
		
		StringBuilder sb= new StringBuilder();
		for(int i=0;i<message.Count;i++)
		{
			sb.Append("[logtype]: "+message[i].logType+message[i].log+"\n[log]: "+ message[i].log + "\n\n");
		}
		debugLogQueue.Clear();
		
		// Both subject and body are URL-escaped, so spaces, line breaks and ampersands in the logs
		// cannot break the query string.
		Application.OpenURL("mailto:dev.one@mail.example;dev.two@mail.example;dev.three@mail.example;?subject=[ DrifLog ]"+WWW.EscapeURL(System.DateTime.Now.ToString())+"&body="+WWW.EscapeURL(sb.ToString()));
	}
	
}
