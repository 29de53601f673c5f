/*
 * Event argument that carries a single integer value to event handlers.
 */
using System;

namespace GameEvents{
	public class IntValue : EventArgs{
	public int val { get; set; }
	}
}
