/*
 * Lazily creates a single instance that fetches the module catalogue as JSON. The endpoint comes
 * from the "ModuleRepository" setting and falls back to BASE_URI.
 */
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace torsaFen.ModuleManager
{
	public sealed class RepositoryClient
	{
		private static RepositoryClient _repositoryClient = null;
		private const string BASE_URI = "https://modules.example/gcs-manager/ModuleStorage/";
		private RepositoryClient()
		{
		}

		public static RepositoryClient GetInstance()
		{
			if (RepositoryClient._repositoryClient == null)
				RepositoryClient._repositoryClient = new RepositoryClient();

			return RepositoryClient._repositoryClient;
		}

		public async Task<List<ModuleData>> GetAllModules()
		{
			var clientHandler = new HttpClientHandler();

			HttpClient client = new HttpClient(clientHandler);
			client.DefaultRequestHeaders.Accept.Clear();
			client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

			// make request
			var endpoint = Utilities.Settings.Instance["ModuleRepository"] ?? BASE_URI;
			// Network errors propagate to the caller. Any status other than 200 OK returns null,
			// which the caller treats as an empty list.
			var response = await client.GetAsync(endpoint);
			// check statuscode
			if(response.StatusCode == HttpStatusCode.OK)
			{
				var respObject = await response.Content.ReadAsStringAsync();
				// The JSON is mapped onto ModuleData by property name.
				return JsonConvert.DeserializeObject<List<ModuleData>>(respObject);
			}
			return null;
		}
	}
}
