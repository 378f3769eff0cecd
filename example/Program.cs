/*
 * Plays one scripted run of the construction site: it loads the level given as the first argument,
 * then alternates between feeding one script input, a message or a call and advancing engine time
 * through Play. Play steps the engine by the given seconds before it calls the result delegate, so
 * each printed line shows the state after that interval. The delegates read live fields of the
 * Site, its progress bar and its pump. The order of steps therefore matters: later lines, such as
 * the pump missions, build on the progress and camera state left by earlier ones.
 */
using System;
using System.Linq;
using UnityEngine;

// The engine's part: loads the site at the given level, plays what a player and physics would send,
// and prints a line of what came back after each.
Site site = Site.Load(int.Parse(args[0]));
ProgressBar progress = site.progressBar;
PumpFiller pump = site.pump;
// Reports the object's own active flag, so an object under a hidden parent still reads as shown.
string Shown(GameObject o) => o.activeSelf ? "shown" : "hidden";
string Progress() => $"progress {progress.progressCount.text}, level complete {Shown(site.gameManager.levelCompletePanel)}";
string View() => $"camera on {site.cameraController.Anchor?.gameObject.name}, story \"{site.missionAI.txtStory.text}\"";
void Play(string what, float seconds, Func<string> result)
{
    Engine.Step(seconds);
    Console.WriteLine($"{what}: {result()}");
}

// Zero seconds prints the state left by the first frame of Site.Load without advancing time.
Play("start", 0, () => $"level {args[0]}, bar {Shown(progress.progressBar)}, {Progress()}");
Input.mousePosition = new Vector3(400, 300, 0);
// The press is held for one frame at the first point before the pointer moves, so the drag starts
// there and follows the 80 by 60 pixel move during the next step.
Input.SetMouseButton(0, true);
Engine.Step(Time.deltaTime);
Input.mousePosition = new Vector3(480, 360, 0);
Play("brick dragged", 0.1f, () => $"at {site.brick.position}");
Input.SetMouseButton(0, false);
// After release the brick goes back to its parent slot within about a second, so the printed
// position matches the slot's.
Play("brick released", 1.1f, () => $"at {site.brick.position} under {site.brick.parent.gameObject.name}");
site.placing.PlacingNow();
// FindIndex gives -1 if no group is active.
Play("parts placed", 5, () => $"at {string.Join(" ", site.placing.placingObjects.Select(p => p.transform.position))}, group {Array.FindIndex(site.placing.placingParents, g => g.activeSelf)} active, look angle {site.freeLook.m_LookAngle}, {View()}");
site.rod.gameObject.SendMessage("OnTriggerEnter", site.rodPosition);
Play("rod on its position", 2.1f, () => $"marker {Shown(site.rodPosition.gameObject)}, {Progress()}");
site.trailer.gameObject.SendMessage("OnTriggerEnter", site.destination);
Play("trailer at its destination", 1.6f, () => $"drag {site.trailer.GetComponent<Rigidbody>().drag}, crane control {site.trailer.mobileCrane.GetComponent<RCC_CarControllerV3>().canControl}, {View()}");
site.sand.gameObject.SendMessage("OnParticleCollision", site.upComing.gameObject);
Play("sand on UpComing", 17.1f, () => $"local y {site.upComing.transform.localPosition.y:F2}, {Progress()}");
site.wellBuilder.gameObject.SendMessage("OnTriggerEnter", site.well);
// The well starts with three ring children, so subtracting three counts only the pipes added to
// it.
Play("part in the well", 4.6f, () => $"{site.well.transform.childCount - 3} pipes built, camera target {site.freeLook.Target?.gameObject.name}, {Progress()}");
pump.StartFilling(site.fillButton);
Play("pump filling", 27.1f, () => $"arm at z {string.Join(" ", new[] { pump.part6, pump.part5, pump.part4, pump.part3, pump.part2 }.Select(p => p.transform.localEulerAngles.z.ToString("F0")))}, controls {Shown(pump.controls)} and {Shown(pump.controlsParent)}, {View()}");
pump.DownPointerRight();
pump.DownPointerLeft();
// Both pointers are down for this second, so the printed angle shows how the base turns while both
// are held.
Play("pump right and left held", 1, () => $"base at y {pump.basePart.transform.localEulerAngles.y:F0}");
pump.UpPointerRight();
Play("pump left held", 1, () => $"base at y {pump.basePart.transform.localEulerAngles.y:F0}");
pump.UpPointerLeft();
pump.StartNow();
Play("pump on", 0, () => $"particles {Shown(pump.fillingParticles)}");
pump.StopNow();
Play("pump off", 0, () => $"particles {Shown(pump.fillingParticles)}");
// Three calls, because the level completes on the third MissionDone.
pump.MissionDone();
pump.MissionDone();
pump.MissionDone();
Play("pump missions done 3 times", 0, Progress);
// The tank is built inactive, so activating it is what starts its driving and firing.
site.tank.gameObject.SetActive(true);
Play("tank running", 1.02f, () => $"at {site.tank.transform.position}, muzzle facing {site.tank.bulletPos.forward}, bullet facing {GameObject.FindGameObjectWithTag("Bullet").transform.forward}");
// The editor gizmo callback is sent directly because it is what fills paht_objs.
site.wayPoints.gameObject.SendMessage("OnDrawGizmos");
Play("way points", 0, () => string.Join(", ", site.wayPoints.paht_objs.Select(p => p.gameObject.name)));
progress.HappyEnding();
Play("happy ending", 0, () => $"credits {Shown(progress.zalrefenCredits)}, controls {Shown(progress.allControls)}");
