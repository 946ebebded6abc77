// Stand-in for Unity's UI (UnityEngine.UI) and UnityEvent: the values the scripts set and read, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
	public class UnityEvent<T> {
		List<Action<T>> listeners = new List<Action<T>> ();

		public void AddListener (Action<T> call) { listeners.Add (call); }

		public void Invoke (T value) {
			foreach (Action<T> call in listeners.ToArray ())
				call (value);
		}
	}
}

namespace UnityEngine.UI {
	using UnityEngine.Events;

	public class Text : Behaviour {
		public string text = "";
		public Font font;
		public int fontSize = 14;
		public TextAnchor alignment;
	}

	public class Button : Behaviour {
		public bool interactable = true;
	}

	public class Image : Behaviour {
		float fill = 1;

		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp (value, 0, 1); } }
	}

	public class Slider : Behaviour {
		float current;
		public UnityEvent<float> onValueChanged = new UnityEvent<float> ();

		public float value {
			get { return current; }
			// No clamp here, unlike Unity's Slider, which keeps value between minValue and
			// maxValue (0 and 1 by default).
			set {
				if (current != value) {
					current = value;
					onValueChanged.Invoke (value);
				}
			}
		}
	}

	public class Toggle : Behaviour {
		bool on;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool> ();

		public bool isOn {
			get { return on; }
			set {
				if (on != value) {
					on = value;
					onValueChanged.Invoke (value);
				}
			}
		}
	}
}
