/*
 * Celebrates with 50 confetti particles from each of three child systems and a sound, and runs
 * Gameplay's PauseDuringSkyDrop(2) as a coroutine on this component. References are found in
 * Start, so Celebrate works only after Start has run.
 */
using UnityEngine;

public class Celebration: MonoBehaviour{

	private ParticleSystem celeb1;
	private ParticleSystem celeb2;
	private ParticleSystem celeb3;

	private AudioSource aSource;
	private Gameplay gameplay;

	private const int confettiAmount=50;

	void Start(){

		gameplay=FindObjectOfType<Gameplay>();

		aSource=GetComponent<AudioSource>();

		celeb1=transform.FindChild("Confetti1").GetComponent<ParticleSystem>();
		celeb2=transform.FindChild("Confetti2").GetComponent<ParticleSystem>();
		celeb3=transform.FindChild("Confetti3").GetComponent<ParticleSystem>();

	}

	public void Celebrate(){
		
		StartCoroutine(gameplay.PauseDuringSkyDrop(2));

		aSource.Play();
		celeb1.Emit(confettiAmount);
		celeb2.Emit(confettiAmount);
		celeb3.Emit(confettiAmount);

	}

}
