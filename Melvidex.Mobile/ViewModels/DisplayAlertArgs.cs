/*
 * Event arguments carrying an alert's title, message and cancel-button text, set through the
 * constructor or assigned afterward.
 */
using System;

namespace Melvidex.Mobile.ViewModels
{
	public class DisplayAlertArgs : EventArgs
	{
		public string Title { get; set; }
		public string Message { get; set; }
		public string Cancel { get; set; }

		public DisplayAlertArgs()
		{
		}

		public DisplayAlertArgs(string title, string message, string cancel)
		{
			Title = title;
			Message = message;
			Cancel = cancel;
		}
	}
}
