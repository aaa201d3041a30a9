/*
 * Wraps a notification with a Reschedule flag; the constructor throws ArgumentNullException on
 * null.
 */
using System;

namespace NotificationSamples
{
	public class PendingNotification
	{
		public bool Reschedule;
		public readonly IGameNotification Notification;

		public PendingNotification(IGameNotification notification)
		{
			this.Notification = notification ?? throw new ArgumentNullException("notification");
		}
	}
}
