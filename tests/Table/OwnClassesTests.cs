/*
 * Checks of table components built on bare GameObjects and driven frame by frame through
 * EngineLoop, asserting what a player sees: active flags, text, peel progress, quit requests and
 * which click handlers run. Private fields are filled by reflection through SetField. Most hosts
 * are created inactive, given their component and fields, then activated, so the component's own
 * setup on activation already finds its references. Most tests destroy what they built at the end
 * or in finally and run one more frame, because Unity's Object.Destroy takes effect at the end of
 * a frame. Static state, such as the quit flags and RaiseScrollGuard's counter, is reset the same
 * way.
 */
extern alias TableClient;
using System.Reflection;
using UnityEngine;
using Xunit;
using CustomTitlebarNative;
using ElveFen.Localisation;
using TMPro;
using Unity.Mathematics;
using UnityEngine.UI;
using NorneVel.TableEvents.Enums;
using ActionWaitTimer = TableClient::ActionWaitTimer;
using DevelopableConeBendMath = TableClient::Deform.DevelopableConeBendMath;
using GenericModalComponent = TableClient::GenericModalComponent;
using LoaderManager = TableClient::LoaderManager;
using PlayerTurnTimerClockUI = TableClient::PlayerTurnTimerClockUI;
using RaiseScrollGuard = TableClient::InputUtil.RaiseScrollGuard;
using RITInfoPopupType = TableClient::RITInfoPopupType;
using SoundComponent = TableClient::SoundComponent;
using BreakTimerPopup = TableClient::TournamentComponents.Bubble.BreakTimerPopup;
using ChatUnreadIndicator = TableClient::ChatUnreadIndicator;
using RiverCardSqueezeComp = TableClient::RiverCardSqueezeComp;
using TitlebarHandler = TableClient::CustomTitlebar.TitlebarHandler;
using WindowCloseConfirmation = TableClient::WindowCloseConfirmation;

namespace Tests.Table
{
    /// <summary>
    /// Rules of the table's own components that a player relies on: the unread mark of spectator
    /// chat, the river card peel, the break countdown, the native title bar (title and close), the
    /// run-it-twice info, the loader's panel blocker, the action countdown, the card bend and the
    /// reused popup.
    /// </summary>
    public class OwnClassesTests
    {
        /// <summary>
        /// Only non-public instance fields are searched; with a wrong name GetField returns null
        /// and SetValue throws a NullReferenceException, so a renamed field fails the test at
        /// setup.
        /// </summary>
        private static void SetField(object target, string name, object value) =>
            target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

        [Fact]
        public void SpectatorChatIsMarkedUnreadOnlyWhileTheChatWindowIsNotViewed()
        {
            var badge = new GameObject("badge");
            var host = new GameObject("chatButton");
            // The host stays inactive until the badge is assigned, so the indicator has its
            // reference when it is enabled.
            host.SetActive(false);
            var indicator = host.AddComponent<ChatUnreadIndicator>();
            SetField(indicator, "unreadBadge", badge);
            host.SetActive(true);

            try
            {
                // A new GameObject starts active, so a hidden badge here means the indicator hid
                // it when it was enabled.
                Assert.False(badge.activeSelf);
                indicator.OnSpectatorChatReceived();
                Assert.True(badge.activeSelf);

                // Opening the window clears the mark, and chat read as it arrives sets none.
                indicator.SetChatWindowViewing(true);
                Assert.False(badge.activeSelf);
                // While the window is viewed, incoming chat counts as read and leaves the badge
                // hidden.
                indicator.OnSpectatorChatReceived();
                Assert.False(badge.activeSelf);

                // Once the window is left, the next spectator message marks unread again.
                indicator.SetChatWindowViewing(false);
                indicator.OnSpectatorChatReceived();
                Assert.True(badge.activeSelf);
            }
            finally
            {
                // Destroy is deferred to the end of a frame, so one frame is run to remove the
                // objects before the next test.
                Object.Destroy(host);
                Object.Destroy(badge);
                EngineLoop.RunFrames(1);
            }
        }

