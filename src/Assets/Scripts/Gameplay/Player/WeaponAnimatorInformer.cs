using UnityEngine;

namespace Gameplay.Player
{
public class WeaponAnimatorInformer : StateMachineBehaviour {

	public InformMode informOnEnter;
	public InformMode informOnExit;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		Inform (animator, informOnEnter);
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		Inform (animator, informOnExit);
	}

	private void Inform(Animator animator, InformMode mode){
		var recoil = animator.gameObject.GetComponentInParent<PlayerWeaponAnimator> ();
		if (recoil == null) {
			throw new System.Exception ("Couldn't find PlayerWeaponAnimator!");
		}

		if (mode == InformMode.SHOOT_DONE) {
			recoil.InformShootDone ();
		}
	}

	public enum InformMode{
		NONE, SHOOT_DONE
	}
}
}
