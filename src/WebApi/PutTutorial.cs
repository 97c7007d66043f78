/*
 * Parses the tutorial update response: the progress value and the gold amount, plus the tutorial
 * end time when the server sends one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace WebApi
{
	public class PutTutorial : HttpResponse
	{
		public const RequestMethod method = RequestMethod.get;
		public int progress;
		public DateTime? tutorial_ended_at;
		public string gold_amount;

		public PutTutorial(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse<int>(data, "progress", out progress, true);
			Helper.Parse<string>(data, "gold_amount", out gold_amount, true);
			// When the key is absent the end time stays null, so null means the server sent no end
			// time.
			if (data.Contains("tutorial_ended_at"))
			{
				Helper.ParseNullable<DateTime>(data, "tutorial_ended_at", out this.tutorial_ended_at);
			}
			else
			{
				tutorial_ended_at = null;
			}
		}
	}
}
