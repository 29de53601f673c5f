/*
 * Turns comics view events into analytics events under the "comics" category. The constructor
 * subscribes three handlers and Dispose removes them. Each action string ends with the slide id,
 * from the current slide on a skip or from the event argument otherwise.
 */
using Analytics;
using System;
using GameUI.Comics;

namespace Comics.Analytic
{
	/// <summary>
	/// Comics analytic listener.
	/// </summary>
	public class ComicsAnalyticListener : AbstractListener, IDisposable
	{
		#region Private properties

		/// <summary>
		/// The trailing space separates the action from the id. Example: the next-slide action on
		/// slide 3 is "next 3".
		/// </summary>
		private const string CATEGORY = "comics";
		private const string ACTION_ENTRY = "entry ";
		private const string ACTION_SKIP = "skip ";
		private const string ACTION_NEXT = "next ";
		private const string ACTION_PREVIOUS = "prev ";
		private ComicsUIView _observableView;

		#endregion

		#region Life cycle

		/// <summary>
		/// Initializes a new instance of the <see cref="Comics.Analytic.ComicsAnalyticListener"/> class.
		/// </summary>
		/// <param name='observableView'>
		/// Observable view.
		/// </param>
		public ComicsAnalyticListener(ComicsUIView observableView)
		{
			_observableView = observableView;
			_observableView.OnSkip += OnSkipHandler;
			_observableView.OnSkipSlide += OnSkipSlideHandler;
			_observableView.OnSlideChanged += OnSlideChangedHandler;
		}

		/// <summary>
		/// Releases all resource used by the <see cref="Comics.Analytic.ComicsAnalyticListener"/> object.
		/// </summary>
		public void Dispose ()
		{
			// Must be called to detach from the view; otherwise the view keeps this listener
			// reachable and keeps sending events.
			_observableView.OnSkip -= OnSkipHandler;
			_observableView.OnSkipSlide -= OnSkipSlideHandler;
			_observableView.OnSlideChanged -= OnSlideChangedHandler;
		}

		#endregion

		#region Handlers

		private void OnSkipHandler()
		{
			TrackEvent(CATEGORY, ACTION_SKIP + _observableView.CurrentSlideID.ToString(), string.Empty, 1);
		}

		private void OnSkipSlideHandler(ComicsUIView.NavigationType navigation, int slideID)
		{
			// Any navigation other than Previous is tracked as "next".
			var action = ACTION_NEXT;
			if (navigation == ComicsUIView.NavigationType.Previous) {
				action = ACTION_PREVIOUS;
			}

			TrackEvent(CATEGORY, action + slideID, string.Empty, 1);
		}

		private void OnSlideChangedHandler(int slideID)
		{
			TrackEvent(CATEGORY, ACTION_ENTRY + slideID.ToString(), string.Empty, 1);
		}

		#endregion
	}
}
