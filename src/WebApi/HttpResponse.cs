/*
 * Turns a deserialized JSON reply into a typed response object. The static Parse picks the class
 * from the top-level code. A string code gives an ErrorResponse, or its Maintenance or AppUpdate
 * subclass, and code -1 gives a plain ErrorResponse. Any other code builds the requested type T
 * when a data object is present, and an EmptyResponse when it is not. The base constructor reads
 * the top-level fields that every endpoint class inherits, and the is-checks let callers test
 * which case they received.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

// レスポンスの書き方と解析の記述は必ずセットで記述してください

namespace WebApi
{
	/// <summary>
	/// よく使うであろうエンティティはここで生成して、response 内でキャストします
	/// </summary>
	public class HttpResponse
	{
		/// <summary>
		/// Numeric result code from the top-level "code" field; the cast accepts any int, but Parse
		/// only treats -1 as failure.
		/// </summary>
		public enum ApiCode
		{
			SUCCESS				= 1,
			ERROR				= -1,
		}
		
		public ApiCode code;
		public string message;		//!< メッセージ
		public DateTime? last_master_update = null;
		public DateTime? current_time = null;

		//${hasオブジェクト:非同期なエンティティデータ}
		public Common.Friend friends;
		public bool hasFriend;
		public Common.GachaWinner[] gacha_winners;
		public bool hasWinner;
		//${hasオブジェクトここまで}
		
		public long[] achieve_mission_ids;	//!< 達成しているウィークリーミッションID
		
		/// <summary>
		/// Used by Disconnect and the error classes, which skip dictionary parsing; code starts as
		/// SUCCESS and message as empty until they overwrite them.
		/// </summary>
		public HttpResponse() { code = ApiCode.SUCCESS;message = string.Empty; }
		
		/// <summary>
		/// Subclasses call this through base(dic) before reading their own data object. Only code
		/// is flagged required; message, timestamps, friends, winner_users and mission IDs are read
		/// only when their keys exist.
		/// </summary>
		public HttpResponse(IDictionary dic)
		{
			const bool must = true;
			
			int codeValue = 0;
			Helper.Parse<int>(dic, "code", out codeValue, must);
			code = (ApiCode)codeValue;

			if (dic.Contains("message")) Helper.Parse<String>(dic, "message", out message, must);
			if (dic.Contains("last_master_update")) Helper.ParseNullable<DateTime>(dic, "last_master_update", out last_master_update);
			if (dic.Contains("current_time")) Helper.ParseNullable<DateTime>(dic, "current_time", out current_time);

			//${解析とキャスト:非同期なエンティティデータ}
			if (hasFriend = dic.Contains("friends") == must) { friends = new Common.Friend(Helper.Cast<IDictionary>(dic, "friends")); }
			// == binds before =, so hasWinner is true exactly when winner_users exists, and
			// gacha_winners stays null otherwise; hasFriend above works the same way.
			if (hasWinner = dic.Contains("winner_users") == must){ gacha_winners = Helper.ParseArray<Common.GachaWinner>(dic, "winner_users");}
			//${解析とキャストここまで}
			
			if (dic.Contains("achieve_mission_ids")) achieve_mission_ids = Helper.ParseArrayStruct<long>(dic, "achieve_mission_ids");
		}
		
		/// <summary>
		/// A type test, not a code check, so subclasses match their bases: a Maintenance reply
		/// answers true to both isError and isMaintenance, while a Disconnect answers false to
		/// isError despite carrying code ERROR.
		/// </summary>
		public bool isOk<T>() { return this is T; }
		public bool isEmpty() { return isOk<EmptyResponse>(); }
		public bool isError() { return isOk<ErrorResponse>(); }
		public bool isMaintenance() { return isOk<Maintenance>(); }
		public bool isForceUpdate() { return isOk<AppUpdate>(); }

		public class Disconnect : HttpResponse
		{
			/// <summary>
			/// Built locally rather than from a reply, so message stays empty and no timestamps are
			/// set.
			/// </summary>
			public Disconnect() { code = ApiCode.ERROR; }
		}

		/// <summary>
		/// 空っぽレスポンスクラス
		/// </summary>
		public class EmptyResponse : HttpResponse
		{
			public EmptyResponse() { }
			public EmptyResponse(IDictionary dic) : base(dic)
			{
				Helper.ParseNullable<DateTime>(dic, "current_time", out current_time);
			}
		}

		/// <summary>
		/// エラーレスポンスクラス
		/// </summary>
		public class ErrorResponse : HttpResponse
		{
			public ErrorCode error_code;
			
			/// <summary>
			/// Does not chain to base(dic), so friends, winners and mission IDs are never read for
			/// errors; only current_time is taken from the top level.
			/// </summary>
			public ErrorResponse(ErrorCode code, string message, IDictionary dic)
			{
				this.code = ApiCode.ERROR;
				this.error_code = code;
				this.message = message;
				Helper.ParseNullable<DateTime>(dic, "current_time", out current_time);
			}
		}

		/// <summary>
		/// メンテナンスレスポンスクラス
		/// </summary>
		public class Maintenance : ErrorResponse
		{
			public DateTime start_time;
			public DateTime end_time;
			/// <summary>
			/// Separate from the inherited message: base gets the top-level text, this field gets
			/// data's, so which one a caller sees depends on the static type of its variable.
			/// </summary>
			public string message;

			public Maintenance(string message, IDictionary dic) : base(ErrorCode.CAE_SM, message, dic)
			{
				const bool must = true;
				// Maintenance details sit under data; start, end and message are all flagged
				// required.
				IDictionary data = Helper.Cast<IDictionary>(dic, "data");
				Helper.Parse<DateTime>(data, "start_time", out start_time, must);
				Helper.Parse<DateTime>(data, "end_time", out end_time, must);
				Helper.Parse<string>(data, "message", out this.message, must);
			}
		}

		/// <summary>
		/// アプリアップデートレスポンスクラス
		/// </summary>
		public class AppUpdate : ErrorResponse
		{
			public string server_message;
			public string app_url;

			public AppUpdate(string message, IDictionary dic) : base(ErrorCode.CAE_IAV, message, dic)
			{
				const bool must = true;
				IDictionary data = Helper.Cast<IDictionary>(dic, "data");
				Helper.Parse<string>(data, "message", out this.server_message, must);
				Helper.Parse<string>(data, "app_url", out this.app_url, must);
			}
		}

		/// <summary>
		/// The body must be a JSON object, because the deserialized value is cast straight to
		/// IDictionary.
		/// </summary>
		public static HttpResponse Parse<T>(string http_response_body) where T : HttpResponse
		{
			IDictionary dic = (IDictionary)MiniJSON.Json.Deserialize(http_response_body);
			return Parse<T> (dic);
		}
		
		public static HttpResponse Parse<T>(IDictionary json) where T : HttpResponse
		{
			string message = string.Empty;
			if ( json.Contains("message") ) { message = (string)json["message"]; }
			
			// A string code names an ErrorCode member; for example {"code":"CAE_SM"} yields
			// Maintenance. Enum.Parse throws ArgumentException for a name the enum lacks.
			if ( json["code"] is string )
			{
				/// erorr_codeで、エラーが返ってくるAPIの場合
				ErrorCode error_code = (ErrorCode)System.Enum.Parse(typeof(ErrorCode), (string)json["code"]);

				/// 全体メンテナンス、アプリアップデートはレスポンスが特別なのでハードコーディングで対応
				HttpResponse ret = null;
				switch ( error_code )
				{
				case ErrorCode.CAE_SM:	ret = new Maintenance(message, json);	break;
				case ErrorCode.CAE_IAV:	ret = new AppUpdate(message, json);	break;
				default:				ret = new ErrorResponse(error_code, message, json);	break;
				}
				return ret;
			}
			
			// Numeric codes arrive as whatever number type the deserializer produced, so they are
			// converted to int before the comparison.
			ApiCode code = (ApiCode)Convert.ChangeType(json["code"], typeof(int));
			if ( code == ApiCode.ERROR )
			{
				return new ErrorResponse(ErrorCode.UNTRAPPED, message, json);
			}

			// T is created by reflection and needs a public constructor taking the dictionary. For
			// example, {"code":1,"data":{...}} with T = PostLogin yields a PostLogin, while
			// {"code":1} yields an EmptyResponse whatever T is.
			return json.Contains("data") ? (HttpResponse)(T)Activator.CreateInstance(typeof(T), json) : new EmptyResponse(json);
		}
	}
}
