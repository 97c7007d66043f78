/*
 * Reads the reply to an invite registration: the user, inviter, leader unit and equipment records
 * as required strings, plus invite and present records as string arrays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PostInviteRegistration : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;

		public string user;
		public string inviter_user;
		public string leader_unit;
		public string leader_unit_equipment;
		public string[] user_invites;
		public string[] user_presents;

		public PostInviteRegistration(IDictionary dic) : base(dic)
		{
			const bool must = true;
			// All of these fields live under data, not at the top level read by the base
			// constructor.
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "user", out user, must);
			Helper.Parse(data, "inviter_user", out inviter_user, must);
			Helper.Parse(data, "leader_unit", out leader_unit, must);
			Helper.Parse(data, "user_equipment", out leader_unit_equipment, must);
			user_invites = Helper.ParseArrayString(data, "user_invites");
			user_presents = Helper.ParseArrayString(data, "user_presents");
		}
	}
}
