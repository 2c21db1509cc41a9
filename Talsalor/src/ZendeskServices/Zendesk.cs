/*
 * Creates a help-desk ticket by posting JSON and reports the outcome. The nested ticket, comment,
 * requester and customfield classes form the request body, wrapped under a "ticket" key.
 * CreateZendeskTicket fills them in, sends the body with Basic authorization through a client from
 * CreateClient, then either throws on a failure status or returns the numeric status code with the
 * response text.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Talsalor;
using Newtonsoft.Json;
using Talsalor.Services;
using Talsalor.Startup;
using Cirrious.CrossCore;

namespace ZendeskServices
{
	public class Zendesk
	{
		private string Host;
		private string SecretKeyID;
		private string SecretKey;

		IProxyProvider proxyProvider;

		public const string CONTENT_TYPE = "application/json";

		private ILoggerService logger = Mvx.Resolve<ILoggerService>();

		/// <summary>
		/// A new HttpClient is built per call; when a proxy provider is set, its proxy is routed
		/// through the handler with UseProxy on, otherwise default settings apply.
		/// </summary>
		private HttpClient CreateClient()
		{
			if (proxyProvider != null)
			{
				return new HttpClient(new HttpClientHandler
					{
						Proxy = proxyProvider.Proxy,
						UseProxy = true,
					});
			}
			else
			{
				return new HttpClient();
			}
		}

		public Zendesk()
		{
			proxyProvider = null;
		}

		/// <summary>
		/// Json.NET writes public fields under their own names, so these lowercase field names
		/// become the JSON keys.
		/// </summary>
		public class ticket
		{
			public comment comment;
			public requester requester;
			public string subject;
			public List<customfield> custom_fields;

			/// <summary>
			/// Creates the nested objects and list up front so the caller can assign into them
			/// without null checks.
			/// </summary>
			public ticket()
			{
				custom_fields = new List<customfield>();
				comment = new comment();
				requester = new requester();
			}
		}

		public class comment
		{
			public string body;
		}

		public class requester
		{
			public string email;
			public string name;
		}

		public class customfield
		{
			public long id;
			/// <summary>
			/// Typed as object so any JSON value fits; only strings are assigned below.
			/// </summary>
			public object value;
		}


		public async Task<Tuple<int, string>> CreateZendeskTicket(string subject, string description, string senderName, string senderEmail, PlatformType platform, string platformVersion, string appVersion) 
		{
			Uri uri = new Uri("https://helpdesk.example/api/v2/tickets.json");
			HttpClient httpClient = CreateClient();
			HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, uri);
			var ticket = new ticket();
			ticket.comment.body = description;
			ticket.requester.email = senderEmail;
			ticket.requester.name = senderName;
			ticket.subject = subject;
			// The platform is sent as its ToString text; each fixed numeric id pairs with one
			// value passed in.
			ticket.custom_fields.Add(new customfield { id = 37259268, value = platform.ToString()});
			ticket.custom_fields.Add(new customfield { id = 37295487, value = platformVersion });
			ticket.custom_fields.Add(new customfield { id = 37259428, value = appVersion });

			// Serializes as {"ticket":{...}}.
			var obj = new Dictionary<string, ticket>
			{
				{ "ticket", ticket }
			};

			var text = JsonConvert.SerializeObject(obj);
			byte[] byteData = System.Text.Encoding.UTF8.GetBytes(text);

			httpRequestMessage.Content = new StringContent(System.Text.Encoding.UTF8.GetString(byteData, 0, byteData.Length), System.Text.Encoding.UTF8, CONTENT_TYPE);
			httpRequestMessage.Content.Headers.ContentType = new MediaTypeHeaderValue(CONTENT_TYPE);
			// The credential string is UTF-8 encoded, then base64 encoded, and sent under the
			// header name "Authorization", which is the enum value's ToString.
			httpRequestMessage.Headers.Add(HttpRequestHeader.Authorization.ToString(), "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("ZENDESK_USER_EMAIL/token:ZENDESK_API_TOKEN")));

			var response = await httpClient.SendAsync(httpRequestMessage);

			// Get the response
			var responseText = await response.Content.ReadAsStringAsync();

			// An empty body is replaced by the reason phrase, so the returned text falls back to
			// it.
			if (String.IsNullOrEmpty(responseText))
			{
				responseText = response.ReasonPhrase;
			}

			// Return the inner text and Status Code
			if (!response.IsSuccessStatusCode)
			{
				switch (response.StatusCode)
				{
				case HttpStatusCode.NotFound:
					throw new HttpStatusCodeException (HttpStatusCode.NotFound, response.ReasonPhrase);
				case HttpStatusCode.ServiceUnavailable:
					throw new HttpRequestException("Status Code: " + (int)response.StatusCode + " - " + response.ReasonPhrase);
				default:
					throw new HttpRequestException("Status Code: " + (int)response.StatusCode + " - " + response.ReasonPhrase);
				}
			}

			return new Tuple<int, string>((int)response.StatusCode, responseText);
		}
	}
}