        [Fact]
        public void RiverCardOpensPastTheRevealThresholdAndSettlesBackShortOfIt()
        {
            // A 400 x 400 panel at the screen origin: the card spans x -90..90 and y -126..126.
            var panelObject = new GameObject("panel", typeof(RectTransform));
            var panel = (RectTransform)panelObject.transform;
            panel.sizeDelta = new Vector2(400f, 400f);
            // Only the panel is passed to ConfigureHost; it gives the card the bounds used by the
            // press and drag positions below.
            var rig = new GameObject("rig").AddComponent<RiverCardSqueezeComp>();
            rig.ConfigureHost(null, panel);
            int revealed = 0, released = 0;
            rig.OnFullyRevealed.AddListener(() => revealed++);
            rig.OnPeekReleased.AddListener(() => released++);

            try
            {
                // Only a press near a side grabs the card.
                Assert.False(rig.TryBeginPeek(new Vector2(0f, 0f)));
                // The centre (0, 0) is far from both sides, and x 150 lies outside the card's span
                // of -90..90, so both presses are refused.
                Assert.False(rig.TryBeginPeek(new Vector2(150f, 0f)));

                // Peeled from the left edge to the middle (0.44 of the card) and let go: it lies flat again.
                Assert.True(rig.TryBeginPeek(new Vector2(-80f, 0f)));
                // Dragging from x -80 to 0 covers 80 of the card's 180 width, about 0.44, which is
                // under the 0.6 threshold.
                rig.UpdatePeek(new Vector2(0f, 0f));
                Assert.InRange(rig.PeekNormalized, 0.4f, 0.5f);
                // Thirty frames let the card settle back to 0; the let-go counts as one release
                // with no reveal.
                rig.EndPeek();
                EngineLoop.RunFrames(30);
                Assert.Equal(0f, rig.PeekNormalized);
                Assert.Equal((1, 0), (released, revealed));

                // Peeled past the 0.6 threshold: the release finishes the peel on its own, once.
                Assert.True(rig.TryBeginPeek(new Vector2(-80f, 0f)));
                // From x -80 to 60 is 140 of 180, about 0.78, past the threshold.
                rig.UpdatePeek(new Vector2(60f, 0f));
                rig.EndPeek();
                // While the card is auto-completing, a new press is refused, so the finishing
                // motion cannot be grabbed midway.
                Assert.True(rig.IsAutoCompleting);
                Assert.False(rig.TryBeginPeek(new Vector2(-80f, 0f)));
                // The reveal must finish within 60 frames; released now counts both let-goes and
                // revealed counts the single full reveal.
                Assert.True(EngineLoop.RunUntil(() => rig.IsFullyRevealed, 60));
                Assert.Equal((2, 1), (released, revealed));

                // Scrubbing the revealed card back for a look leaves it revealed.
                Assert.True(rig.TryBeginPeek(new Vector2(-80f, 0f)));
                // A press on a card that is already revealed starts a review scrub instead of a
                // new peel.
                Assert.True(rig.IsReviewScrubbing);
                rig.UpdatePeek(new Vector2(10f, 0f));
                Assert.True(rig.PeekNormalized < 1f);
                // After release, the scrubbed card returns to 1 and fires neither event, so the
                // counts stay at 2 and 1.
                rig.EndPeek();
                EngineLoop.RunFrames(30);
                Assert.Equal(1f, rig.PeekNormalized);
                Assert.Equal((2, 1), (released, revealed));
            }
            finally
            {
                Object.Destroy(rig.gameObject);
                Object.Destroy(panelObject);
                EngineLoop.RunFrames(1);
            }
        }

