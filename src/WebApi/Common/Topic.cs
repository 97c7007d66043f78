/*
 * Reads a topic's id, title and body with Helper.Parse, and its two DateTime? bounds, published_at
 * and finished_at, with Helper.ParseNullable.
 */
namespace WebApi.Common {
	/// <summary>
	/// Topicクラス
	/// </summary>
	public class Topic {
		public long id;
		public string title;
		public string body;
		public System.DateTime? published_at;
		public System.DateTime? finished_at;
		/// <summary>
		/// </summary>
		/// <param name="data">Data.</param>
		public Topic(System.Collections.IDictionary data) {
			Helper.Parse(data, "id", out id);
			Helper.Parse(data, "title", out title);
			Helper.Parse(data, "body", out body);
			Helper.ParseNullable(data, "published_at", out published_at);
			Helper.ParseNullable(data, "finished_at", out finished_at);
		}
	}
}
