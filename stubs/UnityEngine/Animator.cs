// Stand-in for Unity's Animator: parameters and a current state whose time grows; clips are art and are not here, so no clip moves the state or fires an event.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		// The state a fresh animator is in; a prefab may set it ("idle" for the enemies).
		[SerializeField] private string m_DefaultState = "Idle";
		[SerializeField] private float m_Speed = 1f;
		// Null until Play or CrossFade picks a state.
		private string m_State;
		private float m_StateTime;
		private Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
		private Dictionary<int, int> m_Ints = new Dictionary<int, int>();
		private Dictionary<int, float> m_Floats = new Dictionary<int, float>();

		public string defaultState
		{
			get { return m_DefaultState; }
			set { m_DefaultState = value; }
		}

		public float speed
		{
			get { return m_Speed; }
			set { m_Speed = value; }
		}

		string State
		{
			get { return m_State ?? m_DefaultState ?? "Idle"; }
		}

		/// <summary>CRC-32 of the name's UTF-8 bytes, as an int.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
				}
			}
			return unchecked((int)~crc);
		}

		public void SetBool(string name, bool value) { m_Bools[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { m_Bools[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id)
		{
			bool value;
			return m_Bools.TryGetValue(id, out value) && value;
		}

		public void SetInteger(string name, int value) { m_Ints[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { m_Ints[id] = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id)
		{
			int value;
			return m_Ints.TryGetValue(id, out value) ? value : 0;
		}

		public void SetFloat(string name, float value) { m_Floats[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { m_Floats[id] = value; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id)
		{
			float value;
			return m_Floats.TryGetValue(id, out value) ? value : 0f;
		}

		// A trigger stays set until reset: with no transitions here nothing consumes it. GetBool reads it.
		public void SetTrigger(string name) { m_Bools[StringToHash(name)] = true; }
		public void SetTrigger(int id) { m_Bools[id] = true; }
		public void ResetTrigger(string name) { m_Bools[StringToHash(name)] = false; }
		public void ResetTrigger(int id) { m_Bools[id] = false; }

		/// <summary>
		/// Goes to the state at normalizedTime (a second is one length). As in Unity, with no time given, playing
		/// the current state again leaves it running.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			string name = ShortName(stateName);
			if (float.IsNegativeInfinity(normalizedTime))
			{
				if (name == State)
				{
					m_State = name;
					return;
				}
				normalizedTime = 0f;
			}
			m_State = name;
			m_StateTime = normalizedTime;
		}

		// No transitions are modelled: the cross-fade switches at once.
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
		{
			string name = ShortName(stateName);
			m_State = name;
			m_StateTime = float.IsNegativeInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(State, m_StateTime);
		}

		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
		{
			return new AnimatorTransitionInfo();
		}

		// The engine calls this each frame while the animator is enabled: time passes in the state.
		private void Update()
		{
			m_StateTime += Time.deltaTime * m_Speed;
		}

		// "Base Layer.Run" and "Run" name the same state.
		static string ShortName(string stateName)
		{
			if (stateName == null)
			{
				return "";
			}
			int dot = stateName.LastIndexOf('.');
			return dot >= 0 ? stateName.Substring(dot + 1) : stateName;
		}
	}

	public struct AnimatorStateInfo
	{
		private readonly string m_Name;
		private readonly float m_Time;

		internal AnimatorStateInfo(string name, float time)
		{
			m_Name = name;
			m_Time = time;
		}

		/// <summary>The state's time in lengths: every state here lasts one second.</summary>
		public float normalizedTime
		{
			get { return m_Time; }
		}

		/// <summary>True for the state's name or its "Base Layer." path.</summary>
		public bool IsName(string name)
		{
			if (m_Name == null || name == null)
			{
				return false;
			}
			return name == m_Name || name == "Base Layer." + m_Name;
		}
	}

	/// <summary>No transitions run here, so this is always the empty transition.</summary>
	public struct AnimatorTransitionInfo
	{
		public float normalizedTime
		{
			get { return 0f; }
		}

		public int nameHash
		{
			get { return 0; }
		}
	}
}
