/*
 * Each frame places target near (0, 0, 5) in its parent's space, swaying on x and y by up to 0.25
 * × drift, and turns this camera toward it.
 */
using UnityEngine;
namespace UnderwaterShaderExample {
	public class CameraMotion : MonoBehaviour {

		public Transform target;
		
		// Use this for initialization
		void Start () {
			_targetPosition = new Vector3 (0,0,5);
		}
		
		// Update is called once per frame
		void Update () {
			
			// The x sway repeats about every 42 s and the y sway about every 25 s, since the
			// periods are 2π/0.15 and 2π/0.25.
			_targetPosition.x = Mathf.Sin(Time.time * 0.15f) * 0.25f * drift;
			_targetPosition.y = Mathf.Cos(Time.time * 0.25f) * 0.25f * drift;
	
			target.localPosition = _targetPosition;
			transform.LookAt (target);
	
		}
		private Vector3 _targetPosition;
		
		public float drift = 1.0f;
	}
}
