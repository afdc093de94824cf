/*
 * Checks that SelnotoControllerSettings raises PropertyChanged only on a real change and keeps the
 * profile selected before the current one.
 */
using CymeTix.Model.Base;
using System.Collections.Generic;
using Xunit;

namespace CymeTix.Tests
{
    public class ControllerSettingsTests
    {
        [Fact]
        public void SelectedProfileKeepsThePreviousOneAndNotifiesOnlyOnARealChange()
        {
            var settings = new SelnotoControllerSettings();
            var changes = new List<string>();
            settings.PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            var first = SelnotoControllerSettings.G1000Profiles[0];
            var second = SelnotoControllerSettings.G1000Profiles[1];

            settings.SelectedProfile = first;
            Assert.Null(settings.PreviousProfile);
            Assert.Empty(changes);

            // Two assignments of the second profile yield one event, and PreviousProfile then
            // holds the first.
            settings.SelectedProfile = second;
            settings.SelectedProfile = second;
            Assert.Same(first, settings.PreviousProfile);
            Assert.Equal(new[] { "SelectedProfile" }, changes);

            // Of these two IsEnabled assignments only one is expected to raise an event.
            settings.IsEnabled = false;
            settings.IsEnabled = true;
            Assert.Equal(new[] { "SelectedProfile", "IsEnabled" }, changes);
        }
    }
}
