// Stand-in for UnityEngine.Behaviour: a component that can be enabled and disabled (OnEnable/OnDisable follow).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		private bool f_enabled = true;

		public bool enabled
		{
			get { return f_enabled; }
			set
			{
				if (f_enabled == value)
				{
					return;
				}
				f_enabled = value;
				if (!f_isDestroyed && !ReferenceEquals(gameObject, null))
				{
					EngineLoop.RefreshEnabledState(this);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return f_enabled && !f_isDestroyed && !ReferenceEquals(gameObject, null) && gameObject.activeInHierarchy; }
		}

		/// <summary>
		/// Sets enabled without OnEnable/OnDisable (Instantiate, before Awake).
		/// </summary>
		internal void SetEnabledQuietly(bool value)
		{
			f_enabled = value;
		}
	}
}
