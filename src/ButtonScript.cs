/*
 * Handlers for the end and detail buttons; the end button quits the application.
 */
using UnityEngine;

	public class ButtonScript: MonoBehaviour {
		
		public void Update() {
		}
		
		public void EndButtonPush() {
			Debug.Log ("###App Quit");
			Application.Quit ();
		}
		
		public void DetailButtonPush() {
			Debug.Log ("###OBB DL Detail");
		}
	}
