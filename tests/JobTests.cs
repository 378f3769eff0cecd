/*
 * Checks each site script against a fresh Site scene. Each test loads a level, drives the scripts
 * with Input, SendMessage or direct calls, and advances time with Engine.Step. Most results are
 * timed, so steps are split to land just before and just after a change; for example, 9.9 then 0.1
 * seconds bracket a 10 second deadline. Theories pick the level because most scripts branch on it.
 * Near compares vectors to within 0.01, and SamePose compares position, forward and up, so both
 * place and full rotation must match.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Cameras;
using Xunit;

// The engine's scene is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, $"{expected} is not {actual}");

    static void SamePose(Transform expected, Transform actual)
    {
        Near(expected.position, actual.position);
        Near(expected.forward, actual.forward);
        // Forward alone leaves the roll about it free; comparing up as well pins the whole
        // rotation.
        Near(expected.rotation * Vector3.up, actual.rotation * Vector3.up);
    }

    /// <summary>
    /// A PickAble brick follows the 80-pixel pointer move to x 1.54, while an Untagged one stays at
    /// the origin; either way it ends at its slot after release.
    /// </summary>
    [Theory]
    [InlineData("PickAble", 1.54f)]
    [InlineData("Untagged", 0)]
    public void BrickDragsOnlyWhenPickAbleAndGoesBack(string tag, float draggedX)
    {
        Site site = Site.Load(1);
        site.brick.tag = tag;
        Input.mousePosition = new Vector3(410, 300, 0);
        Input.SetMouseButton(0, true);
        // One frame with the button down registers the press at the first point before the pointer
        // moves.
        Engine.Step(Time.deltaTime);
        Input.mousePosition = new Vector3(490, 300, 0);
        Engine.Step(0.1f);
        Near(new Vector3(draggedX, 0, 0), site.brick.position);
        Input.SetMouseButton(0, false);
        Engine.Step(1);
        Near(site.brick.parent.position, site.brick.position);
    }

    /// <summary>
    /// Level 1 keeps group 0 and look angle 0. Levels 10 and 12 bring group 1 with look angles 90
    /// and -90. Level 13 brings group 1 but leaves the angle at 0.
    /// </summary>
    [Theory]
    [InlineData(1, 0, 0)]
    [InlineData(10, 90, 1)]
    [InlineData(12, -90, 1)]
    [InlineData(13, 0, 1)]
    public void PartsArePlacedAndLevels10To13BringTheNextGroup(int level, float lookAngle, int group)
    {
        Site site = Site.Load(level);
        PlacingObjects placing = site.placing;
        placing.PlacingNow();
        // After two seconds both parts are at their target poses and part 1 has no parent. The
        // blink panel is already shown when a next group will follow.
        Engine.Step(2);
        SamePose(placing.placingObjectsPositions[0], placing.placingObjects[0].transform);
        SamePose(placing.placingObjectsPositions[1], placing.placingObjects[1].transform);
        Assert.Null(placing.placingObjects[1].transform.parent);
        Assert.Equal(group == 1, site.gameManager.blinkPanel.activeSelf);
        // At 4.5 seconds in total the camera has turned and the next group is active.
        Engine.Step(2.5f);
        Assert.Equal(lookAngle, site.freeLook.m_LookAngle);
        Assert.Equal(group, Array.FindIndex(placing.placingParents, g => g.activeSelf));
        // Bringing the next group also shows the placer button, clears hook.isPick and sets the
        // story text.
        Assert.Equal(group == 1, placing.placer.activeSelf && !site.hook.isPick && site.missionAI.txtStory.text == "Place next parts");
    }

    /// <summary>
    /// The crane moves only on level 12 with the placing counter set to 2 beforehand. Level 12 with
    /// 1, or level 13 with 2, leaves it at x 15 with no parent.
    /// </summary>
    [Theory]
    [InlineData(12, 2, true)]
    [InlineData(12, 1, false)]
    [InlineData(13, 2, false)]
    public void CraneMovesOnLevel12AtGroup3(int level, int placingBefore, bool moves)
    {
        PlacingObjects placing = Site.Load(level).placing;
        // Setting the counter directly skips the earlier placing rounds.
        placing.placing = placingBefore;
        placing.PlacingNow();
        Engine.Step(4.5f);
        Assert.Equal(moves ? placing.cranParent.transform : null, placing.crane.transform.parent);
        Near(moves ? placing.cranePosition.transform.position : new Vector3(15, 0, 0), placing.crane.transform.position);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void RodOnItsPositionCountsAPart(bool onPosition)
    {
        Site site = Site.Load(7);
        BoxCollider other = onPosition ? site.rodPosition : site.upComing;
        site.rod.gameObject.SendMessage("OnTriggerEnter", other);
        Engine.Step(2);
        // A destroyed rod converts to false, so on its position both the marker is hidden and the
        // rod is destroyed; against UpComing neither happens.
        Assert.Equal(onPosition, !other.gameObject.activeSelf && !site.rod);
        // Level 7 counts three parts, so one part shows 33%.
        Assert.Equal(onPosition ? "33%" : "0%", site.progressBar.progressCount.text);
    }

    [Fact]
    public void ProgressFillsAndTheLastPartCompletesTheLevel()
    {
        Site site = Site.Load(7);
        ProgressBar progress = site.progressBar;
        progress.Progress(100);
        Engine.Step(1);
        // At one second the fill lies between 0.1 and 0.33, so it animates towards a third instead
        // of jumping there.
        Assert.InRange(progress.fillImage.fillAmount, 0.1f, 0.33f);
        Engine.Step(1);
        Assert.Equal(1 / 3f, progress.fillImage.fillAmount, 4);
        progress.Progress(100);
        progress.Progress(100);
        Engine.Step(2);
        Assert.False(site.gameManager.levelCompletePanel.activeSelf);
        // The third part completes the level between 2 and 2.04 seconds after it is counted.
        Engine.Step(0.04f);
        Assert.True(site.gameManager.levelCompletePanel.activeSelf);
        progress.HappyEnding();
        // HappyEnding shows the credits and hides both sets of controls.
        Assert.True(progress.zalrefenCredits.activeSelf && !progress.allControls.activeSelf && !progress.craneConstrols.activeSelf);
    }

    [Theory]
    [InlineData(1, false, "1%")]
    [InlineData(2, true, "20%")]
    [InlineData(3, true, "7%")]
    [InlineData(4, true, "50%")]
    [InlineData(6, true, "10%")]
    [InlineData(8, true, "50%")]
    [InlineData(9, true, "50%")]
    public void EachLevelSetsItsTotal(int level, bool barShown, string afterOnePart)
    {
        ProgressBar progress = Site.Load(level).progressBar;
        // Level 1 keeps the bar hidden; the others show it.
        Assert.Equal(barShown, progress.progressBar.activeSelf);
        Assert.Equal("0%", progress.progressCount.text);
        progress.Progress(100);
        Engine.Step(2);
        // The label after one part depends on the total each level sets; level 1 shows 1%.
        Assert.Equal(afterOnePart, progress.progressCount.text);
    }

    [Fact]
    public void Level10ShowsTheFinalAnimationInsteadOfCompleting()
    {
        Site site = Site.Load(10);
        site.progressBar.Progress(100);
        site.progressBar.Progress(100);
        Engine.Step(1.54f);
        // On level 10 two parts show the final animation and hide the scaffolding within 1.54
        // seconds, and the completion panel never appears.
        Assert.True(site.progressBar.finalAnimObjects.activeSelf && !site.progressBar.hideObject.activeSelf);
        Engine.Step(3);
        Assert.False(site.gameManager.levelCompletePanel.activeSelf);
    }

    [Fact]
    public void PumpUnfoldsTurnsFillsAndCompletesOnTheThirdMission()
    {
        Site site = Site.Load(7);
        PumpFiller pump = site.pump;
        pump.StartFilling(site.fillButton);
        Assert.False(site.fillButton.activeSelf);
        // After 25 seconds the arm has unfolded to these local z angles and the controls are
        // shown.
        Engine.Step(25);
        GameObject[] arm = { pump.part6, pump.part5, pump.part4, pump.part3, pump.part2 };
        Assert.Equal(new[] { 306f, 200, 200, 126, 290 }, arm.Select(p => MathF.Round(p.transform.localEulerAngles.z)));
        Assert.True(pump.controls.activeSelf);
        Engine.Step(1.9f);
        Assert.False(pump.collectionDetector.GetComponent<BoxCollider>().enabled);
        Engine.Step(0.2f);
        Assert.True(pump.collectionDetector.GetComponent<BoxCollider>().enabled);
        pump.DownPointerLeft();
        Engine.Step(1);
        // Holding left for one second turns the base to y 10, at 10 degrees per second.
        Assert.Equal(10, pump.basePart.transform.localEulerAngles.y, 1);
        pump.DownPointerRight();
        Engine.Step(2);
        // With left still held, pressing right turns the base back through 0 to 350 over two
        // seconds at the same rate.
        Assert.Equal(350, pump.basePart.transform.localEulerAngles.y, 1);
        pump.StartNow();
        Assert.True(pump.btnOff.activeSelf && pump.fillingParticles.activeSelf && !pump.btnOn.activeSelf);
        pump.StopNow();
        Assert.True(pump.btnOn.activeSelf && !pump.fillingParticles.activeSelf && !pump.btnOff.activeSelf);
        pump.MissionDone();
        pump.MissionDone();
        Assert.False(site.gameManager.levelCompletePanel.activeSelf);
        // The third MissionDone completes the level at once, with no step in between.
        pump.MissionDone();
        Assert.True(site.gameManager.levelCompletePanel.activeSelf);
    }

    [Fact]
    public void PumpLevel9BlinksAfter10SecondsThenHandsOver()
    {
        Site site = Site.Load(9);
        Engine.Step(9.9f);
        Assert.False(site.gameManager.blinkPanel.activeSelf);
        Engine.Step(0.1f);
        Assert.True(site.gameManager.blinkPanel.activeSelf);
        Engine.Step(1.5f);
        Assert.True(site.pump.controlsParent.activeSelf && site.missionAI.briefingPanel.activeSelf);
        // 1.5 seconds after the blink, the pump controls and briefing appear and the camera
        // anchors to part2, the last arm part.
        Assert.Equal(site.pump.part2.transform, site.cameraController.Anchor);
        Assert.Equal("Press button to operate filling machinary", site.missionAI.txtStory.text);
    }

    /// <summary>
    /// Level 7 raises UpComing to 7.84 in 10 seconds and level 9 to 10 in 15 seconds. Level 8, or a
    /// collider not named UpComing, leaves it at 0.
    /// </summary>
    [Theory]
    [InlineData(7, "UpComing", 7.84f, 10, "33%")]
    [InlineData(9, "UpComing", 10, 15, "50%")]
    [InlineData(8, "UpComing", 0, 15, "0%")]
    [InlineData(7, "Rock", 0, 10, "0%")]
    public void SandRaisesUpComingOnLevels7And9(int level, string name, float height, float seconds, string label)
    {
        Site site = Site.Load(level);
        site.upComing.gameObject.name = name;
        site.sand.gameObject.SendMessage("OnParticleCollision", site.upComing.gameObject);
        Engine.Step(seconds - 0.1f);
        // Just before the deadline the height has not reached its final value, unless it never
        // moves.
        Assert.Equal(height == 0, site.upComing.transform.localPosition.y == height);
        Engine.Step(0.1f);
        Assert.Equal(height, site.upComing.transform.localPosition.y, 4);
        // The collider converts to false once destroyed, so reaching the height also destroys
        // UpComing.
        Assert.Equal(height == 0, site.upComing);
        Engine.Step(2);
        Assert.Equal(label, site.progressBar.progressCount.text);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TankDrivesSweepsAndFiresOnlyWithFire(bool fire)
    {
        TankControler tank = Site.Load(1).tank;
        tank.fire = fire;
        tank.gameObject.SetActive(true);
        Engine.Step(1.02f);
        GameObject bullet = GameObject.FindGameObjectWithTag("Bullet"), sparks = GameObject.FindGameObjectWithTag("Sparks");
        // With fire on, the first shot at 1.02 seconds leaves a bullet and sparks at the muzzle;
        // with fire off, neither exists.
        Assert.Equal(fire, bullet && sparks && (tank.bulletPos.position - sparks.transform.position).magnitude < 0.1f);
        Engine.Step(0.1f);
        // The tank has moved from z 0 to z 1.12 in 1.12 seconds, one unit per second.
        Assert.Equal(1.12f, tank.transform.position.z, 3);
        if (fire)
        {
            // The bullet faces away from the sparks, along its own flight from the muzzle.
            Near((bullet.transform.position - sparks.transform.position).normalized, bullet.transform.forward);
            Engine.Step(1.9f);
            // The sparks are gone by 3.02 seconds and the bullet by 6.02.
            Assert.True(bullet && !sparks);
            Engine.Step(3);
            Assert.False(bullet);
        }
        // Both branches reach 10.02 seconds in total (1.02 + 0.1 + 1.9 + 3 + 4, or 1.02 + 0.1 +
        // 8.9), when the cannon is at +30 about z; ten seconds later it is at -30.
        Engine.Step(fire ? 4 : 8.9f);
        Near(Quaternion.Euler(new Vector3(-90, 0, 30)) * Vector3.up, tank.cannon.transform.localRotation * Vector3.up);
        Engine.Step(10);
        Near(Quaternion.Euler(new Vector3(-90, 0, -30)) * Vector3.up, tank.cannon.transform.localRotation * Vector3.up);
    }

    [Theory]
    [InlineData(8, "Destination", true)]
    [InlineData(7, "Destination", false)]
    [InlineData(8, "Untagged", false)]
    public void TrailerBrakesAndOnLevel8TheCraneTakesOver(int level, string tag, bool switches)
    {
        Site site = Site.Load(level);
        Trailer trailer = site.trailer;
        site.destination.tag = tag;
        trailer.gameObject.SendMessage("OnTriggerEnter", site.destination);
        Engine.Step(1.5f);
        // Any collider tagged Destination is destroyed and brakes the trailer with drag 200.
        Assert.Equal(tag == "Destination", !site.destination && trailer.GetComponent<Rigidbody>().drag == 200);
        // Only on level 8 does control pass from the trailer to the mobile crane. The trailer also
        // moves to level8NewPosition and drops its pillars, and the camera anchors to the crane.
        Assert.Equal(switches, !trailer.GetComponent<RCC_CarControllerV3>().canControl && trailer.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(switches, trailer.mobileCrane.GetComponent<RCC_CarControllerV3>().canControl && !trailer.mobileCrane.GetComponent<Rigidbody>().isKinematic);
        Near(switches ? trailer.level8NewPosition.transform.position : new Vector3(40, 0, 0), trailer.transform.position);
        Assert.Equal(switches ? null : trailer.transform, trailer.pillars.transform.parent);
        Assert.Equal(switches ? trailer.mobileCrane.transform : null, site.cameraController.Anchor);
    }

    [Fact]
    public void WayPointsAreEveryDescendantInHierarchyOrder()
    {
        WayPoints wayPoints = Site.Load(1).wayPoints;
        // The gizmo callback is what fills paht_objs.
        wayPoints.gameObject.SendMessage("OnDrawGizmos");
        Assert.Equal(new[] { "Point A", "Point B", "Point C" }, wayPoints.paht_objs.Select(p => p.gameObject.name));
    }

    [Fact]
    public void WellIsRebuiltPipeByPipeThenCompletes()
    {
        Site site = Site.Load(7);
        WellConstruction builder = site.wellBuilder;
        Transform well = site.well.transform;
        builder.gameObject.SendMessage("OnTriggerEnter", site.well);
        // The trigger clears the well's tag and removes the Blinking-tagged marker at once.
        Assert.True(site.well.tag == "Untagged" && !GameObject.FindGameObjectWithTag("Blinking"));
        Assert.Equal(40, site.freeLook.GetComponent<ProtectCameraFromWallClip>().closestDistance);
        Engine.Step(1.5f);
        for (int i = 0; i < 3; i++)
        {
            Transform part = well.GetChild(i), pipe = well.GetChild(i + 3);
            // Pipes are added after the three rings, so pipe i is child i + 3 and must match ring
            // i in pose, scale and mesh.
            SamePose(part, pipe);
            Near(part.localScale, pipe.localScale);
            Assert.Same(part.GetComponent<MeshFilter>().mesh, pipe.GetComponent<MeshFilter>().mesh);
        }
        // The builder has shrunk to 8/27 of its size and is hidden along with the pipe prefab.
        Near(Vector3.one * (8 / 27f), builder.transform.localScale);
        Assert.False(builder.GetComponent<MeshRenderer>().enabled || builder.placingPrefab.activeSelf);
        Engine.Step(2.9f);
        Assert.False(site.gameManager.levelCompletePanel.activeSelf);
        // The level completes between 4.4 and 4.6 seconds after the trigger.
        Engine.Step(0.2f);
        Assert.True(site.gameManager.levelCompletePanel.activeSelf);
    }

    /// <summary>
    /// Only levels 5 and 6 retarget the free-look camera. Building needs both isAllow and the Well
    /// tag.
    /// </summary>
    [Theory]
    [InlineData(5, true, "Well", "Level 5 Camera Target")]
    [InlineData(6, true, "Well", "Level 6 Camera Target")]
    [InlineData(7, true, "Well", null)]
    [InlineData(5, false, "Well", null)]
    [InlineData(5, true, "Untagged", null)]
    public void WellRetargetsOnLevels5And6AndNeedsIsAllowAndItsTag(int level, bool isAllow, string tag, string target)
    {
        Site site = Site.Load(level);
        site.wellBuilder.isAllow = isAllow;
        site.well.tag = tag;
        site.wellBuilder.gameObject.SendMessage("OnTriggerEnter", site.well);
        Engine.Step(5);
        Assert.Equal(target, site.freeLook.Target?.gameObject.name);
        // Six children means three pipes were added to the three rings; three means none were.
        Assert.Equal(isAllow && tag == "Well" ? 6 : 3, site.well.transform.childCount);
    }
}
