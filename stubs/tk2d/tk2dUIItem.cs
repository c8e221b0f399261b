// Stand-in for the 2D Toolkit UI input items: a pressable item and a draggable item. There is no
// touch input; the host presses, releases and drags them with the Simulate* methods.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	/// <summary>
	/// Receives the messages named below (when a name is set), as the inspector would set them.
	/// </summary>
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = string.Empty;
	public string SendMessageOnUpMethodName = string.Empty;
	public string SendMessageOnClickMethodName = string.Empty;
	public string SendMessageOnReleaseMethodName = string.Empty;

	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;
	public event Action OnRelease;

	/// <summary>
	/// Host side: the item is pressed.
	/// </summary>
	public void SimulateDown()
	{
		Raise(OnDown, SendMessageOnDownMethodName);
	}

	/// <summary>
	/// Host side: the press is lifted without counting as a click (up, then release).
	/// </summary>
	public void SimulateUp()
	{
		Raise(OnUp, SendMessageOnUpMethodName);
		Raise(OnRelease, SendMessageOnReleaseMethodName);
	}

	/// <summary>
	/// Host side: a tap (down, up, click, release).
	/// </summary>
	public void SimulateClick()
	{
		Raise(OnDown, SendMessageOnDownMethodName);
		Raise(OnUp, SendMessageOnUpMethodName);
		Raise(OnClick, SendMessageOnClickMethodName);
		Raise(OnRelease, SendMessageOnReleaseMethodName);
	}

	private void Raise(Action handlers, string methodName)
	{
		if (handlers != null)
			handlers();
		if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName))
			sendMessageTarget.SendMessage(methodName);
	}
}

/// <summary>
/// While dragged the object follows the host's world position. There is no inertia: isSliding
/// stays false and SlideForce keeps the last move.
/// </summary>
public class tk2dUIDragItem : MonoBehaviour
{
	/// <summary>
	/// Receives "DragStarted" and "DragReleased" when set.
	/// </summary>
	public GameObject sendMessageTarget;
	public bool enableSliding = true;

	private bool _isBtnActive;
	private Vector3 _slideForce;

	public bool IsBtnActive
	{
		get { return _isBtnActive; }
	}

	public bool isSliding
	{
		get { return false; }
	}

	public Vector3 SlideForce
	{
		get { return _slideForce; }
		set { _slideForce = value; }
	}

	public void ButtonDown()
	{
		_isBtnActive = true;
		_slideForce = Vector3.zero;
		Send("DragStarted");
	}

	public void ButtonRelease()
	{
		_isBtnActive = false;
		Send("DragReleased");
	}

	/// <summary>
	/// Host side: starts the drag if needed and moves the object to worldPosition.
	/// </summary>
	public void SimulateDrag(Vector3 worldPosition)
	{
		if (!_isBtnActive)
			ButtonDown();
		_slideForce = worldPosition - transform.position;
		transform.position = worldPosition;
	}

	/// <summary>
	/// Host side: lets go of the drag.
	/// </summary>
	public void SimulateRelease()
	{
		ButtonRelease();
	}

	private void Send(string methodName)
	{
		if (sendMessageTarget != null)
			sendMessageTarget.SendMessage(methodName);
	}
}
