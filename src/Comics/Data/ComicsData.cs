using System.Collections.Generic;
using UnityEngine;

namespace Comics.Data
{
	/// <summary>
	/// Comics data.
	/// </summary>
	public class ComicsData
	{
		#region Data properties

		public ComicsDataType DataType;
		public List<ComicsSlideData> Slides;

		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the slide.
		/// </summary>
		/// <returns>The slide.</returns>
		/// <param name="id">Identifier.</param>
		public ComicsSlideData GetSlide(int id)
		{
			// Slides are looked up by list index, not by their ID field; an index out of range
			// returns null.
			if (IsSlideExist(id)) {
				return Slides[id];
			}
			return null;
		}

		/// <summary>
		/// Determines whether this instance is slide exist the specified id.
		/// </summary>
		/// <returns><c>true</c> if this instance is slide exist the specified id; otherwise, <c>false</c>.</returns>
		/// <param name="id">Identifier.</param>
		public bool IsSlideExist(int id)
		{
			return id >= 0 && id < Slides.Count;
		}

		/// <summary>
		/// Determines whether this instance is complete the specified id.
		/// </summary>
		/// <returns><c>true</c> if this instance is complete the specified id; otherwise, <c>false</c>.</returns>
		/// <param name="id">Identifier.</param>
		public bool IsComplete(int id)
		{
			// Any index at or beyond the slide count counts as finished, so stepping past the last
			// slide completes the comic.
			return id >= Slides.Count;
		}

		#endregion
	}

	public sealed class ComicsSlideData
	{
		#region Data properties

		public int ID;
		public string ImageResource;

		/// <summary>
		/// The localization key.
		/// Makes sense no more than four words.
		/// It is used in the translation service by concatenating {localizationKey}.text.{id}
		/// </summary>
		/// <value>The name of the localization.</value>
		public string LocalizationKey;
		public float TypingSpeed;
		public float FontScaleFactor;
		public float WaitTime;
		public GameUI.Comics.ComicsElementPositionType PositionType;
		/// <summary>
		/// The bubble is shown unless the data turns it off.
		/// </summary>
		public bool ShowBubble = true;

		#endregion

		public Sprite GetSprite()
		{
			return Resources.Load<Sprite>(ImageResource);
		}
	}
}
