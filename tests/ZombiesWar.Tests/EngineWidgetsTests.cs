/*
 * Drives the countdown, progress bar, health bar and cooldown widgets on a stepped engine clock
 * and checks what each one reports at set times. Each test builds its widgets on fresh
 * GameObjects, fills their private serialized fields with Set, advances time with EngineLoop.Step
 * or Step, and asserts on recorded ticks, slider values, materials or playing sounds. The
 * constructor resets EngineLoop, and xUnit builds a new instance for every test, so each test
 * starts with a reset engine loop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zaltanix.Core.Game.Audio;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zenject;
using static ZombiesWar.Example.MenuPrefabs;

namespace ZombiesWar.Tests
{
    public class EngineWidgetsTests
    {
        public EngineWidgetsTests()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void CountDownTicksEveryHalfSecondStopsResumesAndEndsOnce()
        {
            var countDown = new GameObject("CountDown").AddComponent<CountDown>();
            var ticks = new List<double>();
            int ends = 0;

            // Two seconds with both a tick listener and an end callback; the ticks list records
            // the time left in whole seconds.
            countDown.Init(TimeSpan.FromSeconds(2), t => ticks.Add(t.TotalSeconds), () => ends++);
            // Once for the added listener, once more because an end callback was given.
            Assert.Equal(new[] { 2.0, 2.0 }, ticks);
            // Clearing here leaves only the ticks caused by starting and stepping for the later
            // asserts.
            ticks.Clear();

            countDown.StartCountDown();
            // The second start must add nothing: after both calls the list holds a single
            // immediate tick of the full 2 s.
            countDown.StartCountDown();
            Assert.Equal(new[] { 2.0 }, ticks);
            // A quarter second is below the half-second tick interval, so no tick is added yet.
            EngineLoop.Step(0.25f);
            Assert.Single(ticks);
            EngineLoop.Step(0.25f);
            // After 0.5 s in all the time left is 2.0 - 0.5 = 1.5.
            Assert.Equal(new[] { 2.0, 1.5 }, ticks);

            // Adding a listener ticks every listener at once.
            var extra = new List<double>();
            Action<TimeSpan> listener = t => extra.Add(t.TotalSeconds);
            countDown.AddOnTickListener(listener);
            Step(0.5f);
            countDown.RemoveOnTickListener(listener);
            Step(0.5f);
            // Trace: adding the listener ticks 1.5 into both lists, the next half second ticks 1.0
            // into both, and after removal the following half second reaches only the first list
            // with 0.5.
            Assert.Equal(new[] { 1.5, 1.0 }, extra);
            Assert.Equal(new[] { 2.0, 1.5, 1.5, 1.0, 0.5 }, ticks);

            countDown.Stop();
            // While stopped, two seconds of engine time add no tick, and the end count below shows
            // the countdown did not finish either.
            Step(2f);
            Assert.Equal(5, ticks.Count);

            // Resume goes on from the time left, ticking it again at once.
            countDown.Resume();
            // The resume tick is the sixth entry and carries the 0.5 s that was left at the stop.
            Assert.Equal(0.5, ticks[5]);
            EngineLoop.Step(0.25f);
            Assert.Equal(0, ends);
            EngineLoop.Step(0.25f);
            // Half a second after resuming the 0.5 s left runs out and the end callback fires.
            Assert.Equal(1, ends);
            Step(2f);
            Assert.Equal(1, ends);
            // Later time calls the end callback no more, and reaching zero added no tick of its
            // own, so the resume tick stays the last of six.
            Assert.Equal(6, ticks.Count);
        }

        [Fact]
        public void CountDownDoesNotStartInactiveAndResetKeepsTimeLeft()
        {
            var go = new GameObject("CountDown");
            var countDown = go.AddComponent<CountDown>();
            var ticks = new List<double>();
            // No end callback this time, so Init ticks only once.
            countDown.Init(TimeSpan.FromSeconds(1), t => ticks.Add(t.TotalSeconds));

            go.SetActive(false);
            countDown.StartCountDown();
            Step(2f);
            go.SetActive(true);
            countDown.Resume();
            // Only the Init tick is here: starting on an inactive object did nothing, and Resume
            // of a countdown that never started adds no tick.
            Assert.Equal(new[] { 1.0 }, ticks);

            countDown.StartCountDown();
            EngineLoop.Step(0.5f);
            // Starting on the active object ticks the full 1.0 at once, then half a second later
            // ticks 0.5.
            Assert.Equal(new[] { 1.0, 1.0, 0.5 }, ticks);

            // Reset only clears the started flag, so a new start goes on from the time left.
            countDown.Stop();
            countDown.Reset();
            countDown.StartCountDown();
            Step(1f);
            // Start ticks the 0.5 left; the following second runs it down to zero, which, as in
            // the first test, adds no tick.
            Assert.Equal(new[] { 1.0, 1.0, 0.5, 0.5 }, ticks);
        }

        [Fact]
        public void ProgressBarAnimatesOverEngineTimeOrSetsAtOnceAndShowsAndHides()
        {
            var bar = new GameObject("Bar").AddComponent<GenericProgressBar>();
            var slider = new GameObject("Slider").AddComponent<Slider>();
            slider.transform.SetParent(bar.transform, false);
            // The bar drives the slider stored in its private _primaryBar field.
            Set(bar, "_primaryBar", slider);

            // Passing false sets the value at once, with no animation.
            bar.SetProgress(0.8f, false);
            Assert.Equal(0.8f, slider.value);

            // A drop runs in 0.1 s without delay.
            bar.SetProgress(0.2f);
            EngineLoop.Step(0.05f);
            // Halfway through the 0.1 s drop the value must lie strictly between the old 0.8 and
            // the new 0.2.
            Assert.InRange(slider.value, 0.21f, 0.79f);
            EngineLoop.Step(0.05f);
            // Compared to three decimals, as the animated value can end with float rounding.
            Assert.Equal(0.2f, slider.value, 3);

            // A rise waits 0.5 s, then runs for 0.5 s; a second one still animates.
            bar.SetProgress(0.6f);
            EngineLoop.Step(0.5f);
            // During the 0.5 s delay the slider still shows the old 0.2.
            Assert.Equal(0.2f, slider.value, 3);
            EngineLoop.Step(0.25f);
            // A quarter second into the 0.5 s rise the value lies strictly between 0.2 and 0.6.
            Assert.InRange(slider.value, 0.21f, 0.59f);
            EngineLoop.Step(0.25f);
            Assert.Equal(0.6f, slider.value, 3);

            bar.Hide();
            Assert.False(bar.gameObject.activeSelf);
            bar.Show();
            // Show makes the root bar active again, so it is active in the hierarchy as well.
            Assert.True(bar.gameObject.activeInHierarchy);
        }

        [Fact]
        public void HealthBarDropsThenTrailsOnEveryHitEvenWithNoFaction()
        {
            var prefab = ZombiesWar.Example.UnitPrefabs.HealthBarPrefab();
            prefab.SetActive(true);
            var bar = prefab.GetComponent<HealthBar>();
            Slider primary = Get<Slider>(bar, "_primaryBar"), secondary = Get<Slider>(bar, "_secondaryBar");
            // The bar is bound to a character view on a bare GameObject with a Rigidbody.
            bar.BindTo(new GameObject("Unit", typeof(Rigidbody)).AddComponent<CharacterGameplayView>());
            // The bar starts full, set at once with no animation.
            bar.SetProgress(1f, false);

            bar.SetProgress(0.5f);
            EngineLoop.Step(1f);
            // One second after the first hit both the bar and its trail rest at 0.5.
            Assert.Equal((0.5f, 0.5f), (primary.value, secondary.value));

            // The second hit drops the bar in 0.1 s; the trail waits for the flash.
            bar.SetProgress(0.2f);
            EngineLoop.Step(0.2f);
            Assert.Equal(0.2f, primary.value, 3);
            // The trail still holds the previous 0.5 while the primary bar has already dropped.
            Assert.Equal(0.5f, secondary.value);
            EngineLoop.Step(1f);
            // A second later the trail has caught up with the 0.2 of the primary bar.
            Assert.Equal(0.2f, secondary.value, 3);
        }

        [Fact]
        public void CooldownWidgetFillsIconsAndSwapsMaterialsOncePerCooldown()
        {
            var container = new DiContainer();
            // AsSingle gives one AudioSystem per container, so the instance resolved below is the
            // one the widget was injected with.
            container.Bind<AudioSystem>().AsSingle();
            var widget = new GameObject("Cooldown").AddComponent<CooldownWidget>();
            var icon = new GameObject("Icon").AddComponent<Image>();
            var frame = new GameObject("Frame").AddComponent<Image>();
            Material normal = Resources.Load<Material>("Normal"), grey = Resources.Load<Material>("Greyscale");
            Set(widget, "_fillableIcons", new[] { icon });
            Set(widget, "_colorableImages", new[] { frame });
            Set(widget, "_normalMaterial", normal);
            Set(widget, "_cooldownMaterial", grey);
            // With inverted progress the fill is 1 minus the progress: 0.25 fills 0.75 and 1 fills
            // 0.
            Set(widget, "_invertProgress", true);
            Set(widget, "_cooldownStartsSound", "CooldownStart");
            Set(widget, "_cooldownFinishesSound", "CooldownEnd");
            // Injection runs after all fields are set.
            container.Inject(widget);
            var audio = container.Resolve<AudioSystem>();

            widget.SetProgress(0.25f);
            Assert.Equal(0.75f, icon.fillAmount);
            Assert.True(widget.IsInCooldown);
            // Progress below 1 puts the widget in cooldown: the colorable images take the cooldown
            // material and the start sound plays, but not the end sound.
            Assert.Same(grey, frame.material);
            Assert.True(audio.IsPlaying("CooldownStart"));
            Assert.False(audio.IsPlaying("CooldownEnd"));

            widget.SetProgress(1f);
            Assert.Equal(0f, icon.fillAmount);
            Assert.False(widget.IsInCooldown);
            // Full progress ends the cooldown, restores the normal material and plays the end
            // sound.
            Assert.Same(normal, frame.material);
            Assert.True(audio.IsPlaying("CooldownEnd"));
        }
    }
}
