/*
 * Checks the main menu and the dialog window by tapping named screen items and reading two
 * records: Host.log for DiffuseX panel and game-service lines, and AndroidJavaObject.calls for
 * native calls. Each test starts with Start() and no mode argument. A small Responder captures
 * what WindowManager reports when a dialog button is tapped.
 */
using UnityEngine;
using TeltaNix.Bridge;
using TeltaNix.Window;
using Xunit;

namespace Tests
{
    public class MenuTests : GameTest
    {
        [Fact]
        public void StartUpShowsTheMainMenuOnceLocalizedAndAboutUsOnItsSecondDisplay()
        {
            Start();
            Assert.True(Shows("Main panel"));
            Assert.True(Shows("Title: RACING"));
            // Product ids go out in one initProducts call, each followed by a pipe.
            Assert.Contains("initProducts car_taxi|car_sports|car_police|coins_small|coins_large|", AndroidJavaObject.calls);
            // The AboutUs panel does not appear on the first display of the main menu, only when
            // the menu comes back after Garage and Back.
            Assert.DoesNotContain("[DiffuseX] panel AboutUs", Host.log);

            Tap("Garage");
            Wait(1);
            Assert.False(Shows("Main panel"));
            Tap("Back");
            Assert.True(Shows("Main panel"));
            Assert.Contains("[DiffuseX] panel AboutUs", Host.log);
        }

        [Fact]
        public void SettingsOpenAndClose()
        {
            Start();
            Tap("Settings");
            Assert.True(Shows("Setting panel"));
            Tap("Close settings");
            Assert.False(Shows("Setting panel"));
        }

        [Fact]
        public void MoreGamesLikeUsAboutUsAndLeaderboardReachTheirServices()
        {
            Start();
            // A score of 1234 submitted for leaderboard 0 is what Leaderboard then reports as
            // best.
            GameServicesManager.instance.SubmitScore(1234, 0);
            Tap("More games");
            Tap("Like us");
            Tap("About us");
            Tap("Leaderboard");
            Assert.Contains("[DiffuseX] panel GetNew", Host.log);
            Assert.Contains("[DiffuseX] panel Like", Host.log);
            Assert.Contains("[DiffuseX] panel AboutUs", Host.log);
            Assert.Contains("[GameServices] leaderboard 0 best 1234", Host.log);
        }

        [Fact]
        public void TheBackKeyQuits()
        {
            Start();
            // A single frame after Escape is enough for the quit request.
            Host.PressKey(KeyCode.Escape);
            Host.Frame();
            Assert.True(Host.quitRequested);
        }

        /// <summary>
        /// Stores the last window id and response as "id RESPONSE", so a test can compare one
        /// string.
        /// </summary>
        private class Responder : IWindowResponse
        {
            public string answer;

            public void OnWindowResponse(int windowId, ResponseCode response)
            {
                answer = windowId + " " + response;
            }
        }

        [Fact]
        public void ADialogShowsItsLocalizedTextsAndAnswersItsResponder()
        {
            Start();
            var responder = new Responder();
            var window = new CustomWindow { textKey = "STAGE", confirmKey = "YES", cancelKey = "NO", closeActive = true };
            WindowManager.instance.Initialize(7, responder, window);
            // The message is the localized STAGE text left unformatted, keeping its {0}.
            // closeActive shows Close rather than Tap.
            Assert.True(Shows("Message: Stage {0}"));
            Assert.True(Shows("Confirm label: Yes"));
            Assert.True(Shows("[Close]"));
            Assert.False(Shows("[Tap]"));

            // Cancel answers NO with the window's id and closes the dialog. The same window object
            // can then be initialized again under id 8.
            Tap("Cancel");
            Assert.Equal("7 NO", responder.answer);
            Assert.False(Shows("Dialog"));

            WindowManager.instance.Initialize(8, responder, window);
            Tap("Confirm");
            Assert.Equal("8 YES", responder.answer);
        }
    }
}
