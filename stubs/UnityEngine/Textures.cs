// Stand-in for the Unity engine: textures hold real pixels (PNG/JPG decoded with StbImageSharp,
// PNG encoded with StbImageWriteSharp); nothing is drawn. A RenderTexture is a pixel buffer that
// Graphics.Blit copies into and ReadPixels reads from.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum SpriteMeshType { FullRect, Tight }

	public class Texture2D : Texture
	{
		internal Color32[] pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { Resize(width, height); }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		void Resize(int w, int h) { width = w; height = h; pixels = new Color32[w * h]; }

		/// <summary>Decodes PNG or JPG data; the texture takes the image's size. Rows run bottom-up, as in Unity.</summary>
		public bool LoadImage(byte[] data)
		{
			ImageResult img;
			try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			Resize(img.Width, img.Height);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int i = ((height - 1 - y) * width + x) * 4;
					pixels[y * width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
				}
			return true;
		}
		public byte[] EncodeToPNG()
		{
			var data = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					var c = pixels[y * width + x];
					int i = ((height - 1 - y) * width + x) * 4;
					data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b; data[i + 3] = c.a;
				}
			using (var ms = new MemoryStream())
			{
				new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
				return ms.ToArray();
			}
		}
		public void SetPixels(Color[] colors) { pixels = Array.ConvertAll(colors, c => (Color32)c); }
		public void Apply() { }
		/// <summary>Copies from RenderTexture.active into this texture at (destX, destY).</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			var src = RenderTexture.active;
			if (src == null) return;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
					if (sx < src.width && sy < src.height && dx < width && dy < height)
						pixels[dy * width + dx] = src.pixels[sy * src.width + sx];
				}
		}
	}

	public class RenderTexture : Texture
	{
		internal Color32[] pixels;
		public static RenderTexture active { get; set; }
		public RenderTexture(int width, int height) { this.width = width; this.height = height; pixels = new Color32[width * height]; }
		static readonly System.Collections.Generic.List<RenderTexture> pool = new System.Collections.Generic.List<RenderTexture>();
		/// <summary>A released texture of that size is handed out again before a new one is made.</summary>
		public static RenderTexture GetTemporary(int width, int height)
		{
			var texture = pool.Find(t => t.width == width && t.height == height);
			pool.Remove(texture);
			return texture ?? new RenderTexture(width, height);
		}
		public static void ReleaseTemporary(RenderTexture texture) { pool.Add(texture); }
	}

	public static class Graphics
	{
		/// <summary>Scales the source into the destination (nearest pixel).</summary>
		public static void Blit(Texture2D source, RenderTexture dest)
		{
			for (int y = 0; y < dest.height; y++)
				for (int x = 0; x < dest.width; x++)
					dest.pixels[y * dest.width + x] = source.pixels[(y * source.height / dest.height) * source.width + x * source.width / dest.width];
		}
	}

	/// <summary>Plays one clip of ClipLength seconds and sends its events by name, as animation events are; nothing is drawn.</summary>
	public class Animator : MonoBehaviour
	{
		public float ClipLength;
		public readonly System.Collections.Generic.List<(float time, string function)> Events = new System.Collections.Generic.List<(float, string)>();
		/// <summary>The triggers set, in order.</summary>
		public readonly System.Collections.Generic.List<string> Triggers = new System.Collections.Generic.List<string>();
		float played = -1;
		public void SetTrigger(string name) { Triggers.Add(name); }
		void Update()
		{
			if (played >= ClipLength) return;
			float before = played;
			played = Mathf.Min(played < 0 ? 0 : played + Time.deltaTime, ClipLength);
			foreach (var e in Events.ToArray())
				if (e.time > before && e.time <= played) gameObject.SendMessage(e.function, SendMessageOptions.DontRequireReceiver);
		}
	}
}

namespace UnityEngine.iOS { internal static class Device { } }
