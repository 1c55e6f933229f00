/*
 * Checks that a road section transfer trigger reports the player entering the area it watches, and
 * stops reporting once its own section is destroyed even though the area remains.
 */
using Obtanix.Milero.AssetBundleScripts.RoadSections;
using UniRx;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero.Main
{
    public class RoadSectionTransferTriggerTests
    {
        public RoadSectionTransferTriggerTests()
        {
            EngineLoop.Reset();
        }

        // The trigger watches an area that outlives the section the trigger belongs to.
        [Fact]
        public void TellsOfThePlayerUntilItsSectionIsDestroyed()
        {
            var area = Scene.Root("Area");
            area.Add<BoxCollider>("m_IsTrigger", true);
            var section = Scene.Root("Section");
            // The trigger sits under Section, so destroying Section takes the trigger along but
            // not Area.
            var trigger = section.Child("TransferTrigger_3").Add<RoadSectionTransferTrigger>("roadSectionId", 3, "target", area);
            var player = Scene.Root("Player");
            player.tag = "Player";
            // Unity raises trigger events only when one of the two colliders has a Rigidbody.
            player.Add<Rigidbody>();
            player.Add<BoxCollider>();
            area.SetActive(true);
            section.SetActive(true);
            player.SetActive(true);
            var entered = 0;
            trigger.PlayerEntered.Subscribe(_ => entered++);

            Scene.Steps(2);
            Assert.Equal(1, entered);
            // At 10 m along x the player is clear of the area, so coming back later counts as a
            // fresh entry.
            player.transform.position = new Vector3(10f, 0f, 0f);
            Scene.Steps(2);
            Object.Destroy(section);
            Scene.Steps(2);
            player.transform.position = Vector3.zero;
            Scene.Steps(2);
            Assert.Equal(1, entered);
        }
    }
}
