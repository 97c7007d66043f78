/*
 * Reacts to server-side session signals given either as command strings or as JSON responses. Each
 * command string picks a cleanup path: a full reset with a scene 0 reload, a session-only reset
 * with a reload, or data clearing followed by quitting. A JSON response carrying an error marker
 * sets the shared IsSessionExpire flag and, depending on which scene objects exist, runs the
 * session-expired path.
 */
using MiniJSON;
using System.Collections.Generic;
using UnityEngine;

namespace GARVONO
{
	public class JALMEVIOSessionManager
	{
		public const string ForceQuitMessage = "FORCE_QUIT_APPLICAION";
		public const string ClearUserPrefers = "CLEAR_PLAYER_PREFERENCE";
		public const string SessionExpired = "SESSION_EXPIRED";

		/// <summary>
		/// Only ever set to true within this class.
		/// </summary>
		public static bool IsSessionExpire = false;

		public static void ForceRestart()
		{
			ClearSDKData ();
			ClearTempGameObject ();
			Application.LoadLevel (0);
		}

		public static void CheckSessionExpire (string message)
		{
			// Strings that match none of the three constants are ignored.
			if(message == ForceQuitMessage)
			{
				ClearSDKData ();
				ClearTempGameObject ();
				Application.LoadLevel (0);
			}else if(message == SessionExpired){
				ClearTempGameObject ();
				Application.LoadLevel (0);
			}else if(message == ClearUserPrefers){
				ClearGameData ();
				ClearSDKData ();
				Application.Quit ();
			}
		}

		static void ClearTempGameObject ()
		{
			// GameObject.Find sees only active objects, so an inactive object with one of these
			// names is left in place. Object.Destroy takes effect at the end of the frame.
			GameObject game_object = GameObject.Find ("__BgmObject");
			
			if (game_object != null) {
				Object.Destroy (game_object);
			}
			
			game_object = GameObject.Find ("__SeObject");
			
			if (game_object != null) {
				Object.Destroy (game_object);
			}
			
			game_object = GameObject.Find ("AppDriverObject");
			
			if (game_object != null) {
				Object.Destroy (game_object);
			}
			
			game_object = GameObject.Find ("ButtonManager");
			
			if (game_object != null) {
				Object.Destroy (game_object);
			}
			
			game_object = GameObject.Find ("PaymentObject");
			
			if (game_object != null) {
				Object.Destroy (game_object);
			}
			
			// SDK Component.
			game_object = GameObject.Find ("SystemLog");
			
			if (game_object != null) {
				Object.Destroy (game_object);
			}
			
			game_object = GameObject.Find ("GAv4");
			
			if (game_object != null) {
				Object.Destroy (game_object);
			}
		}

		public static void CheckSessionExpire (WWW wwwObj)
		{
			CheckSessionExpireString (wwwObj.text);
		}
		
		public static void CheckSessionExpireString(string resultText)
		{
			Dictionary<string,object> headerResponseDic = Json.Deserialize (resultText) as Dictionary<string,object>;
			if(headerResponseDic != null)
			{
				// A parsed object without a "result" key makes the dictionary indexer throw.
				// Example: {"result":{"mbxerror":1}} sets the flag.
				Dictionary<string,object> fileResultDic = headerResponseDic ["result"] as Dictionary<string,object>;
				if (fileResultDic != null && fileResultDic.ContainsKey("mbxerror"))
				{
					IsSessionExpire = true;
					
					GameObject obj = GameObject.Find ("BattleMain");
					GameObject sdk = GameObject.Find ("GARVONO");
					// In battle the restart is immediate. Elsewhere it restarts only when the
					// common dialog or the "GARVONO" object is absent; otherwise the flag is set
					// and nothing else happens here.
					if (obj != null) {
						CheckSessionExpire (JALMEVIOSessionManager.SessionExpired);
					} else {
						obj = GameObject.Find ("RootMain/00_FooterRoot/99_JALMEVIOCommonDialog");
						
						if (obj == null) {
							obj = GameObject.Find ("TitleMain/99_JALMEVIOCommonDialog");
						}
						if (obj == null || sdk == null) {
							CheckSessionExpire (JALMEVIOSessionManager.SessionExpired);
						}
					}
				}
			}
		}

		/// <summary>
		/// Unlike the JSON path, this always reloads regardless of which objects are present.
		/// </summary>
		public static void SessionExpire ()
		{
			IsSessionExpire = true;
			CheckSessionExpire (SessionExpired);
		}

		static void ClearGameData ()
		{
		}
		
		static void ClearSDKData ()
		{
		}
	}
}
