/*
 * Pooled score popup. The score setter writes the number into a child TextMeshPro. Play fires an
 * animator trigger, plays a sound, and waits until the current state on animator layer 0 reaches a
 * normalized time of 1 before raising AnimationEndEvent. OnDespawn drops all subscribers and stops
 * that wait, so a reused instance keeps no handlers from its previous use.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

namespace QuameVio.KittyPawp{

	public class ScoreTextEffect : MonoBehaviour, IPoolable {

		public event Action<ScoreTextEffect> AnimationEndEvent;

		[SerializeField] string playParameter;
		[SerializeField] AudioClip sfx;

		Animator animator;
		TextMeshPro textMesh;

		int m_score;

		//-- Poolable:begin
		public GameObject prefab{ get; set; }

		public virtual void OnSpawn(){

		}

		public virtual void OnDespawn(){

			// Clears every handler, so each spawn has to subscribe again.
			AnimationEndEvent = null;
			StopAllCoroutines();

		}
		//-- Poolable:end

		public int score{
			get{ 
				return m_score;
			}

			set{ 
				m_score = value;
				// A score set before Awake is stored but not shown until it is set again.
				if( textMesh ){
					textMesh.text = string.Empty + m_score;
				}
			}
		}

		void Awake () {
			textMesh = GetComponentInChildren<TextMeshPro>();
			animator = GetComponentInChildren<Animator>();

		}

		public void Play(){
			StartCoroutine( WaitForAnimationEnd() );
		}

		IEnumerator WaitForAnimationEnd(){

			animator.SetTrigger( playParameter );
			AudioManager.instance.PlaySoundEffect( sfx );

			// Waits a frame first so the trigger has entered its state before that state is read.
			yield return null;
			AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo( 0 );

			// normalizedTime reaches 1 at the end of the first play of the state, so a looping
			// state also ends the wait after one cycle.
			while( currentState.normalizedTime < 1 ){
				yield return null;
				currentState = animator.GetCurrentAnimatorStateInfo( 0 );
			}

			if( AnimationEndEvent != null ){
				AnimationEndEvent( this );	
			}

		}

		#region IPoolable implementation
		
		/// <summary>
		/// Explicit implementation that returns this component's own GameObject to the pool.
		/// </summary>
		GameObject IPoolable.gameObject {
			get {
				return this.gameObject;
			}
		}
		
		#endregion
	}
}
