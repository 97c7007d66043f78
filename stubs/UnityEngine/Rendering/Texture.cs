// Part of the Unity stand-in: Texture and Texture2D, images that keep their size and pixels.
using System;

namespace UnityEngine
{
	/// <summary>An image asset; only its size is kept.</summary>
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	/// <summary>A texture whose pixels are kept in memory.</summary>
	public class Texture2D : Texture
	{
		Color[] m_Pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		/// <summary>
		/// The mipmap flag is ignored and only one level of pixels is kept, whereas Unity builds a
		/// mip chain when it is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			m_Pixels = new Color[width * height];
		}

		public TextureFormat format { get; private set; }

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && x < width && y >= 0 && y < height) m_Pixels[y * width + x] = color;
		}

		/// <summary>Reads screen pixels into the texture; with no renderer the screen is black.</summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
			}
		}

		/// <summary>
		/// Empty here because the pixels live only in this array, whereas Unity's Apply uploads the
		/// changed pixels to the graphics card.
		/// </summary>
		public void Apply() { }

		/// <summary>The pixels as an uncompressed PNG (8-bit RGBA).</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new System.IO.MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color32 c = m_Pixels[y * width + x];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
				}
			}
			var zipped = new System.IO.MemoryStream();
			using (var z = new System.IO.Compression.ZLibStream(zipped, System.IO.Compression.CompressionLevel.Fastest, true)) raw.WriteTo(z);
			var png = new System.IO.MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			WriteInt(header, 0, width);
			WriteInt(header, 4, height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", zipped.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteInt(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		static void WriteChunk(System.IO.Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			WriteInt(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			byte[] crc = new byte[4];
			WriteInt(crc, 0, (int)Crc(head, data));
			s.Write(crc, 0, 4);
		}

		static uint Crc(byte[] head, byte[] data)
		{
			uint c = 0xFFFFFFFF;
			for (int i = 4; i < head.Length + data.Length; i++)
			{
				c ^= i < head.Length ? head[i] : data[i - head.Length];
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}
	}

	/// <summary>Pixel formats of a texture.</summary>
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4
	}
}
