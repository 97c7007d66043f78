/*
 * Reads the id and favorite flag of a favorite toggle from data; both are flagged required, and
 * the flag is kept as an int.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutFavorite : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;

		public long id;
		public int favorite;	//!<　お気に入りフラグ　0:お気に入り未登録 1:お気に入り登録済み

		public PutFavorite(IDictionary dic) : base(dic)
		{
			const bool must = true;
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "id", out id, must);
			Helper.Parse(data, "favorite", out favorite, must);
		}
	}
}
