using System;

namespace SimCentral.Client.IUIServices
{
	public interface IProgressWaitDialogService
    {
        /// <summary>
        /// Raised when the user cancels the running operation.
        /// </summary>
        event EventHandler CancelEvent;

        /// <summary>
		/// Starts the wait dialog up with the correct values.
		/// </summary>
		/// <param name="windowTitle">the window caption</param>
		/// <param name="userMessage">the message to be displayed to the user</param>
		/// <param name="maximum">the maximum value of the progress guage</param>
		void Start(string windowTitle, string userMessage, int maximum);

		/// <summary>
		/// updates the wait dialog with the correct values.
		/// </summary>
		/// <param name="userMessage">the message to be displayed to the user</param>
		/// <param name="progress">the current progress value to be displayed</param>
		void Update(string userMessage, int progress);

        /// <summary>
        /// updates the wait dialog with the correct values, leaving the progress bar as is.
        /// </summary>
        /// <param name="userMessage">the message to be displayed to the user</param>
        void Update(string userMessage);

        /// <summary>
		/// stops the wait dialog from progressing
		/// </summary>
		void Stop();

		/// <summary>
		/// figures out whether the wait dialog report progress service has been started or not
		/// </summary>
		/// <returns></returns>
		bool IsStarted();
	}
}
