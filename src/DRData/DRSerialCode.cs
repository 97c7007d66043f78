using System;

namespace DRData
{
	/// <summary>
	/// Represents a SerialCode entity.
	/// </summary>
	public struct DRSerialCode
	{
		public string StoreUrl;
		public string UrlScheme;
		public string PackageName;
		public string Title;
		public string Content;
		public string Code;
		public DateTime ExpiredAt;
		public int FontSize;

		/// <summary>
		/// Constructor.
		/// </summary>
		public DRSerialCode(string storeUrl, string urlScheme, string packageName, string title, string content, string code, DateTime expiredAt, int fontSize)
		{
			this.StoreUrl = storeUrl;
			this.UrlScheme = urlScheme;
			this.PackageName = packageName;
			this.Title = title;
			this.Content = content;
			this.Code = code;
			this.ExpiredAt = expiredAt;
			this.FontSize = fontSize;
		}

		/// <summary>
		/// Check if sepcified time is within the valid range.
		/// </summary>
		public bool IsActive(DateTime checkTime)
		{
			// The expiry moment itself already counts as inactive.
			return checkTime < this.ExpiredAt;
		}
	}
}
