// Stand-in for the Standard Assets first-person controller (not its code): while enabled, W/S/A/D walk the object
// along its facing, 5 units a second, 10 with LeftShift. The host turns it, as the mouse would.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson {

	public class FirstPersonController : MonoBehaviour {

		void Update () {
			Vector3 move = Vector3.zero;
			if (Input.GetKey(KeyCode.W)) {
				move += Vector3.forward;
			}
			if (Input.GetKey(KeyCode.S)) {
				move -= Vector3.forward;
			}
			if (Input.GetKey(KeyCode.D)) {
				move += Vector3.right;
			}
			if (Input.GetKey(KeyCode.A)) {
				move -= Vector3.right;
			}
			move = transform.TransformDirection(move);
			move.y = 0;
			float speed = Input.GetKey(KeyCode.LeftShift) ? 10 : 5;
			transform.position += move.normalized * speed * Time.deltaTime;
		}

		/// <summary>The stand-in has no mouse state to resync.</summary>
		public void UpdateMouseLook () {}
	}
}
