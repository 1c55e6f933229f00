/*
 * Snaps a horizontal scroll view so that one active child of its content lines up with the
 * ScrollRect's own position after a drag. When a drag may start, any running snap is cancelled and
 * the child nearest the center is recorded. When the drag ends, the nearest child becomes the
 * target; a fast flick that left the same child nearest steps to its neighbour instead. Update
 * then eases the content toward the stored position, and listeners hear only real target changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Obtanix.Milero.UI
{
	[RequireComponent(typeof(ScrollRect))]
	public class ScrollSnapChildToCenter : MonoBehaviour, IInitializePotentialDragHandler, IEndDragHandler
	{
		[SerializeField]
		float flickMoveThreshold = 2f;

		ScrollRect scrollRect;
		Vector3? targetPosition;
		Transform targetChild;

		/// <summary>
		/// Starts with an empty handler so invoking it never needs a null check.
		/// </summary>
		Action<Transform> targetChanged = _ => {};

		public event Action<Transform> TargetChanged
		{
			add
			{
				targetChanged += value;
			}

			remove
			{
				targetChanged -= value;
			}
		}

		public List<Transform> Children
		{
			get
			{
				return
					scrollRect.content.OfType<Transform>()
					.Where(t => t.gameObject.activeSelf)
					.ToList();
			}
		}

		public Transform CurrentTarget
		{
			get
			{
				return targetChild;
			}
		}

		void Awake()
		{
			scrollRect = GetComponent<ScrollRect>();
		}

		void Start()
		{
			if(Children.Count() == 0)
			{
				return;
			}
		}

		// Update is called once per frame
		void Update()
		{
			if(targetPosition == null)
			{
				return;
			}

			// Zeroing velocity keeps ScrollRect inertia from fighting the lerp; each frame covers
			// 20% of the remaining distance.
			scrollRect.velocity = Vector2.zero;
			scrollRect.content.position = Vector3.Lerp(scrollRect.content.position, targetPosition.Value, .2f);
		}

		public void OnInitializePotentialDrag(PointerEventData eventData)
		{
			targetPosition = null;
			targetChild = GetClosestChildToCenter();
		}

		public void OnEndDrag(PointerEventData data)
		{
			var delta = GetX(data.delta);
			BeginSnap(delta);
		}

		void BeginSnap(float lastDelta)
		{
			if(Children.Count() == 0)
			{
				return;
			}

			var target = GetClosestChildToCenter();
			// Only a flick that did not move the nearest child steps to a neighbour; e.g. delta -5
			// with threshold 2 gives sign +1, which keeps children to the right.
			if(target == targetChild && Mathf.Abs(lastDelta) > flickMoveThreshold)
			{
				var sign = -Mathf.Sign(lastDelta);
				var neighbours =
					GetScoredChildrenFromTarget(targetChild)
					.Where(x => x.Score * sign > 0)
					.OrderBy(x => Mathf.Abs(x.Score));
				if(neighbours.Count() > 0)
				{
					target = neighbours.First().Transform;
				}
			}

			ChangeTarget(target);
		}

		void ChangeTarget(Transform target)
		{
			// This offset moves the target child onto the ScrollRect's position when it is added
			// to the content position.
			var delta = scrollRect.transform.position - target.position;
			targetPosition = scrollRect.content.position + delta;

			// Snapping again to the same child updates the position but raises no event.
			if(target == targetChild)
			{
				return;
			}

			targetChild = target;
			targetChanged(target);
		}

		public void SetCenterCurrentTarget()
		{
			if(targetChild == null)
			{
				return;
			}

			var delta = scrollRect.transform.position - targetChild.position;
			scrollRect.content.position += delta;
		}

		ScoredChild[] GetScoredChildrenFromTarget(Transform target)
		{
			var scoredChildren =
				Children.Select(t =>
					{
						var childX = GetX(t.position);
						var targetX = GetX(target.position);
						var scoredChild = new ScoredChild();
						scoredChild.Transform = t;
						scoredChild.Score = childX - targetX;
						return scoredChild;
					}
				);

			return scoredChildren.OrderBy(x => x.Score).ToArray();
		}

		Transform GetClosestChildToCenter()
		{
			var sorted = Children.OrderBy(t =>
				{
					var childX = GetX(t.position);
					// Only x is compared, so vertical offsets are ignored; FirstOrDefault yields
					// null when no child is active.
					var offset = childX - GetX(scrollRect.transform.position);
					return Mathf.Abs(offset);
				});

			return sorted.FirstOrDefault();
		}

		float GetX(Vector2 vector)
		{
			return vector.x;
		}

		class ScoredChild
		{
			public Transform Transform { get; set; }
			public float Score { get; set; }
		}
	}
}
