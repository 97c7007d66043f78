/*
 * Converts byte arrays from gzip, zip-archive and zlib data into a string, raw bytes, a per-entry
 * map or compressed bytes, and wraps bytes as a Unity AssetBundle. Each static method wraps its
 * input in a MemoryStream, pulls it through a decompressing or compressing stream in fixed-size
 * chunks into a second MemoryStream, and returns that buffer's contents, with no state shared
 * between calls.
 */
using System;
using System.IO;
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using Ionic.Zlib;
[System.Serializable]
	public struct Compression
	{
		/// <summary>
		/// Decompresses gzip data in 4096-byte chunks until Read returns 0, then decodes all output
		/// as UTF-8, so an empty payload yields an empty string.
		/// </summary>
		public static string GzipDecompress(byte[] data)
        {
            using (System.IO.MemoryStream compressStream = new System.IO.MemoryStream(data))
            using (Ionic.Zlib.GZipStream zipStream = new Ionic.Zlib.GZipStream(compressStream, Ionic.Zlib.CompressionMode.Decompress))
            using (System.IO.MemoryStream resultStream = new System.IO.MemoryStream())
            {
                byte[] buffer = new byte[4096];
                int read;

                while ((read = zipStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    resultStream.Write(buffer, 0, read);
                }
                return (Encoding.UTF8.GetString (resultStream.ToArray()));
            }
        }

		/// <summary>
		/// Reads every entry of the archive but overwrites result each time, so only the last
		/// entry's bytes are returned; an archive with no entries returns null.
		/// </summary>
		public static byte[] zipDecompress(byte[] data)
		{
			ZipEntry theEntry;
			byte[] result = null;
			using (MemoryStream compressStream = new MemoryStream (data))
			{
				using (ZipInputStream zipStream = new ZipInputStream (compressStream))
				{
					byte[] buffer = null;
					while ((theEntry = zipStream.GetNextEntry ()) != null)
					{
						using (MemoryStream resultStream = new MemoryStream ())
						{
							int size = 2048;
							buffer = new byte[2048];
								while (true)
								{
									size = zipStream.Read (buffer, 0, buffer.Length);
									if (size > 0)
									{
										resultStream.Write (buffer, 0, size);
									}
									else
									{
										break;
									}
								}
							result = resultStream.ToArray ();
						}
					}
					if (Debug.isDebugBuild && theEntry != null)
					{
						Debug.Log (theEntry.Name);
					}
					return result;
				}
			}
		}
			
		/// <summary>
		/// Same per-entry read loop as zipDecompress, but each entry's bytes are stored under its
		/// Name, so a repeated name replaces the earlier entry; an empty archive gives an empty
		/// dictionary.
		/// </summary>
		public static Dictionary<string, byte[]> zipDecompressDictionary(byte[] data)
		{
			ZipEntry theEntry;
			Dictionary<string, byte[]> dataDict = new Dictionary<string, byte[]> ();
			byte[] result = null;
			using (MemoryStream compressStream = new MemoryStream (data))
			{
				using (ZipInputStream zipStream = new ZipInputStream (compressStream))
				{
					byte[] buffer = null;
					while ((theEntry = zipStream.GetNextEntry ()) != null)
					{
						using (MemoryStream resultStream = new MemoryStream ())
						{
							int size = 2048;
							buffer = new byte[2048];
							while (true)
							{
								size = zipStream.Read (buffer, 0, buffer.Length);
								if (size > 0)
								{
									resultStream.Write (buffer, 0, size);
								}
								else
								{
									break;
								}
							}
							result = resultStream.ToArray ();
						}
							dataDict [theEntry.Name] = result;
					}
						return dataDict;
				}
			}
		}

		/// <summary>
		/// Reads the input through a ZlibStream opened in Compress mode, so each Read hands back
		/// compressed bytes produced from the source MemoryStream, gathered in 4096-byte chunks.
		/// </summary>
		public static byte[] zipCommpress(byte[] data){

			using (MemoryStream compressStream = new MemoryStream(data))
			using (Ionic.Zlib.ZlibStream zipStream = new Ionic.Zlib.ZlibStream(compressStream, Ionic.Zlib.CompressionMode.Compress))
			using (MemoryStream resultStream = new MemoryStream())
			{
				byte[] buffer = new byte[4096];
				int read;
				while ((read = zipStream.Read(buffer, 0, buffer.Length)) > 0)
				{
					resultStream.Write(buffer, 0, read);
				}


				return (resultStream.ToArray());

			}
		}


		/// <summary>
		/// Builds the bundle from the in-memory bytes and returns the create request's assetBundle
		/// property.
		/// </summary>
		public static AssetBundle GetAssetBundle(byte[] data){
			AssetBundleCreateRequest req = AssetBundle.CreateFromMemory (data);

			return req.assetBundle;
		}


	}
