// The example host plays the engine's part: it builds one level, feeds the player's input, runs frames,
// delivers the collisions and triggers, and prints what happens. The tests build their levels here too.
using System;
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Level
{
    public readonly GameObject plane, wreck, runway, water, hill, barrier, ring, arrow, finish, truck, trailer, package;
    public readonly GameObject[] points = new GameObject[3];
    public readonly HeliController heli;
    public readonly Collider body, wheels;
    public readonly TaptoContinue tap;

    public Level()
    {
        // The scene, GameOver, the level name and the stick are all static, so each new Level
        // resets them; otherwise an earlier level's objects would still get frames and be found by
        // tag.
        SceneManager.Clear();
        GameManager.GameOver = false;
        Application.loadedLevelName = "Level1";
        SimpleJoystick.Drag(0, 0);

        // Boxes are given by centre and full size: the runway's top is at y 0 over z -100 to 700,
        // and the water's top is at y 0 over z 700 to 2300.
        runway = Solid("Runway", "Airport", new Vector3(0, -0.5f, 300), new Vector3(60, 1, 800));
        water = Solid("Water", "Water", new Vector3(0, -0.5f, 1500), new Vector3(3000, 1, 1600));
        water.AddComponent<GameOverWater>();
        hill = Solid("Hill", "Terrain", new Vector3(300, 50, 600), new Vector3(100, 100, 100));
        // These stay at size zero, so no ray hits them; they act only when sent as collisions or
        // triggers.
        barrier = Solid("Barrier", "Barrier");
        ring = Solid("Ring", "TempDes");

        // The wreck prefab: Instantiate copies it into the level, where its camera is the one tagged BlastPlane.
        wreck = Make("Wreck", "BlastPlane");
        wreck.AddComponent<GameOverPlane>();
        wreck.AddComponent<Camera>();
        // Taking the prefab out of the scene keeps it from getting frames or being found by its
        // tag, so a BlastPlane object exists only once Instantiate has made a copy.
        SceneManager.objects.Remove(wreck);

        // The plane's own collider also has size zero, so rays cast from the plane never stop on
        // it.
        plane = Solid("Plane", "Player");
        plane.transform.position = new Vector3(0, 1.5f, 0);
        body = plane.GetComponent<Collider>();
        // The wheels sit on a child object, and a collision lists either body or wheels as the
        // touching collider, so the receiver can tell which part met the other object.
        wheels = Make("Wheels", "Wheels", plane).AddComponent<Collider>();
        plane.AddComponent<Rigidbody>();
        heli = plane.AddComponent<HeliController>();
        heli.aircraft_obj = plane;
        heli.animationComp = plane;
        heli.anim = plane.AddComponent<Animator>();
        heli.flyAudio = plane.AddComponent<AudioSource>();
        // Starts muted; the Fly test expects it to be playing and unmuted after the first half
        // second.
        heli.flyAudio.mute = true;
        heli.audioSFX = Make("SFX").AddComponent<AudioSource>();
        heli.tireCollide = new AudioClip { name = "tires" };
        heli.hitRingSound = new AudioClip { name = "ring" };
        heli.minHeight = 1;
        heli.wreckedPlane = wreck;
        heli.planeCamera = Make("PlaneCamera", "MainCamera");
        heli.belverixCanvas = Make("Canvas").AddComponent<Canvas>();
        heli.Throttle = Make("Throttle").AddComponent<Slider>();
        heli.modeText = Make("Mode").AddComponent<Text>();
        heli.uiNeedle = Make("Needle");
        heli.x1Btn = Make("x1");
        heli.xxBtn = Make("xx", active: false);
        heli.btnHold = Make("Hold", active: false);
        heli.brakeObj = Make("Brake");

        var checkPoints = Make("CheckPoints");
        var script = checkPoints.AddComponent<CheckPointsScript>();
        script.arrowPointer = arrow = Make("Arrow");
        arrow.AddComponent<ArrowPointer>();
        // Checkpoint i sits at (60i - 40, 30, 300(i + 1)), so at z 300, 600 and 900, with the
        // finish beyond at z 1200; the tests expect only the next one to be active.
        script.finalPoint = finish = Solid("Finish", "Untagged", new Vector3(-100, 40, 1200));
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = Solid("CheckPoint" + (i + 1), "Untagged", new Vector3(60 * i - 40, 30, 300 * (i + 1)), parent: checkPoints);
            points[i].AddComponent<CheckPoint>().checkPointParent = checkPoints;
        }

        truck = Solid("Truck", "Truck");
        trailer = Solid("Trailer", "Traila");
        package = Solid("Package", "Package");
        package.AddComponent<GameOverPackages>();

        tap = Make("TapToContinue").AddComponent<TaptoContinue>();
        tap.LoadingScreen = Make("LoadingScreen", active: false).AddComponent<Menu>();
    }

    static GameObject Make(string name, string tag = "Untagged", GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.SetParent(parent?.transform);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// The stub's colliders are world boxes that don't follow their object, so the centre is set
    /// together with the position here and stays put if the object moves later.
    /// </summary>
    static GameObject Solid(string name, string tag, Vector3 center = default, Vector3 size = default, GameObject parent = null)
    {
        var g = Make(name, tag, parent);
        var collider = g.AddComponent<Collider>();
        collider.center = g.transform.position = center;
        collider.size = size;
        return g;
    }

    public void Run(float seconds)
    {
        // Runs one frame per sixtieth of a second, rounded up: Run(0.02f) runs 2 frames and Run(2)
        // runs 120.
        for (int frame = 0; frame < seconds * 60; frame++)
            SceneManager.Frame(1 / 60f);
    }

    // "touching" are the receiver's own colliders in the contact.
    public void Collide(GameObject receiver, GameObject other, params Collider[] touching) =>
        receiver.SendMessage("OnCollisionEnter", new Collision(other.GetComponent<Collider>(), touching));

    /// <summary>
    /// The trigger object receives OnTriggerEnter with the other object's first collider; an
    /// inactive or destroyed trigger gets nothing.
    /// </summary>
    public void Enter(GameObject trigger, GameObject other) => trigger.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());

    /// <summary>
    /// The tests treat this as a normalised speed: about 0.7 at full throttle, and 0.98 with boost
    /// on.
    /// </summary>
    public float Speed => heli.displayV / 200;

    void Say(string what) => Console.WriteLine($"{what,-32} {heli.modeText.text,-8} speed {Speed:F2}  at {plane.transform.position}  heading {plane.transform.eulerAngles.y:F0}");

    static void Main()
    {
        var level = new Level();
        level.Run(0.5f);
        level.Collide(level.plane, level.runway, level.wheels);
        level.Say("On the runway");
        level.heli.pressed(null);
        level.Run(0.2f);
        level.Say($"Brake held (marker shown: {level.heli.btnHold.activeInHierarchy})");
        level.heli.notpressed(null);
        level.heli.Throttle.value = 1;
        level.heli.boostButton();
        level.Run(4);
        level.Say("Full throttle, boost on");
        SimpleJoystick.Drag(0, -1);
        level.Run(6);
        SimpleJoystick.Drag(0.6f, 0);
        level.Run(3);
        SimpleJoystick.Drag(0, 0);
        level.Say($"Climbed and turned (brake shown: {level.heli.brakeObj.activeInHierarchy})");
        level.Enter(level.plane, level.ring);
        Console.WriteLine($"Through a ring: sounds played {string.Join(", ", level.heli.audioSFX.played.Select(c => c.name))}");
        foreach (var point in level.points)
        {
            level.Enter(point, level.plane);
            level.Run(0.1f);
            // Checks the checkpoints and then the finish in order; the first active one is the
            // target now shown.
            var shown = level.points.Concat(new[] { level.finish }).First(p => p.activeInHierarchy);
            Console.WriteLine($"{point.name} reached: {shown.name} shows, arrow heading {level.arrow.transform.eulerAngles.y:F0}");
        }
        level.heli.Throttle.value = 0;
        level.Run(6);
        level.Say("Throttle closed");
        // A body hit at speed wrecks the plane; the short Run lets Destroy take effect at the end
        // of a frame.
        level.Collide(level.plane, level.hill, level.body);
        level.Run(0.1f);
        Console.WriteLine($"Hit the hill: plane gone {!level.plane}, wreck at {GameObject.FindGameObjectWithTag("BlastPlane").transform.position}");
        level.Run(2);
        Console.WriteLine($"Two seconds later the run is over: {GameManager.GameOver}");
        level.tap.LoadMenu();
        Console.WriteLine($"Tap to continue: loading build index {TaptoContinue.async1.buildIndex}, loading screen open {level.tap.LoadingScreen.isOpen}");

        level = new Level();
        // A package hitting the hill ends the run two seconds later, while trailer, package and
        // plane contacts don't (see ADroppedPackageEndsTheRun).
        level.Collide(level.package, level.hill);
        level.Run(2.1f);
        Console.WriteLine($"New run, a package falls off the trailer: two seconds later the run is over: {GameManager.GameOver}");
        level = new Level();
        level.Enter(level.water, level.truck);
        Console.WriteLine($"New run, the truck drives into the water: the run is over: {GameManager.GameOver}");
    }
}
