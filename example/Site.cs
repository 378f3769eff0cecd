/*
 * Builds the whole scene in code. Every object comes from Make, which sets its name, tag, parent,
 * local position and active flag. Meshed adds a renderer and mesh to an object. The scripts are
 * then added and their fields wired directly. Load clears the engine and sets the level before it
 * constructs, then steps one frame, so each script's start-up code sees both the chosen level and
 * the finished wiring. Objects under the inactive Prefabs holder, such as the bullet, the sparks
 * and the pipe, are copied by the scripts; because they are inactive they run no code themselves.
 */
using com.ootii.Cameras;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;

/// <summary>
/// The scene: a construction site holding every script, wired as its fields name. Prefabs wait under
/// an inactive holder.
/// </summary>
public class Site
{
    public GameManager gameManager;
    public MissionAI missionAI;
    public ProgressBar progressBar;
    public Hook hook;
    public FreeLookCam freeLook;
    public CameraController cameraController;
    public Transform brick;
    public PlacingObjects placing;
    public PlacingRods rod;
    public PumpFiller pump;
    public GameObject fillButton;
    public SandParticles sand;
    public TankControler tank;
    public Trailer trailer;
    public WayPoints wayPoints;
    public WellConstruction wellBuilder;
    /// <summary>
    /// These trigger colliders are passed to the scripts' trigger and collision messages, and their
    /// tags and names decide what happens: destination is tagged Destination, well is tagged Well,
    /// and upComing is named UpComing.
    /// </summary>
    public BoxCollider rodPosition, upComing, destination, well;

    /// <summary>Builds the site afresh at that level and runs its first frame.</summary>
    public static Site Load(int level)
    {
        Engine.Clear();
        // The level is set before any script is added, so code that reads it, whether as
        // components are created or in the first frame, already sees the new level.
        Preferences.Instance.Level = level;
        Site site = new Site();
        // This single frame runs each script's start-up code, which for example shows or hides the
        // progress bar and resets its label to 0%.
        Engine.Step(Time.deltaTime);
        return site;
    }

