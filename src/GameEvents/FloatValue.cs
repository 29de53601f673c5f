/*
 * Event argument that carries a single float value to event handlers.
 */
using System;

namespace GameEvents{
	public class FloatValue : EventArgs{

		public float val { get; set; }
	}
}
