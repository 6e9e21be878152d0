/*
 * Plays, stops and clears a group of ParticleSystems together, and does nothing while the array is
 * unset. IsPlaying is true as soon as any one system is playing, and false for an unset or empty
 * array.
 */
using UnityEngine;

public class ParticleController : BaseMonoBehaviour
{
	public ParticleSystem[] m_particleArray;

	protected override void _Start(){

	}

	public void Play(){
		if( m_particleArray == null ){
			return;
		}
		
		foreach( ParticleSystem particle in m_particleArray ){
			particle.Play();
		}
	}
	
	public void Stop(){
		if( m_particleArray == null ){
			return;
		}
		
		foreach( ParticleSystem particle in m_particleArray ){
			particle.Stop();
		}
	}

	public void Clear(){
		if( m_particleArray == null ){
			return;
		}
		
		foreach( ParticleSystem particle in m_particleArray ){
			particle.Clear();
		}
	}

	// 再生中かどうか
	public bool IsPlaying(){

		if( m_particleArray == null ){
			return false;
		}
		
		bool bPlay = false;
		foreach( ParticleSystem particle in m_particleArray ){
			if( particle.isPlaying ){
				bPlay = true;
				break;
			}
		}

		return bPlay;
	}
}
