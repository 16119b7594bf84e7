using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.PushNotifications
{
	public class DeviceHandle
	{
		[JsonProperty("Key")]
		public string Handle { get; set; }
		[JsonProperty("OldKey")]
		public string OldHandle { get; set; }
	}

	public class PushMessageProxy
	{
	}

	public class PushNotification
	{
		string title;
		string message;

		public NotificationType Type { get; set; }

		public string Title
		{
			get => title;
			set
			{
				title = value;
			}
		}

		public string Message
		{
			get => message;
			set
			{
				message = value;
			}
		}

		public PushNotificationAction Action { get; set; }
		public List<int> Ids { get; set; }
		public IDictionary<string, string> Data { get; set; }

		public PushNotification()
		{
			Data = new Dictionary<string, string>();
		}

		/// <summary>
		/// Returns early once Type is non-zero, so a payload is parsed only once. Missing or
		/// non-numeric Type and Action values become 0.
		/// </summary>
		public void Read()
		{
			if (Type > 0)
				return;

			var type = "";
			var action = "";
			var ids = "";

			Data.TryGetValue("Type", out type);
			Data.TryGetValue("Action", out action);
			Data.TryGetValue("Ids", out ids);

			Data.TryGetValue("Title", out title);
			Data.TryGetValue("Message", out message);

			int t = 0, a = 0;
			var canI = int.TryParse(type, out t);
			var canI2 = int.TryParse(action, out a);
			List<int> i = null;

			// Ids is expected to be a JSON array of integers, such as "[1,2]"; when it is missing
			// or blank, Ids becomes an empty list.
			if (!string.IsNullOrWhiteSpace(ids))
			{
				i = JsonConvert.DeserializeObject<List<int>>(ids);
			}

			Type = (NotificationType)t;
			Action = (PushNotificationAction)a;
			Ids = i == null ? new List<int>() : i;
		}
	}
}
