/*
 * Once StartEmit is called, it loops forever: it waits a random 4 to 11 seconds, then plays
 * audioClip at this position and emits 10 particles. Calling StartEmit again restarts the loop
 * rather than adding a second one.
 */
using UnityEngine;
using System.Collections;
using Common;

public class EmitPlayAudio : MonoBehaviour
{
	public AudioClip audioClip;
	public ParticleSystem system;

	private Coroutine lastRoutine = null;
	private Transform _transform;
	
	void Start()
	{
		_transform = transform;
	}

	public void StartEmit()
	{
		if ( lastRoutine != null )
		{
			StopCoroutine( lastRoutine );
		}

		lastRoutine = StartCoroutine( Emit() );
	}

	private IEnumerator Emit()
	{
		float minDelay = 4f;
		float maxDelay = 11f;
		
		while ( true )
		{
			yield return new WaitForSeconds( Random.Range( minDelay, maxDelay ) );
			
			Singleton<GameManeger>.Instance.mainApp.audioManager.PlaySound(audioClip, _transform.position);
			system.Emit( 10 );
		}
	}
}
