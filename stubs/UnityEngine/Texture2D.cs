// Stands in for UnityEngine.Texture / Texture2D: a holder of image bytes; the size is read from the
// PNG/JPEG header. Nothing is decoded or drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		byte[] data;

		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }

		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

		// Keeps the bytes and reads the size; false when they are no PNG/JPEG.
		public bool LoadImage(byte[] bytes) { return LoadImage(bytes, false); }
		/// <summary>
		/// markNonReadable is ignored, so the bytes stay readable, unlike Unity.
		/// </summary>
		public bool LoadImage(byte[] bytes, bool markNonReadable)
		{
			if (!ReadSize(bytes, out int w, out int h)) { width = 8; height = 8; data = null; return false; }
			width = w;
			height = h;
			data = (byte[])bytes.Clone();
			return true;
		}

		/// <summary>
		/// Gives back the loaded bytes only when they were a PNG; a loaded JPEG yields a blank
		/// transparent PNG of its size, where Unity would encode its pixels.
		/// </summary>
		public byte[] EncodeToPNG() { return data != null && IsPng(data) ? (byte[])data.Clone() : BlankPng(width, height); }
		/// <summary>
		/// Does nothing, unlike Unity, which uploads pixel changes to the GPU.
		/// </summary>
		public void Apply() { }

		static bool IsPng(byte[] b) { return b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G'; }

		internal static bool ReadSize(byte[] b, out int w, out int h)
		{
			w = h = 0;
			if (b == null) return false;
			if (IsPng(b))
			{
				w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
				h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
				return true;
			}
			if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < b.Length)
				{
					if (b[i] != 0xFF) { i++; continue; }
					byte marker = b[i + 1];
					int len = (b[i + 2] << 8) | b[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (b[i + 5] << 8) | b[i + 6];
						w = (b[i + 7] << 8) | b[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		// A valid, fully transparent RGBA PNG of the given size.
		internal static byte[] BlankPng(int w, int h)
		{
			w = Math.Max(w, 1);
			h = Math.Max(h, 1);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			WriteInt(ihdr, 0, w);
			WriteInt(ihdr, 4, h);
			ihdr[8] = 8;   // bit depth
			ihdr[9] = 6;   // RGBA
			Chunk(png, "IHDR", ihdr);
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + w * 4];
				for (int y = 0; y < h; y++) zs.Write(row, 0, row.Length);
			}
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] payload)
		{
			byte[] head = new byte[8];
			WriteInt(head, 0, payload.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(payload, 0, payload.Length);
			byte[] crcInput = new byte[4 + payload.Length];
			Array.Copy(head, 4, crcInput, 0, 4);
			Array.Copy(payload, 0, crcInput, 4, payload.Length);
			byte[] crc = new byte[4];
			WriteInt(crc, 0, (int)Crc32.Compute(crcInput));
			s.Write(crc, 0, 4);
		}

		static void WriteInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
		}
	}

	// CRC-32 (IEEE), used for PNG chunks and Animator.StringToHash.
	internal static class Crc32
	{
		static readonly uint[] table = MakeTable();

		static uint[] MakeTable()
		{
			uint[] t = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				t[n] = c;
			}
			return t;
		}

		internal static uint Compute(byte[] bytes)
		{
			uint c = 0xFFFFFFFFu;
			foreach (byte b in bytes) c = table[(c ^ b) & 0xFF] ^ (c >> 8);
			return c ^ 0xFFFFFFFFu;
		}
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12, ETC_RGB4 = 34 }
}
