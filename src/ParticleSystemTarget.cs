/*
 * Pulls every live particle of the attached system toward Target each frame, and can play a sound
 * with alternating haptics as particles run out. Update reads the particles into a new array,
 * moves them and writes them back, and keeps a countdown that PlayFinishSound resets.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemTarget : MonoBehaviour {
	public Transform Target;
	public float Speed = 1f;
	public float SpeedSmoothness = 1f;
	public bool needFinishSound;
	public bool needFinishVibrate;

	private ParticleSystem currentParticleSystem;
	private ParticleSystem.Particle[] pps;

	private void Awake() {
		currentParticleSystem = GetComponent<ParticleSystem>();
	}

	private Vector3 ConvertToTargetPosition()
	{
		// In Local simulation space the target is first converted into the system's local
		// coordinates; in either space the point is then scaled by lossyScale.
		Vector3 sysPoint = (currentParticleSystem.main.simulationSpace == ParticleSystemSimulationSpace.Local
							? transform.worldToLocalMatrix.MultiplyPoint(Target.position) : Target.position);
		sysPoint.x *= transform.lossyScale.x;
		sysPoint.y *= transform.lossyScale.y;
		sysPoint.z *= transform.lossyScale.z;
		return sysPoint;
	}
	
	private float finishSoundPlayTime = 999f;
	private void Update() {
		if (Target != null && currentParticleSystem.IsAlive()) {
			if (needFinishSound && finishSoundPlayTime > 0f) {
				finishSoundPlayTime -= Time.deltaTime;
			}
			pps = new ParticleSystem.Particle[currentParticleSystem.particleCount];
			currentParticleSystem.GetParticles(pps);
			var tPoint = ConvertToTargetPosition();
			for (int i = 0; i < pps.Length; i++) {
				// The blend factor is (age ^ SpeedSmoothness) * Speed: age 0.5, SpeedSmoothness 2
				// and Speed 1 give 0.25, and Lerp caps it at 1.
				pps[i].position = Vector3.Lerp(pps[i].position, tPoint, Mathf.Pow(pps[i].startLifetime - pps[i].remainingLifetime, SpeedSmoothness) * Speed);
				// The countdown drops to the shortest remaining lifetime seen, so it reaches zero
				// as a particle expires.
				finishSoundPlayTime = Mathf.Min(pps[i].remainingLifetime, finishSoundPlayTime);
			}
			currentParticleSystem.SetParticles(pps, pps.Length);

			if (needFinishSound && finishSoundPlayTime <= 0f) {
				PlayFinishSound();
			}
		}
	}

	private int vibrateCount;
	private void PlayFinishSound() {
		if (MTUtils.CanClick("playSound", 0.05f)) {
			finishSoundPlayTime = 999f;
			SampleSound2D.PlayEffect("gold02");
			if (needFinishVibrate) {
				++vibrateCount;
				// The first sound makes the count 1, which gives a heavy pulse; the next gives a
				// light one.
				if (vibrateCount % 2 == 0) {
					GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Light);
				}
				else {				
					GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Heavy);
				}
			}
		}
	}
}
