/*
 * Base for tutorials that follow a chain of helper messages. Each completion of one of its
 * messages reports the next event in _eventTypes to the listener. Once every event has been
 * reported, the next completion disables the component. When config is set up, it disables itself
 * if a related message or its last message is already complete. Otherwise it resets progress,
 * removing its events and shown messages. It subscribes on enable and unsubscribes on disable.
 */
using System.Collections.Generic;

using UnityEngine;

namespace HelperSystem.Tutorials
{
	public abstract class BaseTutorial : MonoBehaviour
	{
		[SerializeField]
		[Tooltip("Must be in track order")]
		protected List<HelperMessageType> _messageTypes;

		[SerializeField]
		[Tooltip("Must be in track order")]
		protected List<HelperEventType> _eventTypes;

		[Tooltip("events that disable this tutorial(coupled)")]
		[SerializeField]
		protected List<HelperMessageType> _relatedEvents;

		/// <summary>
		/// Index in _eventTypes of the next event to report.
		/// </summary>
		protected int _progress;

		protected virtual void Awake()
		{
		}

		protected bool IsRelatedEventsComplete()
		{
			// A single complete related message is enough to disable the tutorial.
			for (int i = 0; i < _relatedEvents.Count; i++)
			{
				if (SingletonMonoBehaviour<HelperController>.Instance.IsComplete(_relatedEvents[i]))
				{
					return true;
				}
			}
			return false;
		}

		protected void ClearProgress()
		{
			_progress = 0;
			for (int i = 0; i < _eventTypes.Count; i++)
			{
				SingletonMonoBehaviour<HelperController>.Instance.EventListener.RemoveEvent(_eventTypes[i]);
			}
			for (int i = 0; i < _messageTypes.Count; i++)
			{
				SingletonMonoBehaviour<HelperController>.Instance.RemoveFromShown(_messageTypes[i]);
			}
		}

		protected virtual void OnEnable()
		{
			SingletonMonoBehaviour<HelperController>.Instance.OnCompleteCondition += OnCompleteConditionHandler;
			SingletonMonoBehaviour<HelperController>.Instance.OnSetupConfig += OnSetupConfigHandler;
		}

		protected virtual void OnDisable()
		{
			SingletonMonoBehaviour<HelperController>.Instance.OnCompleteCondition -= OnCompleteConditionHandler;
			SingletonMonoBehaviour<HelperController>.Instance.OnSetupConfig -= OnSetupConfigHandler;
		}

		protected virtual void OnCompleteConditionHandler(HelperMessageType msg)
		{
			// Any message in the list advances progress, whichever one it is. With 3 events,
			// completions 1–3 report events 0–2 and the 4th disables the component.
			if (_messageTypes.Contains(msg))
			{
				if (_progress < _eventTypes.Count)
				{
					SingletonMonoBehaviour<HelperController>.Instance.EventListener.ReportEvent(_eventTypes[_progress]);
				}
				else
				{
					enabled = false;
					return;
				}
				_progress++;
			}
		}

		protected virtual void OnSetupConfigHandler()
		{
			if (IsRelatedEventsComplete())
			{
				enabled = false;
				return;
			}
			// Needs a non-empty _messageTypes list.
			if (SingletonMonoBehaviour<HelperController>.Instance.IsComplete(_messageTypes[_messageTypes.Count - 1]))
			{
				enabled = false;
				return;
			}
			// Reset makes the listener and controller treat the tutorial as never started.
			ClearProgress();
		}
	}
}
