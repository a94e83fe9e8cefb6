/*
 * Holds one game notification: its message, the time it should fire, and a dictionary of extra
 * parameters.
 */
using System;
using System.Collections;

namespace PM.NotificationCenter
{
	public class PMGameNotif
	{
		public string message;
		public DateTime fireDate;
		public IDictionary parameters;

		public PMGameNotif(string message, DateTime fireDate, IDictionary parameters)
		{
			this.message = message;
			this.fireDate = fireDate;
			this.parameters = parameters;
		}
	}
}
