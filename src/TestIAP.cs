/*
 * At Start, reads a JSON array of product records from a file on the desktop and logs nine fields
 * of each record.
 */
using UnityEngine;
using System.IO;

using System.Collections.Generic;
using System;
using GARVONO;

public class TestIAP : MonoBehaviour {
	// Use this for initialization
	void Start () {
		string document = string.Empty;
		string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
		path+= "/ipa_json.txt";
		Debug.Log(path);
		using(StreamReader reader = new StreamReader(path))
         {
            document = reader.ReadToEnd();
        }
		
		// The cast gives a list only when the top-level JSON value is an array, and null
		// otherwise. Every key read below must be present in each record, or the dictionary lookup
		// throws KeyNotFoundException.
		List<object> dataList = MiniJSON.Json.Deserialize(document) as List<object>;
		
		foreach(object td in dataList)
		{
			Dictionary<string, object> data =  td as Dictionary<string, object>;
			
			Debug.Log(data["localizedDescription"]);
            Debug.Log(data["formattedPrice"]);
            Debug.Log(data["price"]);
            Debug.Log(data["productIdentifier"]);
            Debug.Log(data["currencyCode"]);
            Debug.Log(data["localizedTitle"]);
            Debug.Log(data["countryCode"]);
            Debug.Log(data["currencySymbol"]);
            Debug.Log(data["downloadContentVersion"]);
		}
	}
}