    /// <summary>
    /// The parent is assigned before localPosition, so x, y and z are relative to the parent; with
    /// a null parent they are world coordinates. The active flag is set last, and false on a holder
    /// also hides every child.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true, string tag = "Untagged")
    {
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.parent = parent?.transform;
        o.transform.localPosition = new Vector3(x, y, z);
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// The material and mesh are named after the object, and the mesh is shared by reference with
    /// any copy; the well test compares ring and pipe meshes with Assert.Same.
    /// </summary>
    static GameObject Meshed(GameObject o)
    {
        o.AddComponent<MeshRenderer>().material = new Material { name = o.name };
        o.AddComponent<MeshFilter>().mesh = new Mesh { name = o.name };
        return o;
    }

    Site()
    {
        // Tagged MainCamera so main-camera lookups find it. At z -10 it looks at the origin, where
        // the brick's screen position is taken.
        Make("Main Camera", z: -10, tag: "MainCamera").AddComponent<Camera>();
        // Templates that the tank and the well builder copy; the inactive holder keeps them out of
        // tag searches and the frame loop.
        GameObject prefabs = Make("Prefabs", active: false);

        gameManager = Make("Game Manager").AddComponent<GameManager>();
        gameManager.blinkPanel = Make("Blink Panel", active: false);
        gameManager.levelCompletePanel = Make("Level Complete Panel", active: false);
        missionAI = Make("Mission AI").AddComponent<MissionAI>();
        missionAI.briefingPanel = Make("Briefing Panel", active: false);
        missionAI.txtStory = Make("Story", missionAI.briefingPanel).AddComponent<Text>();
        progressBar = Make("Progress").AddComponent<ProgressBar>();
        // The bar starts hidden. The first frame shows it on every level tried except level 1.
        progressBar.progressBar = Make("Progress Bar", active: false);
        progressBar.progressCount = Make("Progress Count", progressBar.progressBar).AddComponent<Text>();
        progressBar.fillImage = Make("Fill", progressBar.progressBar).AddComponent<Image>();
        progressBar.finalAnimObjects = Make("Final Animation", active: false);
        progressBar.hideObject = Make("Scaffolding");
        progressBar.zalrefenCredits = Make("Credits", active: false);
        progressBar.allControls = Make("All Controls");
        progressBar.craneConstrols = Make("Crane Controls");
        hook = Make("Hook").AddComponent<Hook>();
        // Starts true; bringing the next placing group on levels 10 to 13 sets it to false.
        hook.isPick = true;
        Make("Structure").AddComponent<MakingStructure>();
        freeLook = Make("Free Look Rig").AddComponent<FreeLookCam>();
        freeLook.gameObject.AddComponent<ProtectCameraFromWallClip>();
        cameraController = Make("Camera Controller").AddComponent<CameraController>();

        GameObject slot = Make("Slot");
        // Tagged PickAble; with the Untagged tag the drag leaves the brick at the origin. Its
        // parent Slot is where it returns after release.
        brick = Make("Brick", slot, tag: "PickAble").AddComponent<BoxCollider>().transform;
        // The slot is handed over as the positions bricks are placed at.
        Make("Bricks").AddComponent<PlacingBricks>().placingPositions = slot.transform;

        placing = Make("Placer").AddComponent<PlacingObjects>();
        placing.placer = Make("Placer Button", active: false);
        placing.placingParents = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // Only group 0 starts active; the next group is activated in turn on levels 10 to 13.
            placing.placingParents[i] = Make("Group " + i, active: i == 0);
        }
        placing.placingObjects = new GameObject[2];
        placing.placingObjectsPositions = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            // Parts start under group 0 at x 10 and 11. Once placed, part 1 is left with no
            // parent.
            placing.placingObjects[i] = Make("Part " + i, placing.placingParents[0], x: 10 + i);
            placing.placingObjectsPositions[i] = Make("Part Position " + i, x: 12 + i, y: 3).transform;
            // Part 1's target is turned 90 degrees about y as well as 30 about z, so a placed pose
            // must match both forward and up, not just position.
            placing.placingObjectsPositions[i].localRotation = Quaternion.Euler(new Vector3(0, 90 * i, 30));
        }
        // The crane starts at x 15. Level 12 moves it to cranePosition at (18, 0, 4) and parents
        // it under cranParent.
        placing.crane = Make("Crane", x: 15);
        placing.cranePosition = Make("Crane Position", x: 18, z: 4);
        placing.cranParent = Make("Crane Parent", x: 18);

        // The rod sits one unit above its position marker, which hides when the rod triggers on
        // it.
        rod = Make("Rod", x: 3, y: 5).AddComponent<PlacingRods>();
        rod.gameObject.AddComponent<BoxCollider>();
        rodPosition = Make("Position", x: 3, y: 4).AddComponent<BoxCollider>();

        pump = Make("Pump", x: -20).AddComponent<PumpFiller>();
        pump.controls = Make("Pump Controls", active: false);
        pump.controlsParent = Make("Pump Controls Parent", active: false);
        pump.basePart = Make("Base", pump.gameObject);
        // Each arm part is two units above the previous one and parented to it, so turning one
        // part carries every part after it; the pump test checks each part's local z angle.
        pump.part6 = Make("Part6", pump.basePart, y: 1);
        pump.part5 = Make("Part5", pump.part6, y: 2);
        pump.part4 = Make("Part4", pump.part5, y: 2);
        pump.part3 = Make("Part3", pump.part4, y: 2);
        pump.part2 = Make("Part2", pump.part3, y: 2);
        pump.fillingParticles = Make("Filling Particles", active: false);
        pump.btnOn = Make("Button On");
        pump.btnOff = Make("Button Off", active: false);
        pump.collectionDetector = Make("Detector", x: -24, y: -3);
        // The detector collider starts disabled; filling enables it between 26.9 and 27.1 seconds
        // after StartFilling.
        pump.collectionDetector.AddComponent<BoxCollider>().enabled = false;
        fillButton = Make("Fill Button");

