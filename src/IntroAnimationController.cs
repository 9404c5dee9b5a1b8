/*
 * Rotates its GameObject in an endless chain of iTween tweens: a delayed opening swing, then
 * repeated rotations through the angles list, wrapping to the start, each started by the previous
 * tween's completion callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IntroAnimationController : MonoBehaviour {

	private Quaternion _currentMoveAngle;
	public List<Quaternion> angles = new List<Quaternion>();
	/// <summary>
	/// Starts at -1 so the first increment selects index 0.
	/// </summary>
	private int _currentAngleID = -1;

	// Use this for initialization
	void Start ()
	{
		// The angles list needs at least one entry, or this read throws.
		_currentMoveAngle = angles [0];

		// iTween calls the oncomplete method by name, so renaming a handler breaks the chain.
		Hashtable hash = iTween.Hash(
			"x", -70f,
			"y", 0f,
			"z", 0f,
			"time", 3.5f,
			"delay", 0.5f,
			"oncomplete", "HandleInitialTweenComplete",
			"islocal", false,
			"easetype", iTween.EaseType.easeOutBack);
		iTween.RotateTo (gameObject, hash);
	}

	void StartStandardRotation()
	{
			++_currentAngleID;
			if (_currentAngleID >= angles.Count) {
				_currentAngleID = 0;
			}
			_currentMoveAngle = angles [_currentAngleID];

		Hashtable hash = iTween.Hash(
			"x", _currentMoveAngle.eulerAngles.x,
			"y", _currentMoveAngle.eulerAngles.y,
			"z", _currentMoveAngle.eulerAngles.z,
			"time", 3f,
			"delay", 1.5f,
			"oncomplete", "HandleStandardRotationComplete",
			"islocal", false,
			"easetype", iTween.EaseType.easeOutQuart);
		iTween.RotateTo (gameObject, hash);
	}

	void HandleInitialTweenComplete()
	{
		StartStandardRotation ();
	}

	void HandleStandardRotationComplete()
	{
		StartStandardRotation ();
	}

}
