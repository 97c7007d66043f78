/*
 * Logs a preset Category and Action through JALMEVIOAnalytic, optionally labelled with the
 * banner's texture name or the label's text. Each method logs nothing when its source is missing.
 */
using UnityEngine;

public class JALMEVIOAnalyticTrackEvent : MonoBehaviour {
	
	public string Category = string.Empty;
	public string Action = string.Empty;
	public UITexture Banner;
	public UILabel Label;
	
	public void Log()
	{
		JALMEVIOAnalytic.Log(Category,Action);
	}
	
	public void LogBanner()
	{
		if(Banner != null && Banner.mainTexture != null)
		{
			JALMEVIOAnalytic.Log(Category, Action, "ID : " + Banner.mainTexture.name );
		}
	}
	
	public void LogLabel()
	{
		if (Label != null)
		{
			JALMEVIOAnalytic.Log(Category,Action,Label.text);
		}
	}

}
