// Stand-in for the Unity engine: ParticleSystem (with Particle and CollisionEvent),
// ParticleSystemRenderer and the legacy ParticleEmitter. Nothing is drawn. Each frame (scaled
// time) a playing system emits emissionRate particles per second while enableEmission, stops
// emitting after duration unless it loops, and ages its particles by deltaTime * playbackSpeed,
// moving them by their velocity and gravity; dead ones go. Particle randomness has its own
// generator, so it does not disturb UnityEngine.Random.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public partial class ParticleSystem : Component
	{
		public partial struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float lifetime { get; set; }
			public float startLifetime { get; set; }
			public float size { get; set; }
			public float rotation { get; set; }
			public float angularVelocity { get; set; }
			public Color32 color { get; set; }
			public float randomValue { get; set; }
		}

		public partial struct CollisionEvent
		{
			public Vector3 intersection { get; internal set; }
			public Vector3 normal { get; internal set; }
			public Vector3 velocity { get; internal set; }
			public Collider collider { get; internal set; }
		}

		const int MaxParticles = 1000;
		List<Particle> particles = new List<Particle>();
		System.Random rng = new System.Random(1);
		bool playing, paused;
		float timeValue, delayLeft, emitDebt;

		// Read-only in the engine; settable here so the start can give a system its duration.
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		// In radians, as the engine takes it.
		public float startRotation { get; set; }
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;
		public float gravityModifier { get; set; }
		public ParticleSystemSimulationSpace simulationSpace { get; set; } = ParticleSystemSimulationSpace.Local;

		public float time { get { return timeValue; } set { timeValue = Mathf.Max(0f, value); } }
		public int particleCount { get { return particles.Count; } }
		public bool isPlaying { get { return playing && !paused; } }

		internal override void OnCloned()
		{
			particles = new List<Particle>();
			rng = new System.Random(id);
			playing = false; paused = false;
			timeValue = 0f; delayLeft = 0f; emitDebt = 0f;
		}

		// playOnAwake starts the system afresh each time its object becomes active.
		internal override void DoEnable()
		{
			if (!playOnAwake) return;
			particles.Clear();
			playing = false;
			paused = false;
			PlaySelf();
		}

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>() : new[] { this };
		}

		public void Play(bool withChildren = true) { foreach (ParticleSystem ps in Systems(withChildren)) ps.PlaySelf(); }
		public void Stop(bool withChildren = true) { foreach (ParticleSystem ps in Systems(withChildren)) { ps.playing = false; ps.paused = false; } }
		public void Pause(bool withChildren = true) { foreach (ParticleSystem ps in Systems(withChildren)) ps.paused = true; }
		public void Clear(bool withChildren = true) { foreach (ParticleSystem ps in Systems(withChildren)) ps.particles.Clear(); }
		// True while the system emits (or waits to) or has live particles.
		public bool IsAlive(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) if (ps.playing || ps.particles.Count > 0) return true;
			return false;
		}

		// A paused system goes on; a stopped one starts from the beginning (after its delay).
		void PlaySelf()
		{
			if (paused && playing) { paused = false; return; }
			paused = false;
			if (playing) return;
			playing = true;
			timeValue = 0f;
			delayLeft = startDelay;
			emitDebt = 0f;
		}

		public void Emit(int count)
		{
			for (int i = 0; i < count; i++) EmitOne();
		}

		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
		{
			if (particles.Count >= MaxParticles) return;
			Particle p = new Particle();
			p.position = position;
			p.velocity = velocity;
			p.size = size;
			p.lifetime = p.startLifetime = lifetime;
			p.color = color;
			p.randomValue = (float)rng.NextDouble();
			particles.Add(p);
		}

		// A particle from the default cone shape: a direction within 25 degrees of the forward axis.
		void EmitOne()
		{
			if (particles.Count >= MaxParticles) return;
			float cosMax = Mathf.Cos(25f * Mathf.Deg2Rad);
			float cosT = 1f - (float)rng.NextDouble() * (1f - cosMax);
			float sinT = Mathf.Sqrt(1f - cosT * cosT);
			float phi = (float)rng.NextDouble() * 2f * Mathf.PI;
			Vector3 dir = new Vector3(sinT * Mathf.Cos(phi), sinT * Mathf.Sin(phi), cosT);
			bool world = simulationSpace == ParticleSystemSimulationSpace.World;
			Particle p = new Particle();
			p.position = world ? transform.position : Vector3.zero;
			p.velocity = (world ? transform.rotation * dir : dir) * startSpeed;
			p.size = startSize;
			p.rotation = startRotation * Mathf.Rad2Deg;
			p.lifetime = p.startLifetime = startLifetime;
			p.color = startColor;
			p.randomValue = (float)rng.NextDouble();
			particles.Add(p);
		}

		public void SetParticles(Particle[] particles, int size)
		{
			this.particles.Clear();
			for (int i = 0; i < size && i < particles.Length; i++) this.particles.Add(particles[i]);
		}

		// The collision module is not simulated: no particle collides and OnParticleCollision is never
		// sent, so an object has no collision events with this system.
		public int GetCollisionEvents(GameObject go, CollisionEvent[] collisionEvents)
		{
			return 0;
		}

		// World positions of the live particles (for the renderer's bounds).
		internal IEnumerable<Particle> WorldParticles()
		{
			bool world = simulationSpace == ParticleSystemSimulationSpace.World;
			foreach (Particle p in particles)
			{
				Particle w = p;
				if (!world) w.position = transform.TransformPoint(p.position);
				yield return w;
			}
		}

		internal override void EngineFrame(float deltaTime)
		{
			if (paused) return;
			float dt = deltaTime * playbackSpeed;
			Vector3 g = Physics.gravity * gravityModifier;
			if (simulationSpace == ParticleSystemSimulationSpace.Local) g = Quaternion.Inverse(transform.rotation) * g;
			for (int i = particles.Count - 1; i >= 0; i--)
			{
				Particle p = particles[i];
				p.lifetime -= dt;
				if (p.lifetime <= 1e-5f) { particles.RemoveAt(i); continue; }
				p.velocity += g * dt;
				p.position += p.velocity * dt;
				p.rotation += p.angularVelocity * dt;
				particles[i] = p;
			}
			if (!playing) return;
			float run = dt;
			if (delayLeft > 0f)
			{
				delayLeft -= dt;
				if (delayLeft > 0f) return;
				run = -delayLeft;
				delayLeft = 0f;
			}
			float emitting = loop ? run : Mathf.Clamp(duration - timeValue, 0f, run);
			if (enableEmission && emitting > 0f)
			{
				emitDebt += emissionRate * emitting;
				int n = (int)emitDebt;
				emitDebt -= n;
				Emit(n);
			}
			timeValue += run;
			if (loop) { if (duration > 0f) timeValue = Mathf.Repeat(timeValue, duration); }
			else if (timeValue >= duration - 1e-5f)
			{
				timeValue = duration;
				if (particles.Count == 0) playing = false;
			}
		}
	}

	public partial class ParticleSystemRenderer : Renderer
	{
		// The box around the live particles; without any, an empty box at the position.
		internal override Bounds WorldBounds()
		{
			ParticleSystem ps = gameObject.GetComponent<ParticleSystem>();
			Bounds b = new Bounds(transform.position, Vector3.zero);
			bool first = true;
			if (ps != null)
			{
				foreach (ParticleSystem.Particle p in ps.WorldParticles())
				{
					Bounds one = new Bounds(p.position, Vector3.one * p.size);
					if (first) { b = one; first = false; } else b.Encapsulate(one);
				}
			}
			return b;
		}
	}

	// The legacy particle emitter: emits between minEmission and maxEmission particles per second
	// while emit is on, each living between minEnergy and maxEnergy seconds.
	public partial class ParticleEmitter : Component
	{
		List<float> energies = new List<float>();
		System.Random rng = new System.Random(1);
		float emitDebt;

		public bool emit { get; set; } = true;
		public float minEmission { get; set; } = 50f;
		public float maxEmission { get; set; } = 50f;
		public float minEnergy { get; set; } = 3f;
		public float maxEnergy { get; set; } = 3f;
		public int particleCount { get { return energies.Count; } }

		internal override void OnCloned()
		{
			energies = new List<float>();
			rng = new System.Random(id);
			emitDebt = 0f;
		}

		float Between(float a, float b) { return a + (float)rng.NextDouble() * (b - a); }

		// A random number of particles between minEmission and maxEmission.
		public void Emit() { Emit(Mathf.RoundToInt(Between(minEmission, maxEmission))); }
		public void Emit(int count)
		{
			for (int i = 0; i < count; i++) energies.Add(Between(minEnergy, maxEnergy));
		}
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			energies.Add(energy);
		}

		internal override void EngineFrame(float deltaTime)
		{
			for (int i = energies.Count - 1; i >= 0; i--)
			{
				energies[i] -= deltaTime;
				if (energies[i] <= 1e-5f) energies.RemoveAt(i);
			}
			if (!emit) return;
			emitDebt += Between(minEmission, maxEmission) * deltaTime;
			int n = (int)emitDebt;
			emitDebt -= n;
			Emit(n);
		}
	}
}
