/*
 * Animator state behaviour that tells the player's weapon animator when an animation state is
 * entered or left. Each state gets its own mode for entry and for exit, picked in the inspector.
 */
using UnityEngine;

namespace Gameplay.Player
{
public class WeaponAnimatorInformer : StateMachineBehaviour {

	public InformMode informOnEnter;
	public InformMode informOnExit;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		// The state's own enter mode is passed on, so one behaviour can react on entry, on exit or
		// both.
		Inform (animator, informOnEnter);
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		Inform (animator, informOnExit);
	}

	private void Inform(Animator animator, InformMode mode){
		// Searches the animator's object and then its parents, so the weapon animator may sit
		// higher in the hierarchy than the Animator.
		var weaponAnimator = animator.gameObject.GetComponentInParent<PlayerWeaponAnimator> ();
		if (weaponAnimator == null) {
			// Throws on every enter or exit when no weapon animator is found, even if the mode is
			// NONE.
			throw new System.Exception ("Couldn't find PlayerWeaponAnimator!");
		}

		// NONE falls through and sends nothing.
		if (mode == InformMode.SHOOT_DONE) {
			weaponAnimator.InformShootDone ();
		}
	}

	public enum InformMode{
		NONE, SHOOT_DONE
	}
}
}
