// Stand-in for UnityEngine.Networking.UnityWebRequest: a real HTTP GET through .NET's HttpClient,
// which honours http_proxy.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		private string url;

		public bool isHttpError, isNetworkError;
		public string error;
		public DownloadHandler downloadHandler = new();

		public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

		public AsyncOperation SendWebRequest() => new AsyncOperation(Send());

		private async Task Send()
		{
			try
			{
				using var client = new HttpClient();
				using var response = await client.GetAsync(url);
				downloadHandler.text = await response.Content.ReadAsStringAsync();
				isHttpError = (int)response.StatusCode >= 400;
				error = isHttpError ? "HTTP " + (int)response.StatusCode : null;
			}
			catch (HttpRequestException e)
			{
				isNetworkError = true;
				error = e.Message;
			}
		}

		/// <summary>
		/// This stub does nothing here, where Unity's Dispose frees the request's native resources.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class DownloadHandler
	{
		public string text;
	}
}
