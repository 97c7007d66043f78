/*
 * Reads a friend's id and favorite state from data; unlike PutFavorite, the flag here is parsed as
 * a bool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutFriendsFavorite : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		public long id;
		public bool favorite;

		public PutFriendsFavorite(IDictionary dic) : base(dic)
		{
			const bool must = true;
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "id", out id, must);
			Helper.Parse(data, "favorite", out favorite, must);
		}
	}
	
}
