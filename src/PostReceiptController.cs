/*
 * Keeps purchase receipts in PlayerPrefs until the server confirms them. Transaction ids are
 * stored as one comma-separated string, and each receipt's fields sit under a key prefix followed
 * by its id; ToCSV and ToListInt convert that string to and from a list of ints. PostRecipt sends
 * a given receipt, while RequestRemainRecepit sends a random stored one in the background, guarded
 * by the static isRequesting flag. On a confirmed response the receipt named in the response is
 * deleted and the complete event raised; otherwise the failed event and OnFailed run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;


public class PostReceiptController : NetworkBaseBackground
{
	public delegate void OnPaymentNotfifyComplete(string user, string[] user_presents, string[] user_shop_item_set_bonuses);

	public event OnPaymentNotfifyComplete _OnPaymentNotifyComplete = null;

	public delegate void OnPaymentNotifyFailed();
	
	public event OnPaymentNotifyFailed _OnPaymentNotifyFailed = null;
	
	/// <summary>
	/// Per-receipt keys are these prefixes with the transaction id appended, so receipt 42's
	/// product id lives under ITUNES_PRODUCT_ID followed by 42.
	/// </summary>
	public class PlayerPrefsKeys {
		public static readonly string RECEIPT_TRANSACTION_ID_LIST = "drif_receipt_transaction_idList";
		public static readonly string RECENT_RECEIPT_ID = "drif_recent_receipt_id";
		
		public static readonly string ITUNES_RECEIPT_DATA = "drif_itunes_receipt_data";
		public static readonly string ITUNES_PRODUCT_ID = "drif_itunes_product_id";
		public static readonly string ANDROID_DATA_SIGNATURE = "drif_android_data_signature";
		public static readonly string ANDROID_PRODUCT_ID = "drif_android_product_id";
		public static readonly string ANDROID_PURCHASE_DATA = "drif_android_purchase_data";
	}
	
	public class Recepit
	{
		public int 		status = 0;
        public int		transaction_id = 0;
        public string 	itunes_receipt_data = string.Empty;
        public string 	itunes_product_id = string.Empty;
        public string 	android_purchase_data = string.Empty;
        public JSONObject android_purchase_dataJson = new JSONObject();
        public string 	android_data_signature = string.Empty;
        public string 	android_product_id = string.Empty;
	}
	
	/// <summary>
	/// IsOkAmountOfReceipt is true while fewer than this many ids are stored.
	/// </summary>
	private const int maxAmout = 90;
	/// <summary>
	/// Static, so shared by every instance; set when a background post starts and cleared when it
	/// finishes or by Init.
	/// </summary>
	public static bool isRequesting = false;
	public static bool useWrongReciept = false;

	public void Init()
	{
		StopCoroutine("PostReciptBackGroundIE");
		isRequesting = false;
	}
	
	public bool HasRecepit()
	{
		var		idCsv = PlayerPrefs.GetString( PlayerPrefsKeys.RECEIPT_TRANSACTION_ID_LIST );
		var		idList = ToListInt( idCsv );
		// A missing key reads as an empty string, which parses to an empty list, giving false.
		if( idList.Count > 0 )
		{
			return true;
		}
		return false;
	}
	
	public bool IsOkAmountOfReceipt()
	{
		var		idCsv = PlayerPrefs.GetString( PlayerPrefsKeys.RECEIPT_TRANSACTION_ID_LIST );
		var		idList = ToListInt( idCsv );
		if( idList.Count < maxAmout )
		{
			return true;
		}
		return false;
	}
	
	public void RequestRemainRecepit()
	{
		var		idCsv = PlayerPrefs.GetString( PlayerPrefsKeys.RECEIPT_TRANSACTION_ID_LIST );
		var		idList = ToListInt( idCsv );
		
		// Nothing is posted when no receipt is stored or a background post is still in flight.
		if( idList.Count == 0 || isRequesting )
		{
			return;
		}
		
		isRequesting = true;
		// The upper bound is exclusive, so with three ids the index is 0, 1 or 2.
		int		randIndex = Random.Range(0, idList.Count );
		Recepit	rec = new Recepit();
		rec.transaction_id = idList[ randIndex ];
        // Keys never written read back as empty strings.
        rec.itunes_receipt_data = PlayerPrefs.GetString( PlayerPrefsKeys.ITUNES_RECEIPT_DATA + idList[ randIndex ] );
        rec.itunes_product_id = PlayerPrefs.GetString( PlayerPrefsKeys.ITUNES_PRODUCT_ID + idList[ randIndex ] );
        rec.android_data_signature = PlayerPrefs.GetString( PlayerPrefsKeys.ANDROID_DATA_SIGNATURE + idList[ randIndex ] );
        rec.android_product_id = PlayerPrefs.GetString( PlayerPrefsKeys.ANDROID_PRODUCT_ID + idList[ randIndex ] );
        rec.android_purchase_data = PlayerPrefs.GetString( PlayerPrefsKeys.ANDROID_PURCHASE_DATA + idList[ randIndex ] );
		
		StartCoroutine( PostReciptBackGroundIE( rec ) );
	}
	
	public void SaveRecepit( Recepit recepit )
	{
		SaveRecentReceipt( recepit );
		
		var		idCsv = PlayerPrefs.GetString( PlayerPrefsKeys.RECEIPT_TRANSACTION_ID_LIST );
		var		idList = ToListInt( idCsv );
		
		// An id already listed keeps its first stored fields; the new ones are not written.
		if( idList.Contains( recepit.transaction_id ) == false )
		{
			idList.Add( recepit.transaction_id );
			
			PlayerPrefs.SetString( PlayerPrefsKeys.RECEIPT_TRANSACTION_ID_LIST, ToCSV( idList ) );
        	PlayerPrefs.SetString( PlayerPrefsKeys.ITUNES_RECEIPT_DATA + recepit.transaction_id, recepit.itunes_receipt_data );
        	PlayerPrefs.SetString( PlayerPrefsKeys.ITUNES_PRODUCT_ID + recepit.transaction_id, recepit.itunes_product_id );
        	PlayerPrefs.SetString( PlayerPrefsKeys.ANDROID_DATA_SIGNATURE + recepit.transaction_id, recepit.android_data_signature );
        	PlayerPrefs.SetString( PlayerPrefsKeys.ANDROID_PRODUCT_ID + recepit.transaction_id, recepit.android_product_id );
        	PlayerPrefs.SetString( PlayerPrefsKeys.ANDROID_PURCHASE_DATA + recepit.transaction_id, recepit.android_purchase_data );
		}
	}
	
	//Debug用の最新のレシート情報の保存処理
	public void SaveRecentReceipt( Recepit recepit )
	{
		var		idCsv = PlayerPrefs.GetString( PlayerPrefsKeys.RECENT_RECEIPT_ID );
		var		idList = ToListInt( idCsv );
		
		if( idList.Contains( recepit.transaction_id ) == false )
		{
			idList.Add( recepit.transaction_id );
			
			var		recentQueue = new Queue<int>();
			for ( int i = 0 ; i < idList.Count ; i++ )
			{
				recentQueue.Enqueue( idList[i] );
			}
			
			// Only the oldest entry is dropped: with ten ids saved, adding an eleventh removes the
			// first and keeps ten.
			if( recentQueue.Count > 10 )
			{
				recentQueue.Dequeue();
			}
			
			idList.Clear();
			
			// iMax is fixed before the loop because Dequeue shrinks the queue; the list is rebuilt
			// in the original order.
			for( int i = 0, iMax = recentQueue.Count ; i < iMax ; i++ )
			{
				idList.Add( recentQueue.Dequeue() );
			}
			
			PlayerPrefs.SetString( PlayerPrefsKeys.RECENT_RECEIPT_ID, ToCSV( idList ) );
		}
	}
	
	void DeleteRecepit( int transaction_id )
	{
		var		idCsv = PlayerPrefs.GetString( PlayerPrefsKeys.RECEIPT_TRANSACTION_ID_LIST );
		var		idList = ToListInt( idCsv );
		
		// An unknown id changes nothing.
		if( idList.Contains( transaction_id )  )
		{
			var	writelist = DeleteReciptID( transaction_id, idList ); 
			PlayerPrefs.SetString( PlayerPrefsKeys.RECEIPT_TRANSACTION_ID_LIST, ToCSV( writelist ) );
        	PlayerPrefs.DeleteKey( PlayerPrefsKeys.ITUNES_RECEIPT_DATA + transaction_id );
        	PlayerPrefs.DeleteKey( PlayerPrefsKeys.ITUNES_PRODUCT_ID + transaction_id );
        	PlayerPrefs.DeleteKey( PlayerPrefsKeys.ANDROID_DATA_SIGNATURE + transaction_id );
        	PlayerPrefs.DeleteKey( PlayerPrefsKeys.ANDROID_PRODUCT_ID + transaction_id );
        	PlayerPrefs.DeleteKey( PlayerPrefsKeys.ANDROID_PURCHASE_DATA + transaction_id );
		}
	}
	
#region     ::: Post :::
	public void PostRecipt( Recepit recepit )
	{
		StartCoroutine( PostReciptIE( recepit ) );
	}
	
	private IEnumerator PostReciptIE( Recepit recepit )
	{
		var			template = new WWWTemplete.MagicStonePaymentComplete();
		Recepit		rec = new Recepit();
		if( useWrongReciept )
		{
			rec = recepit;
		}
		else
		{
			rec = recepit;
		}
		// Only the transaction id and the Android fields are sent; the two empty strings take the
		// remaining slots, and the stored iTunes fields are not passed.
		www = template.GetWWW(
			rec.transaction_id,
			string.Empty,
			string.Empty,
			rec.android_purchase_data,
			rec.android_data_signature,
			rec.android_product_id
			);
		
		// Wait for download to complete
		yield return www;
	
		// Success needs an empty error and a response of the expected type; every other case
		// raises the failed event.
		if( www.isDone )
		{
			bool success = false;
			if( string.IsNullOrEmpty(www.error) )
			{
				json = template.DeserializeJSON( www );
				
				if( json.isOk< WebApi.PutMagicStonePaymentComplete >() )
				{
					var		resp = ( WebApi.PutMagicStonePaymentComplete )json;
					// The stored receipt is removed by the id the server returns, not by
					// recepit.transaction_id.
					DeleteRecepit( resp.transaction_id );

					if( _OnPaymentNotifyComplete != null )
					{
						_OnPaymentNotifyComplete( resp.user, resp.user_presents, resp.user_shop_item_set_bonuses );
					}
					OnSuccess();
					success = true;
				}
			}

			if( !success )
			{
				if( _OnPaymentNotifyFailed != null )
				{
					_OnPaymentNotifyFailed();
				}

				OnFailed();
			}
		}
	}
#endregion   :::...:::
	
	
#region     ::: BackGroundPost :::
	private IEnumerator PostReciptBackGroundIE( Recepit recepit )
	{
		var			template = new WWWTemplete.MagicStonePaymentComplete();
		Recepit		rec = new Recepit();
		if( useWrongReciept )
		{
			rec = recepit;
		}
		else
		{
			rec = recepit;
		}
		www = template.GetWWW(
			rec.transaction_id,
			string.Empty,
			string.Empty,
			rec.android_purchase_data,
			rec.android_data_signature,
			rec.android_product_id
			);
		
		// Wait for download to complete
		yield return www;
	
		// Both outcomes below clear isRequesting, and only inside this isDone branch.
		if( www.isDone )
		{
			bool success = false;
			if( string.IsNullOrEmpty(www.error) )
			{
				json = template.DeserializeJSON( www );
				
				if( json.isOk< WebApi.PutMagicStonePaymentComplete>() )
				{
					var		resp = ( WebApi.PutMagicStonePaymentComplete )json;
					if( _OnPaymentNotifyComplete != null )
					{
						_OnPaymentNotifyComplete( resp.user, resp.user_presents, resp.user_shop_item_set_bonuses );
					}

					// Here the complete event fires before the receipt is deleted, the reverse of
					// PostReciptIE.
					DeleteRecepit( resp.transaction_id );
					OnSuccess();
					isRequesting = false;
					success = true;
				}
			}

			if( !success )
			{
				if( _OnPaymentNotifyFailed != null )
				{
					_OnPaymentNotifyFailed();
				}

				OnFailed();
				isRequesting = false;
			}
		}
	}
#endregion   :::...:::






/////
//CSV解析器
/////
	public List<int> DeleteReciptID (int id , List<int> idList)
	{
		if (idList .Contains(id)) 
		{
			// Removes only the first match, editing the passed list, which is also the one
			// returned.
			idList.RemoveAt(idList.FindIndex(x => x == id) );
			return idList ;
		}
		return idList ;
	}


	public static string ToCSV ( List<int> idlist )
	{
		// Example: [3, 7, 12] becomes "3,7,12"; an empty list becomes an empty string.
		List<string> nlist = idlist.ConvertAll(delegate(int x) { return x.ToString(); } );
		string[] nMoziList = nlist.ToArray();
		return string.Join(",", nMoziList);
	}
	
	public static List<int> ToListInt ( string csv )
	{
		List<int> NonNumList = new List<int>();
		if (!string.IsNullOrEmpty(csv))
		{
			string[] nMoziList = csv.Split(',');
			for ( int i = 0 ; i < nMoziList.Length ; i++ )
			{
				// Example: "3,7,12" gives [3, 7, 12]; int.Parse throws FormatException on any
				// non-numeric piece, including the empty one a trailing comma leaves.
				NonNumList.Add( int.Parse( nMoziList[i] ) );
			}
		}
		return NonNumList;
	}
}
