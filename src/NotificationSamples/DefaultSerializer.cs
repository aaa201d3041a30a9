/*
 * Saves pending notifications to a binary file and reads them back. The file holds a version byte,
 * a count, then per notification an optional id, five strings, an optional badge number and
 * delivery-time ticks. Deserialize must read fields in exactly the order Serialize writes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace NotificationSamples
{
	public class DefaultSerializer : IPendingNotificationsSerializer
	{
		const byte Version = 1;
		readonly string filename;

		public DefaultSerializer(string filename)
		{
			this.filename = filename;
		}

		public void Serialize(IList<PendingNotification> notifications)
		{
			try
			{
				using(FileStream fs = new FileStream(this.filename, FileMode.Create))
				using(BinaryWriter writer = new BinaryWriter(fs))
				{
					// The version byte gates the Data field on read: files marked version 0 have
					// no Data string.
					writer.Write(Version);
					writer.Write(notifications.Count);

					foreach(var pending in notifications)
					{
						IGameNotification notification = pending.Notification;

						// A boolean flag precedes each optional value so the reader knows whether
						// an int follows.
						writer.Write(notification.Id.HasValue);
						if(notification.Id.HasValue)
						{
							writer.Write(notification.Id.Value);
						}

						// Nulls are written as empty strings, so after a round trip these fields
						// are empty rather than null.
						writer.Write(notification.Title ?? "");
						writer.Write(notification.Body ?? "");
						writer.Write(notification.Subtitle ?? "");
						writer.Write(notification.Group ?? "");
						writer.Write(notification.Data ?? "");

						writer.Write(notification.BadgeNumber.HasValue);
						if(notification.BadgeNumber.HasValue)
						{
							writer.Write(notification.BadgeNumber.Value);
						}
						// Ticks are stored without the DateTime kind; reading rebuilds them as
						// Local.
						writer.Write(notification.DeliveryTime.Value.Ticks);
					}

					writer.Flush();
				}
			}
			catch(IOException ex)
			{
				Debug.LogException(ex);
			}
		}

		/// <summary>
		/// Returns null when the file is missing or an IOException occurs; other exceptions are not
		/// caught here.
		/// </summary>
		public IList<IGameNotification> Deserialize(IGameNotificationsPlatform platform)
		{
			if(File.Exists(filename) == false)
			{
				return null;
			}

			try
			{
				using(FileStream fs = new FileStream(filename, FileMode.Open))
				using(BinaryReader reader = new BinaryReader(fs))
				{
					byte version = reader.ReadByte();
					int count = reader.ReadInt32();
					// The count from the file sizes the list and bounds the loop.
					List<IGameNotification> notifications = new List<IGameNotification>(count);

					for(int i = 0; i < count; i++)
					{
						IGameNotification notification = platform.CreateNotification();
						if(reader.ReadBoolean())
						{
							notification.Id = reader.ReadInt32();
						}

						notification.Title = reader.ReadString();
						notification.Body = reader.ReadString();
						notification.Subtitle = reader.ReadString();
						notification.Group = reader.ReadString();
						if(version > 0)
						{
							notification.Data = reader.ReadString();
						}

						if(reader.ReadBoolean())
						{
							notification.BadgeNumber = reader.ReadInt32();
						}
						notification.DeliveryTime = new DateTime(reader.ReadInt64(), DateTimeKind.Local);

						notifications.Add(notification);
					}

					return notifications;
				}
			}
			catch(IOException ex)
			{
				Debug.LogException(ex);
				return null;
			}
		}
	}
}
