/*
 * Destroys this track cell by recycling its object when the player touches it while running,
 * jumping, doing a fall-down kick or riding the rocket; subclasses override the handlers for other
 * effects.
 */
using UnityEngine;

public class Boost : Cell {

	protected virtual void OnTriggerEnter2D(Collider2D collider ) {
		if (collider.tag == "Player") {
			if(Player.Contollers.state.currentState == PlayerState.Run) {
				OnRun();
			}
			// FallDownKick is handled the same as a jump here.
			if(Player.Contollers.state.currentState == PlayerState.Jump || Player.Contollers.state.currentState == PlayerState.FallDownKick) {
				OnJump();
			}
			// This check is separate from the state checks above, so rocket handling can run in
			// the same contact as run or jump handling.
			if(Player.Contollers.boost.currentState  == BoostState.OnRocket) {
				OnRocket();
			}
		}
	}

	protected virtual void OnRun() {
		DestroyEffect();
	}

	protected virtual void OnJump() {
		DestroyEffect();
	}

	protected virtual void OnGod()
	{
		DestroyEffect();
	}

	protected virtual void OnRocket()
	{
		DestroyEffect();
	}

	private void DestroyEffect() {
		gameObject.Recycle();
	}
}
