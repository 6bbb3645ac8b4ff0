using System;
using UnityEngine;

// On the person model: the animation events of its clips call these methods, each raising the action the skater set.
public class EventReceiver : MonoBehaviour {
	public Action actPushKick;
	public Action actRandingEnd;
	public Action actRunRandingEnd;
	public Action actFallOverEnd;
	public Action actCoffinEnd;

	public void PushKick() {
		raise(actPushKick);
	}

	public void RandingEnd() {
		raise(actRandingEnd);
	}

	public void RunRandingEnd() {
		raise(actRunRandingEnd);
	}

	public void FallOverEnd() {
		raise(actFallOverEnd);
	}

	public void CoffinEnd() {
		raise(actCoffinEnd);
	}

	void raise(Action act) {
		if(act != null) {
			act();
		}
	}
}
