/*
 * Scales exhaust particle emission and opacity each frame from engine speed and throttle.
 */
using UnityEngine;

public class ExhaustParticleController : MonoBehaviour
{
	public ParticleSystem particle;
	public Drivetrain drivetrain;
	private float newIntensity = 0f;
	private float intensity = 0.2f;
	private float Intensity            
	{
		get
		{
			return intensity;
		}
		set
		{
			// The clamp keeps intensity in 0.1..1, so emissionRate spans 1.4 to 14 and start alpha
			// follows it.
			intensity = Mathf.Clamp(value, 0.1f, 1f);
			
			if (particle != null)
			{
				particle.emissionRate = 14 * intensity;
				Color particleColor = particle.startColor;
				particleColor.a = intensity;
				particle.startColor = particleColor;
			}
		}
	}
	
	void Start()
	{
		Intensity = 0.1f;
	}
	
	private void Update()
	{
		if (drivetrain != null)
		{
			// Example: rpm 3000 of maxPowerRPM 6000 gives 0.72; any throttle makes it 1.8, which
			// the setter clamps to 1.
			newIntensity = ( drivetrain.rpm / drivetrain.maxPowerRPM ) * 1.2f;
			if(PlayerInput.Instance.Throttle != 0.0f)
				newIntensity *= 2.5f;
			
			// Changes of 0.05 or less are skipped, so the particle system is not rewritten every
			// frame.
			if (Mathf.Abs(Intensity - newIntensity) > 0.05f)
				Intensity = newIntensity;
		}
	}
}