        [Fact]
        public void OpenButtonAndTimeoutRevealTheRiverWithoutADrag()
        {
            // The rig gets no host panel; the automatic reveal is exercised without one.
            var rig = new GameObject("rig").AddComponent<RiverCardSqueezeComp>();
            int started = 0, revealed = 0;
            rig.OnAutoRevealStarted.AddListener(() => started++);
            rig.OnFullyRevealed.AddListener(() => revealed++);

            try
            {
                // A timeout gives no time: the card opens at once.
                rig.BeginAutoReveal(RiverCardSqueezeComp.PeekAnchor.Left, 0f);
                // With a duration of 0 the reveal completes within the call, with no frame run,
                // leaving the card bent a full 180 degrees.
                Assert.True(rig.IsFullyRevealed);
                Assert.Equal(180f, rig.CurrentBendAngle);

                // A second reveal of an open card starts nothing.
                rig.BeginAutoReveal(RiverCardSqueezeComp.PeekAnchor.Left, 1.5f);
                // Each counter is still 1, so the 1.5 s reveal asked for on an open card fired
                // neither event.
                Assert.Equal((1, 1), (started, revealed));
            }
            finally
            {
                Object.Destroy(rig.gameObject);
                EngineLoop.RunFrames(1);
            }
        }

        [Fact]
        public void BreakCountdownShowsMinutesAndSecondsAndClosesAtZero()
        {
            var host = new GameObject("breakTimer");
            host.SetActive(false);
            var breakTimer = host.AddComponent<BreakTimerPopup>();
            var popup = new GameObject("popup");
            // The popup starts inactive, so its activation by the show call is what the checks
            // observe.
            popup.SetActive(false);
            var timeText = new GameObject("time").AddComponent<TextMeshProUGUI>();
            SetField(breakTimer, "popup", popup);
            SetField(breakTimer, "headerText", new GameObject("header").AddComponent<TextMeshProUGUI>());
            SetField(breakTimer, "timeText", timeText);

            try
            {
                // Seventy seconds show as 01:10, with two digits each for minutes and seconds.
                breakTimer.ShowTournametBreakPopup(70);
                Assert.True(popup.activeSelf);
                Assert.Equal("01:10", timeText.text);

                // A new break restarts the countdown from its own time.
                breakTimer.ShowFTBreakPopup(2);
                Assert.Equal("00:02", timeText.text);
                // After 65 frames the new 2 s countdown shows one second less, and within 90 more
                // frames it reaches zero and hides the popup.
                EngineLoop.RunFrames(65);
                Assert.Equal("00:01", timeText.text);
                Assert.True(EngineLoop.RunUntil(() => !popup.activeSelf, 90));

                // A break of 0 seconds leaves the popup closed.
                breakTimer.ShowDealBreakPopup(0);
                Assert.False(popup.activeSelf);
            }
            finally
            {
                Object.Destroy(host);
                Object.Destroy(popup);
                Object.Destroy(timeText.gameObject);
                EngineLoop.RunFrames(1);
            }
        }

        [Fact]
        public void TitleBarShowsThePlainTitleAndItsCloseButtonQuitsTheTable()
        {
            // Program start as the engine runs it, from a bar freshly put on the window.
            EngineLoop.RunFrames(1);
            // Cleanup runs before InitTitlebar and Initialize, so the handler attaches to a new
            // bar rather than one from an earlier test, and QuitRequested starts cleared.
            TitlebarHandler.Cleanup();
            NativeTitlebar.InitTitlebar();
            TitlebarHandler.Initialize();
            EngineLoop.QuitRequested = false;

            try
            {
                // Rich-text tags are removed before the title reaches the native bar: "<b>NLH</b>
                // 10/20" becomes "NLH 10/20".
                TitlebarHandler.SetTitle("<b>NLH</b> 10/20");
                Assert.Equal("NLH 10/20", NativeTitlebar.Title);

                // Only close requests a quit; minimize leaves the flag false.
                NativeTitlebar.PressButton("minimize");
                Assert.False(EngineLoop.QuitRequested);
                NativeTitlebar.PressButton("close");
                Assert.True(EngineLoop.QuitRequested);

                // Quitting takes the bar off the window: a late press reaches nothing.
                EngineLoop.QuitRequested = false;
                NativeTitlebar.PressButton("close");
                Assert.False(EngineLoop.QuitRequested);
            }
            finally
            {
                // Both quit flags are static, so they are reset to keep later tests from starting
                // in a quitting state.
                EngineLoop.QuitRequested = false;
                WindowCloseConfirmation.isQuitting = false;
            }
        }

