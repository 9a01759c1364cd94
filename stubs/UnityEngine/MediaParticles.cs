// Stand-in for the Unity engine (UnityEngine): ParticleSystem with its main and emission modules and its
// particles. Plain: a point emitter; particles fly off at startSpeed, age and die; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }

	public class ParticleSystem : Component
	{
		/// <summary>
		/// Only a single constant is held, and constantMin and constantMax read and write that same
		/// field. Setting min 1 and then max 3 leaves 3 for both. In Unity the two bounds are kept
		/// apart and values are drawn between them.
		/// </summary>
		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float c) { constant = c; }
			public float constantMin { get { return constant; } set { constant = value; } }
			public float constantMax { get { return constant; } set { constant = value; } }
			public static implicit operator MinMaxCurve(float c) { return new MinMaxCurve(c); }
		}

		public struct Particle
		{
			public Vector3 position, velocity;
			public float remainingLifetime, startLifetime, startSize, rotation;
			public Color startColor;
			public uint randomSeed;
		}

		// The module wrappers write through to the system, as Unity's do.
		public struct MainModule
		{
			readonly ParticleSystem s;
			internal MainModule(ParticleSystem s) { this.s = s; }
			public float duration { get { return s.duration; } set { s.duration = value; } }
			public bool loop { get { return s.loop; } set { s.loop = value; } }
			public bool prewarm { get { return s.prewarm; } set { s.prewarm = value; } }
			public bool playOnAwake { get { return s.playOnAwake; } set { s.playOnAwake = value; } }
			public MinMaxCurve startLifetime { get { return s.startLifetime; } set { s.startLifetime = value.constant; } }
			public MinMaxCurve startSpeed { get { return s.startSpeed; } set { s.startSpeed = value.constant; } }
			public MinMaxCurve startSize { get { return s.startSize; } set { s.startSize = value.constant; } }
			public Color startColor { get { return s.startColor; } set { s.startColor = value; } }
			public ParticleSystemSimulationSpace simulationSpace { get { return s.simulationSpace; } set { s.simulationSpace = value; } }
			public int maxParticles { get { return s.maxParticles; } set { s.maxParticles = value; } }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem s;
			internal EmissionModule(ParticleSystem s) { this.s = s; }
			public bool enabled { get { return s.enableEmission; } set { s.enableEmission = value; } }
			public MinMaxCurve rateOverTime { get { return s.emissionRate; } set { s.emissionRate = value.constant; } }
		}

		// The settings (Unity's names; a view sets them directly): Unity's defaults.
		public float duration = 5f, startLifetime = 5f, startSpeed = 5f, startSize = 1f, emissionRate = 10f;
		public bool loop = true, prewarm, playOnAwake = true, enableEmission = true;
		public int maxParticles = 1000;
		public Color startColor = new Color(1f, 1f, 1f, 1f);
		public ParticleSystemSimulationSpace simulationSpace;

		List<Particle> parts = new List<Particle>();
		bool playing, paused;
		float due;  // particles owed by the emission rate

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public bool isPlaying { get { return playing && !paused; } }
		public bool isPaused { get { return paused; } }
		public bool isEmitting { get { return playing && !paused && (loop || time < duration); } }
		public bool isStopped { get { return !playing && !paused && parts.Count == 0; } }
		public float time { get; set; }
		public int particleCount { get { return parts.Count; } }

		void OnEnable() { if (playOnAwake) Play(); }
		void OnDisable() { Stop(); Clear(); }

		public void Play()
		{
			if (paused) { paused = false; return; }
			if (playing) return;
			playing = true;
			time = 0f;
			// prewarm: the first particle is out at once instead of after 1/rate seconds
			due = prewarm ? 1f : 0f;
		}

		public void Pause() { if (playing || parts.Count > 0) paused = true; }
		public void Stop() { playing = false; paused = false; }
		public void Clear() { parts.Clear(); }
		public bool IsAlive() { return isEmitting || parts.Count > 0; }
		/// <summary>
		/// The argument is ignored here, so only this system counts. In Unity, passing true also
		/// reports the system alive while any child particle system is alive.
		/// </summary>
		public bool IsAlive(bool withChildren) { return IsAlive(); }

		public void Emit(int count)
		{
			for (int i = 0; i < count && parts.Count < maxParticles; i++)
			{
				// Directions are spread over every way from one point. Unity's default shape
				// module instead emits in a cone along the system's forward axis.
				var dir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
				float m = (float)Math.Sqrt(dir.x * dir.x + dir.y * dir.y + dir.z * dir.z);
				dir = m < 1e-4f ? new Vector3(0f, 1f, 0f) : dir * (1f / m);
				parts.Add(new Particle {
					position = simulationSpace == ParticleSystemSimulationSpace.World ? transform.position : Vector3.zero,
					velocity = dir * startSpeed, remainingLifetime = startLifetime, startLifetime = startLifetime,
					startSize = startSize, startColor = startColor, randomSeed = (uint)Random.Range(0, int.MaxValue) });
			}
		}

		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, parts.Count);
			parts.CopyTo(0, particles, 0, n);
			return n;
		}

		// particles set with no lifetime left die
		public void SetParticles(Particle[] particles, int size)
		{
			parts.Clear();
			for (int i = 0; i < size && i < particles.Length; i++)
				if (particles[i].remainingLifetime > 0f) parts.Add(particles[i]);
		}

		void Update()
		{
			if (paused) return;
			float dt = Time.deltaTime;
			for (int i = parts.Count - 1; i >= 0; i--)
			{
				var p = parts[i];
				p.remainingLifetime -= dt;
				if (p.remainingLifetime <= 0f) { parts.RemoveAt(i); continue; }
				p.position += p.velocity * dt;
				parts[i] = p;
			}
			if (!playing) return;
			if (isEmitting && enableEmission)
			{
				due += emissionRate * dt;
				int n = (int)due;
				due -= n;
				Emit(n);
			}
			time += dt;
			if (loop && duration > 0f && time >= duration) time -= duration;
			// a finished one-shot system stops once its last particle is gone
			if (!loop && time >= duration && parts.Count == 0) playing = false;
		}
	}
}
