/*
 * Forwards trigger enter and stay callbacks to the parent object, printing each one.
 */
using UnityEngine;


[AddComponentMenu("Scripts/Tower/ObjectDetectionRng")]
public class ObjectDetectionRng : MonoBehaviour {
	void OnTriggerEnter( Collider collider ) {
		transform.parent.SendMessage( "OnTriggerEnter", collider );
		print ("OnTriggerEnter");
	}
	
	void OnTriggerStay( Collider collider ) {
		transform.parent.SendMessage( "OnTriggerStay", collider );
		print ("OnTriggerStay");
	}
}
