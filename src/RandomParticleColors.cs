/*
 * Emits particles one at a time from the attached ParticleSystem, setting a random color from the
 * given list before each one when any are given.
 */
using UnityEngine;

public class RandomParticleColors : MonoBehaviour {

	ParticleSystem systemRef;
	ParticleSystem.Particle particles;

	int totalParticles = 0;

	public void Emit(int count, params Color32[] colors){
		if (systemRef == null) systemRef = GetComponent<ParticleSystem> ();
		totalParticles = count;

		while ((totalParticles -= 1)>=0) {
			if(colors.Length>0){					
				systemRef.startColor = colors[Random.Range(0,colors.Length)];
			}
			systemRef.Emit(1);	
		}
	}
}
