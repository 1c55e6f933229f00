/*
 * Runs VersionUpdateConfirmer for app version 1.0.0, whose support ends while 1.1.0 is still
 * supported, on three chosen days. It checks the message box and the result for each day. More
 * than a year before the end, it continues without asking. Within the last year it asks, and Ok
 * gives UpdateNow. After the end it says support has ended, names 1.1.0, and Cancel gives Quit.
 */
using System;
using System.Collections.Generic;
using UniRx;
using LitJson;
using Obtanix.Example;
using Obtanix.Milero;
using Obtanix.Milero.Entities;
using Obtanix.Milero.UI;
using UnityEngine;
using Xunit;

namespace Obtanix.Tests.Milero
{
    public class VersionUpdateConfirmerTests
    {
        public VersionUpdateConfirmerTests()
        {
            EngineLoop.Reset();
            MenuHost.BuildInitialize(35.5474, 139.7128);
        }

        static DatabaseVersionEntity Version(string version, string endOfSupport)
        {
            // A two-column row of JSON strings, read by the entity's constructor.
            var row = new DataRow();
            row.Add("version", new JsonData(version));
            row.Add("endOfSupportDate", new JsonData(endOfSupport));
            return new DatabaseVersionEntity(row);
        }

        // The results the confirmer gives for the app at version 1.0.0 on the given day.
        static List<VersionUpdateConfirmResult> Confirm(string now)
        {
            var versions = new[] { Version("1.0.0", "2020-03-31"), Version("1.1.0", "2030-03-31") };
            var results = new List<VersionUpdateConfirmResult>();
            new VersionUpdateConfirmer(DateTime.Parse(now), new DatabaseVersionCheckResult("1.0.0", versions))
                .Confirm().Subscribe(results.Add);
            // The list is returned after one step, but it stays subscribed, so a result produced
            // later by a button press is still added to it.
            EngineLoop.Step();
            return results;
        }

        [Fact]
        public void AsksOnlyInTheLastYearAndRequiresTheUpdateOnceSupportHasEnded()
        {
            // 367 days before the end gives Continue and no message box. The next case, 364 days
            // before, asks.
            Assert.Equal(new[] { VersionUpdateConfirmResult.Continue }, Confirm("2019-03-30"));
            Assert.Null(MessageBoxes.Current);

            var results = Confirm("2019-04-02");
            var box = MessageBoxes.Current;
            // The end date must appear with zero-padded month and day.
            Assert.Contains("2020年03月31日", box.Text());
            box.Press(MessageBoxButtonType.Ok);
            Assert.Equal(new[] { VersionUpdateConfirmResult.UpdateNow }, results);
            // Ok gives UpdateNow at once, but the box is gone only after a step.
            EngineLoop.Step();
            Assert.Null(MessageBoxes.Current);

            results = Confirm("2020-04-01");
            box = MessageBoxes.Current;
            Assert.Contains("終了しました", box.Text());
            Assert.Contains("1.1.0", box.Text());
            // Once support has ended, Cancel gives Quit.
            box.Press(MessageBoxButtonType.Cancel);
            Assert.Equal(new[] { VersionUpdateConfirmResult.Quit }, results);
        }
    }
}
