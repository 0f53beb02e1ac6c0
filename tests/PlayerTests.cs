/*
 * Tests for the player controller, the follow camera and the first-person rig. Each test feeds
 * input commands, waits a set time and measures transforms and animator values. Assert.Equal with
 * a precision argument compares after rounding to that many decimal places, so the checks allow a
 * little movement jitter. Player and Speed look the objects up again on every access, so they
 * always read the current scene objects.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlayerTests : World
    {
        static Transform Player => Find("Player");
        static float Speed => Player.GetComponent<Animator>().GetFloat("Speed");

        [Fact]
        public void MoveWalksCameraRelativeTurnsAndStops()
        {
            StartGame();
            // Half a second at full input reaching x = 3 means the player walks 6 units a second;
            // a yaw of 90 means it has turned to face +x.
            Run("Move 1 0", "wait 0.5");
            Assert.Equal(3f, Player.position.x, 1);
            Assert.Equal(90f, Player.eulerAngles.y, 0);
            Assert.True(Speed > 1);

            // After the input returns to zero the player must not drift: its position is identical
            // after a further half second.
            Run("Move 0 0", "wait 0.5");
            var stopped = Player.position;
            Run("wait 0.5");
            Assert.Equal(stopped, Player.position);
        }

        [Fact]
        public void StickDeadzoneIgnoresSmallInputAndRemapsTheRest()
        {
            StartGame();
            // A stick value of 0.1 must not move the player at all.
            Run("Move 0.1 0", "wait 0.5");
            Assert.Equal(0f, Player.position.x, 3);

            // At 6 units a second the raw value 0.575 would cover about 3.45 units in one second;
            // the 2.95 to 3.1 range shows the input is scaled down to roughly half instead.
            Run("Move 0.575 0", "wait 1");
            Assert.InRange(Player.position.x, 2.95f, 3.1f);
        }

        [Fact]
        public void SprintHoldsOnlyWhileTheButtonIsHeld()
        {
            StartGame();
            var input = Player.GetComponent<InputManager>();
            Run("Sprint");
            Assert.True(input.sprinting);
            Run("release Sprint");
            Assert.False(input.sprinting);
        }

        [Fact]
        public void PlayerStandsStillAndSpeedEasesToZeroWhileFastForwarding()
        {
            StartGame();
            Run("Move 0 1", "wait 0.5");
            Assert.True(Speed > 1);

            // While Wait is held, the player stays exactly where it is and the animator Speed
            // eases down to below 0.01.
            Run("Wait", "wait 0.5");
            var held = Player.position;
            Run("wait 0.5");
            Assert.Equal(held, Player.position);
            Assert.True(Speed < 0.01f);
        }

        [Fact]
        public void CameraFollowsTheViewPointAndZoomBoxChangesTheZoom()
        {
            StartGame();
            var camera = Camera.main;
            Run("wait 2");
            // After two seconds of settling, the camera sits 100 units back along its own forward
            // axis from ViewPoint, within 0.01.
            Assert.True(Vector3.Distance(Find("ViewPoint").position - camera.transform.forward * 100, camera.transform.position) < 0.01f);
            Assert.Equal(4f, camera.orthographicSize, 2);

            // About 1.6 s of walking toward negative z brings the player into the zoom area, where
            // the size becomes 8; walking back for one second restores 4.
            Run("Move 0 -1", "wait 1.6", "Move 0 0", "wait 1");
            Assert.Equal(8f, camera.orthographicSize, 2);

            Run("Move 0 1", "wait 1", "Move 0 0", "wait 1");
            Assert.Equal(4f, camera.orthographicSize, 2);
        }

        [Fact]
        public void WalkingIntoTheCratePushesItAwayHorizontally()
        {
            StartGame();
            var crate = Find("Crate");
            Run("Move 0 1", "wait 1", "Move 0 0", "wait 1");

            // The crate ends past z = 6 while x and height are unchanged, so the push only acts
            // along the walking direction.
            Assert.True(crate.position.z > 6);
            Assert.Equal(0f, crate.position.x, 3);
            Assert.Equal(0.5f, crate.position.y, 3);
        }

        [Fact]
        public void FirstPersonRigWalksJumpsAndLooks()
        {
            StartGame();
            var rig = Find("FirstPersonRig");
            var movement = rig.GetComponent<PlayerMovement>();
            var start = rig.position;
            Run("axis Vertical 1", "wait 0.5", "axis Vertical 0");
            // Six units in half a second means the rig walks 12 units a second.
            Assert.Equal(start.z + 6, rig.position.z, 1);

            // The jump lifts the rig above 1.5 within 0.2 s, and two seconds later it has landed
            // back at height 1.
            Run("key Jump", "wait 0.2");
            Assert.True(rig.position.y > 1.5f);
            Run("wait 2");
            Assert.Equal(1f, rig.position.y, 2);

            Run("axis Mouse Y 1", "axis Mouse X 1", "wait 1.5", "axis Mouse Y 0", "axis Mouse X 0");
            // Over the same 1.5 s, pitch stops at -90 while yaw reaches 150, so pitch is limited
            // and yaw is not.
            Assert.Equal(Quaternion.Euler(-90, 0, 0), Find("Look").localRotation);
            Assert.Equal(150f, rig.eulerAngles.y, 0);

            // Disabling the movement component must also disable its input controls.
            Assert.True(movement.playerControls.enabled);
            movement.enabled = false;
            Assert.False(movement.playerControls.enabled);
        }
    }
}
