/*
 * Owns the road section transfer triggers under its transform and starts a section switch when the
 * player enters a trigger for another section. A new trigger set is added by reparenting it here
 * and rescanning the children, which destroys the previously known set. A switch pauses the
 * unused-asset unload routine, asks RoadSectionManager to transfer, rebuilds the scene through
 * ResourcePropagator and restarts the routine. A RoadSectionTransferException shows an error
 * message and then retries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obtanix.Milero.AssetBundleScripts.RoadSections;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main
{
    public class RoadSectionTransferTriggerObserver : MonoBehaviour
    {
        private RoadSectionTransferTrigger[] _triggers;

        private RoadSectionTransferTrigger[] Triggers
        {
            get { return _triggers; }
        }

        /// <summary>
        /// Detaching before Destroy matters: because Destroy is deferred, still-parented triggers
        /// would be found again by GetComponentsInChildren. The scan includes inactive children.
        /// </summary>
        private void AttachChildTriggers()
        {
            if (_triggers != null && _triggers.Count() > 0)
            {
                foreach (var trigger in _triggers)
                {
                    trigger.transform.SetParent(null);
                    Destroy(trigger.gameObject);
                }
            }

            _triggers = GetComponentsInChildren<RoadSectionTransferTrigger>(true);
            foreach (var trigger in _triggers)
            {
                trigger.PlayerEntered.Subscribe(OnPlayerEnterToTrigger);
            }
        }

        /// <summary>
        /// If nothing has been scanned yet, the first scan captures the existing children so that
        /// the second scan destroys them. Either way, the previously known triggers are destroyed
        /// and the newly attached ones become the set.
        /// </summary>
        public void AttachTriggers(IEnumerable<RoadSectionTransferTrigger> triggers)
        {
            if (_triggers == null)
            {
                AttachChildTriggers();
            }

            foreach (var trigger in triggers)
            {
                trigger.transform.SetParent(transform, false);
            }

            AttachChildTriggers();
        }

        private void Awake()
        {
            if (_triggers == null)
            {
                AttachChildTriggers();
            }
        }

        private void OnPlayerEnterToTrigger(RoadSectionTransferTrigger trigger)
        {
            // Entering a trigger of the current section does nothing.
            if (trigger.RoadSectionId == RoadSectionManager.Instance.CurrentSection.Id)
            {
                return;
            }

            Transfer(trigger.RoadSectionId);
        }

        private void Transfer(int sectionId)
        {
            Debug.Log("begin load segument " + sectionId);
            AppMain.Instance
                .StopUnloadUnusedAssetRoutine()
                .SelectMany(_ =>
                {
                    ResourcePropagator.Instance.Clear();
                    return RoadSectionManager.Instance.Transfer(sectionId);
                })
                .Catch<Unit, RoadSectionTransferException>(ex =>
                {
                    Debug.LogError(ex);
                    return Obtanix.Milero.UI.MessageBoxLaunch
                        .ShowErrorMessageStream(this, "街道の移動に失敗しました。\nリトライします。")
                        .Do(x => Transfer(sectionId))
                        .AsUnitObservable()
                        .IgnoreElements();
                })
                .DoOnError(ex => Debug.LogError(ex))
                .Subscribe(_ =>
                {
                    // Runs only after the section switch succeeds. The new resource is propagated
                    // and objects are placed before the unload routine restarts.
                    ResourcePropagator.Instance.Propagate(RoadSectionManager.Instance.CurrentResource);
                    PrefabPlacement.ObjectPlacementSystem.Instance.Place();

                    AppMain.Instance.StartUnloadUnusedAssetRoutine();

                    Debug.Log("end load segument " + sectionId);
                });
        }
    }
}
