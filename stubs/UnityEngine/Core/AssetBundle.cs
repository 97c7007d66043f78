// Part of the Unity stand-in: AssetBundle, a downloaded bundle of assets (the stand-in's bundles hold none).
using System;

namespace UnityEngine {
	/// <summary>
	/// A bundle of engine assets. Bundle files are engine data the stand-in cannot read: a bundle made from bytes holds no assets.
	/// </summary>
	public class AssetBundle : Object {
		/// <summary>The bundle's main asset; none in the stand-in.</summary>
		public Object mainAsset {
			get { return null; }
		}

		/// <summary>Frees the bundle; with true, the objects loaded from it too.</summary>
		public void Unload(bool unloadAllLoadedObjects) {
		}

		internal static AssetBundle FromBytes(byte[] binary) {
			return new AssetBundle();
		}

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) {
			AssetBundleCreateRequest request = new AssetBundleCreateRequest();
			request.m_assetBundle = FromBytes(binary);
			request.m_isDone = true;
			return request;
		}
	}

	/// <summary>The load started by AssetBundle.CreateFromMemory.</summary>
	public class AssetBundleCreateRequest : AsyncOperation {
		internal AssetBundle m_assetBundle;

		public AssetBundle assetBundle {
			get { return m_assetBundle; }
		}
	}
}