        [Fact]
        public void RunItTwiceInfoShowsTheTwiceTextsAndOtherOptionsTheMultipleOnes()
        {
            // All eight header, message, point and note objects are supplied; only headerRitTwice
            // and noteRitMultiple are kept, one from each set, for the checks.
            var popup = new GameObject("ritInfo").AddComponent<RITInfoPopupType>();
            var twice = new GameObject("headerRitTwice");
            var multiple = new GameObject("noteRitMultiple");
            SetField(popup, "headerRitTwice", twice);
            SetField(popup, "noteRitMultiple", multiple);
            foreach (var name in new[] { "headerRitMultiple", "mainMessageRitTwice", "mainMessageRitMultiple", "pointRitTwice", "pointRitMultiple", "noteRitTwice" })
                SetField(popup, name, new GameObject(name));

            // RunItTwice shows the Twice objects and hides the Multiple ones.
            popup.SetRITInfoPopupType(InteractiveRITOption.RunItTwice);
            Assert.True(twice.activeSelf);
            Assert.False(multiple.activeSelf);
            // RunItTwicePlusOne flips both objects, so the choice is not fixed by the first call.
            popup.SetRITInfoPopupType(InteractiveRITOption.RunItTwicePlusOne);
            Assert.False(twice.activeSelf);
            Assert.True(multiple.activeSelf);
            popup.OnClickClose();
            EngineLoop.RunFrames(1);
        }

        [Fact]
        public void LoaderBlocksItsPanelOnlyWhileShown()
        {
            var host = new GameObject("loader");
            host.SetActive(false);
            var loader = host.AddComponent<LoaderManager>();
            var blocker = new GameObject("panel").AddComponent<Image>();
            // The blocker starts disabled, and usePanelBGClickBlocker is set, so only the loader
            // can turn it on.
            blocker.enabled = false;
            SetField(loader, "clickBGBlockerImage", blocker);
            SetField(loader, "usePanelBGClickBlocker", true);
            host.SetActive(true);

            loader.IsShowLoader(true);
            Assert.True(blocker.enabled);
            // Hiding the loader disables the blocker again, and clicks reach the panel underneath.
            loader.IsShowLoader(false);
            Assert.False(blocker.enabled);
            Object.Destroy(host);
            EngineLoop.RunFrames(1);
        }

        [Fact]
        public void ActionCountdownStartedWhenTheLastOneEndsStaysShown()
        {
            var host = new GameObject("waitTimer");
            host.SetActive(false);
            var timer = host.AddComponent<ActionWaitTimer>();
            Image Part(string name)
            {
                var image = new GameObject(name).AddComponent<Image>();
                SetField(timer, name, image);
                return image;
            }
            var front = Part("timerFrontImage");
            Part("timerBackImage");
            Part("timerFillEdgeImage");
            Part("timerOutlineImage");
            var clock = new GameObject("clock");
            clock.SetActive(false);
            // The static clock reference is set, on an inactive object, before the timer host is
            // activated.
            PlayerTurnTimerClockUI.playerTurnTimerClockUI = clock.AddComponent<PlayerTurnTimerClockUI>();
            host.SetActive(true);

            try
            {
                var next = false;
                // The callback of a 0.05 s countdown starts a new 5 s one from inside the end of
                // the first; ending the first must not then hide the second.
                timer.ShowTimer(0.05f, () =>
                {
                    next = true;
                    timer.ShowTimer(5f, null);
                });
                Assert.True(EngineLoop.RunUntil(() => next, 60));
                // One more frame runs after the callback, so anything the first countdown does
                // after its end has happened before the front image is checked.
                EngineLoop.RunFrames(1);
                Assert.True(front.gameObject.activeSelf);
            }
            finally
            {
                Object.Destroy(host);
                Object.Destroy(clock);
                EngineLoop.RunFrames(1);
            }
        }

