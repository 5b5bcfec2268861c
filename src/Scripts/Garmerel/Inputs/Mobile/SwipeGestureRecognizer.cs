/*
 * Reports the gesture of touch 0 through the static Swipe event: Began stores the touch's
 * position, and Ended measures the move from it, which GetDirection turns into Tap or one of eight
 * directions.
 */
using System;
using UnityEngine;

namespace Garmerel.Inputs.Mobile
{
	public class SwipeGestureRecognizer : MonoBehaviour
	{
		public enum Direction
		{
			Tap,
			Up,
			Down,
			Left,
			Right,
			UpLeft,
			UpRight,
			DownLeft,
			DownRight
		}

		public static event Action<Direction> Swipe;

		// A shorter move (in pixels) is a tap
		public float minSwipeLength = 50f;

		// Eight 45-degree sectors counterclockwise from the left, by the angle of the move
		private static readonly Direction[] sectors = {
			Direction.Left, Direction.DownLeft, Direction.Down, Direction.DownRight,
			Direction.Right, Direction.UpRight, Direction.Up, Direction.UpLeft, Direction.Left
		};

		private Vector2 startPosition;

		void Update()
		{
			if (Input.touchCount == 0)
			{
				return;
			}

			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began)
			{
				startPosition = touch.position;
			}
			else if (touch.phase == TouchPhase.Ended && Swipe != null)
			{
				Swipe(GetDirection(touch.position - startPosition));
			}
		}

		private Direction GetDirection(Vector2 move)
		{
			if (move.magnitude < minSwipeLength)
			{
				return Direction.Tap;
			}

			float angle = Mathf.Atan2(move.y, move.x) * Mathf.Rad2Deg;
			// Atan2 gives -180 to 180 degrees, so the rounded index runs 0 to 8: 90° gives 2 + 4 =
			// 6, Up, and both -180° and 180° map to Left.
			return sectors[Mathf.RoundToInt(angle / 45f) + 4];
		}
	}
}
