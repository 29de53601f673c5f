using UnityEngine;

namespace FenlaZa
{
	/// <summary>
	/// Cooking Pot Delegate - Used for the Event, OnCook.
	/// </summary>
	[ExecuteInEditMode]
	public delegate void CookingPotHandler(CookingPot cp);
}
