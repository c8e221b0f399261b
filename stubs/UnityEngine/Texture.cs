// Stand-in for the Unity engine: textures (a pixel array with PNG load/save) and the webcam device list.
using System;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 0
	}

	public class Texture : Object
	{
		internal int _width;
		internal int _height;

		public int width
		{
			get { return _width; }
		}

		public int height
		{
			get { return _height; }
		}
	}

	/// <summary>Pixels are stored bottom row first, as the engine counts y.</summary>
	public sealed class Texture2D : Texture
	{
		private Color[] _pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			Resize(width, height);
		}

		private void Resize(int width, int height)
		{
			_width = width;
			_height = height;
			_pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < _width && y < _height)
			{
				_pixels[y * _width + x] = color;
			}
		}

		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, _width - 1);
			y = Mathf.Clamp(y, 0, _height - 1);
			return _pixels[y * _width + x];
		}

		public void Apply()
		{
		}

		/// <summary>Nothing is rendered: the screen reads as opaque black.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
			{
				for (int x = 0; x < (int)source.width; x++)
				{
					SetPixel(destX + x, destY + y, Color.black);
				}
			}
		}

		/// <summary>Takes the image's own size; false when the data is no image.</summary>
		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult image;
			try
			{
				image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception)
			{
				return false;
			}
			Resize(image.Width, image.Height);
			for (int y = 0; y < _height; y++)
			{
				for (int x = 0; x < _width; x++)
				{
					int i = ((_height - 1 - y) * _width + x) * 4;
					byte[] d = image.Data;
					_pixels[y * _width + x] = new Color(d[i] / 255f, d[i + 1] / 255f, d[i + 2] / 255f, d[i + 3] / 255f);
				}
			}
			return true;
		}

		public byte[] EncodeToPNG()
		{
			var rgb = new byte[_width * _height * 3];
			for (int y = 0; y < _height; y++)
			{
				for (int x = 0; x < _width; x++)
				{
					Color c = _pixels[y * _width + x];
					int i = ((_height - 1 - y) * _width + x) * 3;
					rgb[i] = ToByte(c.r);
					rgb[i + 1] = ToByte(c.g);
					rgb[i + 2] = ToByte(c.b);
				}
			}
			using (var stream = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WritePng(rgb, _width, _height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
				return stream.ToArray();
			}
		}

		private static byte ToByte(float f)
		{
			return (byte)Math.Round(Mathf.Clamp(f, 0, 1) * 255);
		}
	}

	public struct WebCamDevice
	{
		private readonly string _name;
		private readonly bool _isFrontFacing;

		/// <summary>Host side: a device for WebCamTexture.devices.</summary>
		public WebCamDevice(string name, bool isFrontFacing)
		{
			_name = name;
			_isFrontFacing = isFrontFacing;
		}

		public string name
		{
			get { return _name; }
		}

		public bool isFrontFacing
		{
			get { return _isFrontFacing; }
		}
	}

	/// <summary>No camera delivers pictures: the texture has the requested size and stays blank.</summary>
	public sealed class WebCamTexture : Texture
	{
		private static WebCamDevice[] _devices = new WebCamDevice[0];

		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
		{
			name = deviceName;
			_width = requestedWidth;
			_height = requestedHeight;
		}

		/// <summary>Empty unless the host sets it.</summary>
		public static WebCamDevice[] devices
		{
			get { return _devices; }
			set { _devices = value; }
		}

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
