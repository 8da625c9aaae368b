// Stand-in for Unity's legacy particles (ParticleEmitter, ParticleAnimator): holders of the values the scripts set and read; no particle exists.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		private bool _enabled = true;
		private bool _emit = true;
		private Vector3 _worldVelocity;
		private Vector3 _localVelocity;
		private Vector3 _rndVelocity;

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		/// <summary>Whether the emitter keeps emitting on its own.</summary>
		public bool emit
		{
			get { return _emit; }
			set { _emit = value; }
		}

		public Vector3 worldVelocity
		{
			get { return _worldVelocity; }
			set { _worldVelocity = value; }
		}

		public Vector3 localVelocity
		{
			get { return _localVelocity; }
			set { _localVelocity = value; }
		}

		public Vector3 rndVelocity
		{
			get { return _rndVelocity; }
			set { _rndVelocity = value; }
		}

		/// <summary>Emits a burst of particles; there are none to make.</summary>
		public void Emit()
		{
		}

		/// <summary>Runs the emitter ahead by the given seconds; there is nothing to run.</summary>
		public void Simulate(float deltaTime)
		{
		}
	}

	/// <summary>
	/// colorAnimation is Unity's five colour keys over a particle's life (white here); the
	/// getter and setter copy the array, so a change takes effect only when written back.
	/// </summary>
	public class ParticleAnimator : Component
	{
		private Color[] _colorAnimation = { Color.white, Color.white, Color.white, Color.white, Color.white };

		public Color[] colorAnimation
		{
			get { return (Color[])_colorAnimation.Clone(); }
			set { _colorAnimation = value == null ? new Color[0] : (Color[])value.Clone(); }
		}
	}
}
