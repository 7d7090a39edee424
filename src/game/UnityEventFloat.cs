/*
 * A serializable UnityEvent that carries a float, so float callbacks can be assigned in the
 * inspector.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace game
{
	[Serializable]
	public class UnityEventFloat : UnityEvent<float>{}

}
