using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace DraveLin.Common
{
	/// <summary>
	/// Reads http, https and file resources, keeps a copy of each one read in the cache folder,
	/// and serves that copy when a later read fails.
	/// </summary>
	public static class UriResourceManager
	{
		private static string _cacheDirectory;

		public static void Initialize(string cacheDirectory)
		{
			Directory.CreateDirectory(cacheDirectory);
			_cacheDirectory = cacheDirectory;
		}

		public static void Terminate()
		{
			_cacheDirectory = null;
		}

		public static byte[] GetResource(Uri uri)
		{
			string cacheFile = GetCacheFile(uri);
			try
			{
				byte[] data;
				using (WebClient client = new WebClient())
					data = client.DownloadData(uri);
				if (cacheFile != null)
					File.WriteAllBytes(cacheFile, data);
				return data;
			}
			catch (Exception ex)
			{
				if (cacheFile != null && File.Exists(cacheFile))
				{
					MivaniaTracer.WriteError(typeof(UriResourceManager), "GetResource", "{0} served from the cache: {1}", uri, ex.Message);
					return File.ReadAllBytes(cacheFile);
				}
				throw;
			}
		}

		private static string GetCacheFile(Uri uri)
		{
			if (_cacheDirectory == null)
				return null;
			using (MD5 md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(uri.AbsoluteUri));
				return Path.Combine(_cacheDirectory, BitConverter.ToString(hash).Replace("-", "") + ".cache");
			}
		}
	}
}