        sand = Make("Sand", x: 20, y: 5).AddComponent<SandParticles>();
        // UpComing sits under a pit at y -5, and sand raises its local y from 0.
        upComing = Make("UpComing", Make("Pit", x: 20, y: -5)).AddComponent<BoxCollider>();

        // Built inactive, so its driving and firing only begin when it is activated.
        tank = Make("Tank", x: -30, active: false).AddComponent<TankControler>();
        tank.cannon = Make("Cannon", tank.gameObject, y: 1);
        tank.bulletPos = Make("Muzzle", tank.cannon, z: 2).transform;
        // The muzzle is tilted 90 degrees about x; bullet and sparks are spawned at this pose.
        tank.bulletPos.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
        tank.bullet = Make("Bullet", prefabs, tag: "Bullet");
        tank.bullet.AddComponent<Rigidbody>();
        tank.sparkParticles = Make("Sparks", prefabs, tag: "Sparks");
        tank.audioSource = tank.gameObject.AddComponent<AudioSource>();
        tank.fireSound = new AudioClip { name = "cannon fire" };
        tank.myCame = Make("Tank Camera", tank.gameObject, y: 3, z: -6);
        // Firing is on, with the first shot at 1 second; the bullet and sparks are found just
        // after that.
        tank.fire = true;
        tank.startDelayInFire = 1;
        tank.repeatDelayInFire = 3;

        trailer = Make("Trailer", x: 40).AddComponent<Trailer>();
        trailer.gameObject.AddComponent<Rigidbody>();
        // The trailer starts controllable and non-kinematic while the mobile crane starts
        // kinematic and not controllable; reaching the destination on level 8 swaps these.
        trailer.gameObject.AddComponent<RCC_CarControllerV3>();
        trailer.pillars = Make("Pillars", trailer.gameObject, y: 1);
        trailer.mobileCrane = Make("Mobile Crane", x: 50);
        trailer.mobileCrane.AddComponent<Rigidbody>().isKinematic = true;
        trailer.mobileCrane.AddComponent<RCC_CarControllerV3>().canControl = false;
        trailer.level8NewPosition = Make("Level 8 Position", x: 60, z: 5);
        trailer.mobileCranControls = Make("Mobile Crane Controls", active: false);
        destination = Make("Destination", x: 40, z: 30, tag: "Destination").AddComponent<BoxCollider>();

        wayPoints = Make("Way Points", x: 30).AddComponent<WayPoints>();
        // Point B is nested under Point A, so the expected order A, B, C is a walk of all
        // descendants in hierarchy order, not only direct children.
        GameObject point = Make("Point A", wayPoints.gameObject, z: 1);
        Make("Point B", point, x: 2);
        Make("Point C", wayPoints.gameObject, z: 4);

        wellBuilder = Meshed(Make("Pipe Maker", x: -40, y: 2)).AddComponent<WellConstruction>();
        wellBuilder.isAllow = true;
        // The pipe prefab carries its own mesh; the pipes built in the well end up sharing the
        // meshes of the rings they match.
        wellBuilder.placingPrefab = Meshed(Make("Pipe", prefabs));
        wellBuilder.level5NewCamTarget = Make("Level 5 Camera Target");
        wellBuilder.level6NewCamTarget = Make("Level 6 Camera Target");
        well = Make("Well", x: -40, z: 10, tag: "Well").AddComponent<BoxCollider>();
        for (int i = 0; i < 3; i++)
        {
            // The three rings sit at local y 0, -1 and -2 with scale (2, 0.5, 2). The well
            // therefore has three children before any pipes, and pipe i becomes child i + 3.
            Meshed(Make("Ring " + i, well.gameObject, y: -i)).transform.localScale = new Vector3(2, 0.5f, 2);
        }
        // The well test expects no object with the Blinking tag once the well is triggered.
        Make("Well Marker", tag: "Blinking");
    }
}
