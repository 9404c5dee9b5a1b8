/*
 * Holds a logo reference and a private point, with no behaviour.
 */
using UnityEngine;

public class LogoMovement : MonoBehaviour {
	
	private Vector3 pointB;
	public GameObject logo;
		
}
