using System.Collections.Generic;
using UnityEngine;
using GARVONO;

public class JALMEVIOPaymentController : MonoBehaviour
{
	JALMEVIOCoreSDK sdk;
	public List<GoogleSkuInfo> ProductListAndroid;
	private string tempProductID;

	public string TempProductID {
		set { tempProductID = value;}
		get { return tempProductID;}
	}

	/// <summary>
	/// Each log call needs TempProductID set and an object named "GARVONO" carrying
	/// JALMEVIOCoreSDK; a missing object throws. With no product ID the call is skipped.
	/// </summary>
	public void SendPaymentLogStart()
	{
		if(tempProductID != null)
		{
			GameObject.Find("GARVONO").GetComponent<JALMEVIOCoreSDK>().SendPaymentLogStart(tempProductID);
		}
	}

	public void SendPaymentLogCancel()
	{
		if(tempProductID != null)
		{
			GameObject.Find("GARVONO").GetComponent<JALMEVIOCoreSDK>().SendPaymentlogCancel(tempProductID);       
		}
	}

	public void SendPaymentLogFailed()
	{
		if(tempProductID != null)
		{
			GameObject.Find("GARVONO").GetComponent<JALMEVIOCoreSDK>().SendPaymentLogFailed(tempProductID);        
		}
	}

	public void SendPaymentLogFinish()
	{
		if(tempProductID != null)
		{
			GameObject.Find("GARVONO").GetComponent<JALMEVIOCoreSDK>().SendPaymentLogFinish(tempProductID);
		}
	}
}
