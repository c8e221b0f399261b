/*
 * Makes a card that slides in from the right edge of the screen; a static field holds the one open
 * SideCard, so at most one is open at a time. Each LateUpdate eases the card's local x toward zero
 * when closed or OpenedXOffset when open, sets its z from its state, clamps x between those two
 * limits, and shows the panel once the card is out. The drag callbacks set IsOpened from the
 * release direction. The card destroys itself once PlayerData has no current egg.
 */
using System;
using Game.Code.Core.AppData;
using SoundEffects;
using UnityEngine;

namespace Game.Code.Core.UI.UIScripts
{
	public class SideCard : UIObject
	{
		public tk2dSlicedSprite card;
		public UIPanel panel;
		public UITypes cardType;
		
		[Range(0.16f, 5f)]
		public float _width = 0.5f;
		
		private Vector3 _dragStarted = Vector3.zero;
		/// <summary>
		/// Shared by every SideCard, so opening one card means IsOpened reads false for all the
		/// others.
		/// </summary>
		private static SideCard OPENED_CARD;
		private tk2dUIItem _tkuiItem;
		private tk2dUIDragItem _dragItem;


		/// <summary>
		/// Assigned in Start; every position write after Awake goes through it rather than straight
		/// to the transform.
		/// </summary>
		PropertyInvoker<Vector3> localPosition;

		/// <summary>
		/// Negative distance the card travels left when open: _width measured from the right
		/// viewport edge, so other types get exactly -_width. For MapView the width is multiplied
		/// by the aspect ratio, e.g. _width 0.5 on a 1920x1080 screen gives about -0.89.
		/// </summary>
		public float OpenedXOffset
		{
			get
			{
				if (cardType == UITypes.MapView)
				{
					return -Vector2.Distance( Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)) + 
				                     new Vector3(_width*Screen.width/Screen.height, 0, 0), 
					                    Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)));
				}
				return -Vector2.Distance( Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)) + 
				                         new Vector3(_width, 0, 0), 
				                         Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)));
			}
		}

		public bool IsOpened
		{
			get { return OPENED_CARD == this; }
			// Setting true plays the click sound even if this card is already open; setting false
			// clears the shared field only when this card holds it.
			set 
			{
				if (value)
				{
					OPENED_CARD = this;
					SoundManager.GetInstance().Play("ButtonClick");
				}
				else
				{
					if (OPENED_CARD == this)
					{
						OPENED_CARD = null;
					}
				}
			}
		}

		public override void Awake()
		{
			base.Awake();
			// Every card starts closed at x 0 with z -1.
			transform.localPosition = new Vector3(0, transform.localPosition.y, -1);
			_dragItem = GetComponent<tk2dUIDragItem>();
			_tkuiItem = GetComponent<tk2dUIItem>();
		}

		void Start()
		{
			localPosition = new PropertyInvoker<Vector3>("localPosition", transform);
		}

		void LateUpdate()
		{
			if (MonoSingleton<PlayerData>.GetInstance().CurrentEgg == null)
			{
				Destroy(gameObject);
				return;
			}
		
			var currentPosition = transform.localPosition;
			
			// x moves 5*dt of the remaining gap per frame, e.g. a tenth of it at dt 0.02. z is
			// rebuilt each frame from additive offsets: -5 each for open, pressed and sliding, and
			// -15 once x passes -0.05, so a card that is out is drawn in front.
			var targetPosition = new Vector3(currentPosition.x + 
			                                 ((IsOpened ? OpenedXOffset : 0.0f) - currentPosition.x) * Timer.unscaledDeltaTime * 5.0f, 
			                                 currentPosition.y, 
			                                 (IsOpened ? -5 : 0.0f) + 
			                                 (_dragItem.IsBtnActive ? -5 : 0.0f) + 
			                                 (_dragItem.isSliding ? -5 : 0.0f) +
			                                 (currentPosition.x < -0.05 ? -15 : 0.0f));

			// While the card is pressed, the drag item drives it, and both the easing and the
			// right-hand clamp at zero pause.
			if (!_dragItem.IsBtnActive)
			{
				if (Vector3.Distance(currentPosition, targetPosition)>0.0002f)
				{
					localPosition.SetProperty(targetPosition);
				}
			
				if (currentPosition.x > 0)
				{
					localPosition.SetProperty(new Vector3(0, transform.localPosition.y, transform.localPosition.z));
				}
			}
			
			// The left clamp also holds during a drag, so the card never goes past its open
			// position.
			if (currentPosition.x < OpenedXOffset)
			{
				localPosition.SetProperty(new Vector3(OpenedXOffset, transform.localPosition.y, transform.localPosition.z)); 
			}

			// The panel is active only once the card has moved left of -0.02.
			panel.gameObject.SetActive(transform.localPosition.x < -0.02f);
		}

		public void OnClick()
		{
		}

		public void CloseCard()
		{
			MonoSingletonPersistent<UIController>.Instance.CloseCards();
		}

		public void DragStarted()
		{
			_dragStarted = transform.localPosition;
			// Brings the card to z -15 for the duration of the drag.
			localPosition.SetProperty(new Vector3(transform.localPosition.x, transform.localPosition.y, -15));
		
			// Dragging the map card at tutorial step 5 moves the tutorial to step 6.
			if (cardType==UITypes.MapView 
			    && ApplicationData.IsTutorial
			    && MonoSingletonPersistent<AppData.Tutorial>.Instance.CurrentState == 5)
			{
				MonoSingletonPersistent<AppData.Tutorial>.Instance.CurrentState = 6;
			}
		}

		public void DragReleased()
		{
			if (Camera.main != null)
			{
				// A rightward slide force closes the card; zero or leftward opens it. Both
				// branches clear the force and call CloseCards before setting IsOpened.
				if (_dragItem.SlideForce.x > 0)
				{
					_dragItem.SlideForce = Vector3.zero;
					MonoSingletonPersistent<UIController>.Instance.CloseCards();
					IsOpened = false;
				}
				else
				{
					_dragItem.SlideForce = Vector3.zero;
					MonoSingletonPersistent<UIController>.Instance.CloseCards();
					IsOpened = true;
				}
			}
			else
			{
				Debug.Log("Camera.main == null");
			}
		}
	}
}
