/*
 * Reads an evolution reply from its data object. Unit records, gold and unit amount are flagged
 * required. Unit records, party units, support slot units and equipment come as string arrays, and
 * consumed unit IDs as a long array, none of them flagged required.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutEvolution : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		
		public string user_units;						//!<　更新されたユーザー所持ユニット
		public int gold_amount;							//!<　変更後、ユーザーが所持しているゴールド
		public long[] consumed_user_unit_id;			//!<　合成のため消費された合成素材 (エラー防止用)
		public string[] user_unit_records;				//!<　ユーザー所持ユニット図鑑
		public long unit_amount;						//!<　合成で新たに図鑑登録して増えたデータの数
		public string[] user_party_units;				//!<　ボーナス算出のため取得 ※レスポンス中に存在する他のテーブルの再計算に使用してください
		public string[] user_support_slot_units;		//!<　ボーナス算出のため取得 ※レスポンス中に存在する他のテーブルの再計算に使用してください
		public string[] user_equipments;				//!<　更新されたユーザー所持装備

		public PutEvolution(IDictionary dic) : base(dic)
		{
			const bool must = true;

			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "user_units", out user_units, must);
			Helper.Parse(data, "gold_amount", out gold_amount, must);
			user_unit_records = Helper.ParseArrayString(data, "user_unit_records");
			// Consumed IDs are longs, so they go through ParseArrayStruct instead of
			// ParseArrayString.
			consumed_user_unit_id = Helper.ParseArrayStruct<long>(data, "consumed_user_unit_id");
			Helper.Parse(data, "unit_amount", out unit_amount, must);
			user_party_units = Helper.ParseArrayString(data, "user_party_units");
			user_support_slot_units = Helper.ParseArrayString(data, "user_support_slot_units");
			user_equipments = Helper.ParseArrayString(data, "user_equipments");
		}
	}
}