        [Fact]
        public void ConeBendPastAHalfTurnDoesNotFallBackToASmallerBend()
        {
            // Top maps the card's top point (0, 1, 0) through a bend prepared with the given
            // angle, all other Prepare arguments held fixed.
            float3 Top(float angle) => DevelopableConeBendMath.Map(DevelopableConeBendMath.Prepare(0f, 1f, angle, 0.5f, 0f), new float3(0f, 1f, 0f));
            float3 atHalfTurnLess = Top(160f), pastHalfTurn = Top(200f);
            // 160 is 180 − 20 and 200 is 180 + 20, so a bend past a half turn that was read as its
            // mirror would map both to about the same point; a summed x and z gap above 0.01 rules
            // that out.
            Assert.True(System.Math.Abs(atHalfTurnLess.x - pastHalfTurn.x) + System.Math.Abs(atHalfTurnLess.z - pastHalfTurn.z) > 0.01f);
        }

        [Fact]
        public void ReusedModalRunsOnlyTheLatestHandlersAndOneHideFreesTheWheel()
        {
            var host = new GameObject("modal");
            host.SetActive(false);
            var modal = host.AddComponent<GenericModalComponent>();
            T Part<T>(string name) where T : Component
            {
                var part = new GameObject(name).AddComponent<T>();
                SetField(modal, name, part);
                return part;
            }
            Part<TextMeshProUGUI>("title");
            Part<TextMeshProUGUI>("description");
            Part<Image>("titleImage");
            Part<Canvas>("popUpCanvas");
            // Part creates each named object, assigns it to the modal's private field of that name
            // and returns it; only button1 is kept to be clicked, while buttons 2 to 4 just get
            // their parts.
            var button1 = Part<Button>("button1");
            for (var i = 1; i <= 4; i++)
            {
                if (i > 1) Part<Button>($"button{i}");
                Part<TextMeshProUGUI>($"button{i}TextComponent");
                Part<Image>($"button{i}Image");
            }
            SetField(modal, "autoCloseBackground", new GameObject("background"));
            // A sound object with an AudioSource and a SoundComponent is placed next to the modal,
            // and it is destroyed in finally along with the host.
            var sound = new GameObject("sound");
            sound.AddComponent<AudioSource>();
            sound.AddComponent<SoundComponent>();
            // RaiseScrollGuard's counter is static, so it is zeroed before the test and again in
            // finally.
            RaiseScrollGuard.ResetCounter();
            var clicks = new System.Collections.Generic.List<string>();
            // Only the first handler records a click; every other handler is null or default, and
            // every text key is EmptyHolder.
            void Show(string which) => modal.Show(AppStringKey.EmptyHolder, AppStringKey.EmptyHolder, () => clicks.Add(which), default, AppStringKey.EmptyHolder, true,
                null, default, AppStringKey.EmptyHolder, true, null, default, AppStringKey.EmptyHolder, null, true,
                null, default, AppStringKey.EmptyHolder, null, true, false);

            try
            {
                Show("first");
                Show("second");
                // Two Show calls on the same modal must leave only the latest click handler: one
                // click of button1 records just "second".
                button1.onClick.Invoke();
                Assert.Equal(new[] { "second" }, clicks);
                // After two Show calls, a single Hide must leave RaiseScrollGuard unblocked.
                modal.Hide();
                Assert.False(RaiseScrollGuard.IsBlocked);
            }
            finally
            {
                RaiseScrollGuard.ResetCounter();
                Object.Destroy(host);
                Object.Destroy(sound);
                EngineLoop.RunFrames(1);
            }
        }
    }
}
