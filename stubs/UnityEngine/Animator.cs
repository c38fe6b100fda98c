// Stand-in for UnityEngine.Animator: plays states by name or hash with their time; no controller data exists, so a state lasts Animator.defaultStateLength seconds (or what SetStateLength gives it) and then the Animator is in no state (nameHash 0), or in the state that the layout's transitions (text "Open>Wait") name. Parameters set are kept and read back.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Advances once a frame with the physics step (so not while Time.timeScale is 0), when enabled and active,
	/// by Time.deltaTime * speed. Play/SetTrigger enter a state (a trigger enters the state of its own name);
	/// a state that is not looping ends after its length and the Animator returns to no state.
	/// </summary>
	public class Animator : Behaviour
	{
		private const string BASE_LAYER = "Base Layer.";

		/// <summary>
		/// Stand-in's own: how long a state lasts, in seconds, unless SetStateLength gave it another length.
		/// </summary>
		public static float defaultStateLength = 1.0f;

		private static Dictionary<int, string> f_hashNames = new Dictionary<int, string>();
		private static List<Animator> f_animators = new List<Animator>();
		private static bool f_isHooked = false;

		private Dictionary<int, float> f_stateLengths = new Dictionary<int, float>();
		private Dictionary<int, bool> f_stateLoops = new Dictionary<int, bool>();
		private Dictionary<int, string> f_nextStates = new Dictionary<int, string>();
		[NonSerialized]
		private Dictionary<int, float> f_floats = new Dictionary<int, float>();
		[NonSerialized]
		private Dictionary<int, int> f_integers = new Dictionary<int, int>();
		[NonSerialized]
		private Dictionary<int, bool> f_bools = new Dictionary<int, bool>();
		[NonSerialized]
		private int f_fullPathHash = 0;
		[NonSerialized]
		private int f_shortNameHash = 0;
		[NonSerialized]
		private float f_stateTime = 0.0f;
		private float f_speed = 1.0f;
		private bool f_applyRootMotion = false;
		private AnimatorCullingMode f_cullingMode = AnimatorCullingMode.AlwaysAnimate;
		private RuntimeAnimatorController f_controller;

		public Animator()
		{
			if (!f_isHooked)
			{
				f_isHooked = true;
				EngineLoop.physicsStep += StepAll;
			}
			f_animators.Add(this);
		}

		public float speed
		{
			get { return f_speed; }
			set { f_speed = value; }
		}

		public bool applyRootMotion
		{
			get { return f_applyRootMotion; }
			set { f_applyRootMotion = value; }
		}

		public AnimatorCullingMode cullingMode
		{
			get { return f_cullingMode; }
			set { f_cullingMode = value; }
		}

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return f_controller; }
			set { f_controller = value; }
		}

		//----- states -----

		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			byte[] bytes = Encoding.UTF8.GetBytes(name ?? string.Empty);
			for (int i = 0; i < bytes.Length; i++)
			{
				crc ^= bytes[i];
				for (int bit = 0; bit < 8; bit++)
				{
					crc = ((crc & 1u) != 0) ? ((crc >> 1) ^ 0xEDB88320u) : (crc >> 1);
				}
			}
			int hash = (int)(crc ^ 0xFFFFFFFFu);
			if (name != null && !f_hashNames.ContainsKey(hash))
			{
				f_hashNames.Add(hash, name);
			}
			return hash;
		}

		/// <summary>
		/// Stand-in's own: the length (seconds) of the state of that name (short or full path), and whether it loops.
		/// </summary>
		public void SetStateLength(string stateName, float seconds, bool loop)
		{
			int shortHash = StringToHash(GetShortName(stateName));
			f_stateLengths[shortHash] = seconds;
			f_stateLoops[shortHash] = loop;
		}

		/// <summary>
		/// Stand-in's own: the controller's transitions at the end of a state, as a prefab's layout gives them
		/// ("Open>Wait": the end of Open enters Wait), space-separated.
		/// </summary>
		public string text
		{
			get
			{
				string transitions = string.Empty;
				foreach (KeyValuePair<int, string> pair in f_nextStates)
				{
					string name;
					transitions += (transitions.Length > 0 ? " " : string.Empty) + (f_hashNames.TryGetValue(pair.Key, out name) ? name : pair.Key.ToString()) + ">" + pair.Value;
				}
				return transitions;
			}
			set
			{
				f_nextStates.Clear();
				foreach (string transition in value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] states = transition.Split('>');
					f_nextStates[StringToHash(GetShortName(states[0]))] = states[1];
				}
			}
		}

		public void Play(string stateName)
		{
			Play(StringToHash(stateName), -1, float.NegativeInfinity);
		}

		public void Play(string stateName, int layer)
		{
			Play(StringToHash(stateName), layer, float.NegativeInfinity);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			Play(StringToHash(stateName), layer, normalizedTime);
		}

		public void Play(int stateNameHash)
		{
			Play(stateNameHash, -1, float.NegativeInfinity);
		}

		public void Play(int stateNameHash, int layer)
		{
			Play(stateNameHash, layer, float.NegativeInfinity);
		}

		/// <summary>
		/// Enters the state (a short name or a full path hash); normalizedTime -infinity keeps the time of a state already playing.
		/// </summary>
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			int fullPathHash = stateNameHash;
			int shortNameHash = stateNameHash;
			string name;
			if (f_hashNames.TryGetValue(stateNameHash, out name))
			{
				string shortName = GetShortName(name);
				shortNameHash = StringToHash(shortName);
				fullPathHash = (shortName == name) ? StringToHash(BASE_LAYER + name) : stateNameHash;
			}
			bool isSameState = (f_fullPathHash == fullPathHash);
			f_fullPathHash = fullPathHash;
			f_shortNameHash = shortNameHash;
			if (float.IsNegativeInfinity(normalizedTime))
			{
				if (!isSameState)
				{
					f_stateTime = 0.0f;
				}
			}
			else
			{
				f_stateTime = normalizedTime * GetStateLength();
			}
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (f_fullPathHash == 0)
			{
				return new AnimatorStateInfo(0, 0, 0.0f, 0.0f, false);
			}
			float length = GetStateLength();
			float normalizedTime = (length > 0.0f) ? f_stateTime / length : 1.0f;
			return new AnimatorStateInfo(f_fullPathHash, f_shortNameHash, normalizedTime, length, IsLooping());
		}

		public void ForceStateNormalizedTime(float normalizedTime)
		{
			f_stateTime = normalizedTime * GetStateLength();
		}

		//----- parameters -----

		/// <summary>
		/// A trigger enters the state of the trigger's name (the stand-in has no transitions).
		/// </summary>
		public void SetTrigger(string name)
		{
			Play(StringToHash(name), -1, 0.0f);
		}

		public void SetTrigger(int id)
		{
			Play(id, -1, 0.0f);
		}

		public void SetFloat(string name, float value)
		{
			f_floats[StringToHash(name)] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			return f_floats.TryGetValue(StringToHash(name), out value) ? value : 0.0f;
		}

		public void SetInteger(string name, int value)
		{
			f_integers[StringToHash(name)] = value;
		}

		public int GetInteger(string name)
		{
			int value;
			return f_integers.TryGetValue(StringToHash(name), out value) ? value : 0;
		}

		public void SetBool(string name, bool value)
		{
			f_bools[StringToHash(name)] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			return f_bools.TryGetValue(StringToHash(name), out value) && value;
		}

		//----- the step -----

		private static string GetShortName(string name)
		{
			int dot = name.LastIndexOf('.');
			return (dot >= 0) ? name.Substring(dot + 1) : name;
		}

		private float GetStateLength()
		{
			float length;
			return f_stateLengths.TryGetValue(f_shortNameHash, out length) ? length : defaultStateLength;
		}

		private bool IsLooping()
		{
			bool loop;
			return f_stateLoops.TryGetValue(f_shortNameHash, out loop) && loop;
		}

		private void Step(float deltaTime)
		{
			if (f_fullPathHash == 0)
			{
				return;
			}
			f_stateTime += deltaTime * f_speed;
			if (!IsLooping() && f_stateTime >= GetStateLength())
			{
				string next;
				if (f_nextStates.TryGetValue(f_shortNameHash, out next))
				{
					Play(StringToHash(next), -1, 0.0f);
					return;
				}
				f_fullPathHash = 0;
				f_shortNameHash = 0;
				f_stateTime = 0.0f;
			}
		}

		private static void StepAll()
		{
			float deltaTime = Time.deltaTime;
			Animator[] animators = f_animators.ToArray();
			for (int i = 0; i < animators.Length; i++)
			{
				Animator animator = animators[i];
				if (animator.f_isDestroyed)
				{
					f_animators.Remove(animator);
				}
				else if (animator.isActiveAndEnabled)
				{
					animator.Step(deltaTime);
				}
			}
		}
	}
}
