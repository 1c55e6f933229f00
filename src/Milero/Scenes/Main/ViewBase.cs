/*
 * Base for singleton views whose visibility is the GameObject's active state. Subclasses react
 * through OnVisibleChanged, which is called once from Awake with the starting state and then on
 * each real change.
 */
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main
{
	public abstract class ViewBase<T> : SingletonBehaviour<T>, IViewController
        where T : ViewBase<T>
    {
		public bool Visible
		{
			get { 
				return gameObject.activeSelf; 
			}
			set
			{
				// Assigning the current value returns early, so OnVisibleChanged does not run.
				if (Visible == value)
				{
					return;
				}

				gameObject.SetActive(value);
				OnVisibleChanged(value);
			}
		}

        protected override void Awake()
        {
            base.Awake();
            OnVisibleChanged(Visible);
        }

		protected virtual void OnVisibleChanged(bool value)
		{
		}
	}
}
