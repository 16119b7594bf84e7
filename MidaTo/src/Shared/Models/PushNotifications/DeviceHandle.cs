/*
 * Push-notification payload models. DeviceHandle serializes its handles under the JSON names Key
 * and OldKey. PushNotification turns the string dictionary of received data into typed fields
 * through Read.
 */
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
		/// Fills the typed fields from Data. It returns at once when Type is already above zero, so
		/// a parsed notification is not read again.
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

			// A missing key sets title or message to null, which replaces any value assigned
			// earlier.
			Data.TryGetValue("Title", out title);
			Data.TryGetValue("Message", out message);

			// A missing or non-numeric Type or Action becomes 0, because TryParse writes 0 when it
			// fails.
			int typeNumber = 0, actionNumber = 0;
			var typeParsed = int.TryParse(type, out typeNumber);
			var actionParsed = int.TryParse(action, out actionNumber);
			List<int> idList = null;

			// Ids must be a JSON integer array; for example "[3,7]" gives [3, 7]. A missing or
			// blank value leaves an empty list.
			if (!string.IsNullOrWhiteSpace(ids))
			{
				idList = JsonConvert.DeserializeObject<List<int>>(ids);
			}

			Type = (NotificationType)typeNumber;
			Action = (PushNotificationAction)actionNumber;
			Ids = idList == null ? new List<int>() : idList;
		}
	}
}
