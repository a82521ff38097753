/*
 * Runs one level headless from the command line. Run stores the leading KEY=N words in
 * PlayerPrefs. The constructor then builds and wires every object the game scripts expect and
 * plays the first frame. Each later word goes through Play, either as one trigger, collision,
 * button or tap event followed by a frame, or as a span of frames. Objects whose scripts must not
 * wake before their fields are set are made inactive. Every object made is kept in one list, which
 * Find and ToString search; Run prints ToString after each word.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part for one level, in place of the scene file: builds the level's objects in
/// code, blank and each at its own position, and plays the player's input and the physics
/// messages as typed events, one frame after each.
/// </summary>
public class Scene
{
    /// <summary>
    /// Length of one frame in seconds. A SECONDS word plays round(SECONDS / Step) frames, so 0.5
    /// becomes 30 frames and 1 becomes 60.
    /// </summary>
    public const float Step = 1f / 60;
    const string Usage = "usage: dotnet run --project example -- [LevelNo=N] [UnlockLevels=N] [Levelswaping=N] "
        + "[SECONDS | zone:TAG | leave | hit:TAG | lights | tap | reach:NAME] ...";
    /// <summary>
    /// The only keys Run accepts as leading KEY=N words. The first word that is not one of these
    /// with an int value starts the events.
    /// </summary>
    static readonly string[] Keys = { "LevelNo", "UnlockLevels", "Levelswaping" };

    public readonly levelScript level;
    public readonly navMesh paramedic;
    /// <summary>
    /// Every object Make creates, in creation order. Its count gives each new object its x
    /// position.
    /// </summary>
    readonly List<GameObject> objects = new List<GameObject>();
    /// <summary>
    /// The zone entered last, kept so that leave can send OnTriggerExit to it. It is null after
    /// leave or before any zone.
    /// </summary>
    Collider zone;

    /// <summary>Loads the level that PlayerPrefs name and runs its first frame.</summary>
    public Scene()
    {
        // The ambulance stays inactive while its scripts are added, because AddComponent awakens a
        // script at once only on an active object. This holds levelScript's Awake back until every
        // field below is wired and the ambulance is shown.
        var ambulance = Make("Ambulance", null, false);
        ambulance.AddComponent<BoxCollider>();
        ambulance.AddComponent<Rigidbody>();
        // The two lights are hidden children of the ambulance, so they can only show while it
        // does; PoliceLights switches them.
        ambulance.AddComponent<PoliceLights>().lights = Row("Police light", 2, ambulance);
        level = ambulance.AddComponent<levelScript>();
        level.positionChanger = Make("Spawn points");
        Row("Spawn point", 5, level.positionChanger);
        level.instruction = Make("Instructions");
        Row("Instruction", 6, Make("Instruction set", level.instruction));
        level.destination = Make("Destinations");
        Row("Destination", 10, level.destination);
        level.ingured = Make("Injured");
        Row("Injured", 8, level.ingured);
        level.Audience = Make("Audience");
        // The tag lets hit:audience find a shown audience member.
        foreach (var person in Row("Audience", 15, level.Audience)) person.tag = "audience";
        level.horn = Make("Horn", null, false);
        level.levelfailImage = Make("Level failed", null, false);
        // Tap checks whether this image is shown, which is how it knows the ambulance stands in a
        // zone.
        level.img = Make("Img", null, false).AddComponent<Image>();
        level.img.gameObject.AddComponent<imageScript>();
        level.healthImage = Make("Health").AddComponent<Image>();
        level.timeBar = Make("Time bar").AddComponent<Image>();

        // The paramedic starts inactive, so navMesh wakes only when a tap shows it.
        var medic = Make("Paramedic", null, false);
        medic.AddComponent<NavMeshAgent>();
        medic.AddComponent<Animator>();
        medic.AddComponent<CapsuleCollider>();
        paramedic = medic.AddComponent<navMesh>();
        paramedic.box = Make("Box", medic);
        medic.AddComponent<ikController1>().handObj = paramedic.box.transform;
        paramedic.person = Make("Person", null, false);
        paramedic.cube = Make("Cube");
        // Touch skips disabled colliders, so reach:Cube sends nothing until this collider is
        // enabled again.
        paramedic.cube.AddComponent<BoxCollider>().enabled = false;
        paramedic.ambulance = ambulance;
        paramedic.camera = Make("Paramedic camera", null, false);
        paramedic.level3 = Make("Level 3 end point");
        paramedic.level5 = Make("Level 5 end point");
        paramedic.level6 = Make("Level 6 end point");
        // Patients are shown and tagged person, so reach:person finds the first shown patient.
        paramedic.Target = Row("Patient", 5);
        foreach (var patient in paramedic.Target)
        {
            patient.tag = "person";
            patient.SetActive(true);
        }
        paramedic.target2 = Row("Target2", 7);
        var panel = Make("Level complete", null, false);
        // One Image serves both fields, so either one shows the same panel.
        paramedic.image = paramedic.levlImage = panel.AddComponent<Image>();
        panel.AddComponent<lvlcmplt>().rate = Make("Rate prompt", panel, false);

        // levelScript.Awake sets the level before navMesh.Awake reads it, on the first tap.
        ambulance.SetActive(true);
        // This first frame runs Start and Update of the scripts on active objects, before any word
        // is played.
        PlayerLoop.Frame(Step);
    }

    GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var made = new GameObject(name);
        // The x position is the count before adding. For example, the ambulance sits at 0 and its
        // lights at 1 and 2, so ToString can name the object the NavMeshAgent heads for by its
        // position.
        made.transform.position = new Vector3(objects.Count, 0, 0);
        made.transform.SetParent(parent?.transform);
        made.SetActive(active);
        objects.Add(made);
        return made;
    }

    /// <summary>
    /// Makes count hidden objects named name 0 to name count-1, all under the same parent.
    /// </summary>
    GameObject[] Row(string name, int count, GameObject parent = null) =>
        Enumerable.Range(0, count).Select(i => Make(name + " " + i, parent, false)).ToArray();

    /// <summary>The thing of that name or tag, shown ones first; a zone or wall that the level lacks is made.</summary>
    Collider Find(string key)
    {
        // OrderBy is stable and false sorts first, so shown matches come first, each group in
        // creation order. Matching is exact, so ring and Ring are different keys.
        var found = objects.Where(o => o.name == key || o.tag == key).OrderBy(o => !o.activeInHierarchy).FirstOrDefault();
        if (found == null)
        {
            // A missing key becomes a new shown top-level object with that name and tag; a later
            // word with the same key finds it again.
            found = Make(key);
            found.tag = key;
        }
        // An existing collider is kept even if disabled, so Touch can still refuse it.
        return found.GetComponent<Collider>() ?? found.AddComponent<BoxCollider>();
    }

    /// <summary>Physics sends the message only between two enabled colliders of shown objects.</summary>
    static void Touch(GameObject mover, string message, Collider other, object value = null)
    {
        // Both colliders must be enabled and the other object shown. SendMessage itself also skips
        // a mover that is hidden.
        if (other.enabled && other.gameObject.activeInHierarchy && mover.GetComponent<Collider>().enabled)
        {
            // Trigger messages receive the collider itself, while hit passes a Collision in value.
            mover.SendMessage(message, value ?? other);
        }
    }

    /// <summary>Plays one event and a frame, or N seconds; false for a word that is no event.</summary>
    public bool Play(string word)
    {
        var ambulance = level.gameObject;
        // A word with an empty tag or name, or with more than one colon, matches no case. It then
        // falls to the number parse and fails.
        switch (word.Split(':'))
        {
            case ["zone", var tag] when tag != "":
                zone = Find(tag);
                Touch(ambulance, "OnTriggerEnter", zone);
                Touch(ambulance, "OnTriggerStay", zone);
                break;
            case ["leave"]:
                // Leave sends OnTriggerExit only after a zone, and a second leave sends nothing.
                if (zone != null) Touch(ambulance, "OnTriggerExit", zone);
                zone = null;
                break;
            case ["hit", var tag] when tag != "":
                var wall = Find(tag);
                Touch(ambulance, "OnCollisionEnter", wall, new Collision { gameObject = wall.gameObject });
                break;
            case ["lights"]:
                level.Lights();
                break;
            case ["tap"]:
                // A tap outside a zone does nothing but play its frame.
                if (level.img.gameObject.activeInHierarchy)
                {
                    paramedic.gameObject.SetActive(true);
                    paramedic.camera.SetActive(true);
                    // The ambulance is made kinematic while the paramedic is out.
                    ambulance.GetComponent<Rigidbody>().isKinematic = true;
                }
                break;
            case ["reach", var name] when name != "":
                Touch(paramedic.gameObject, "OnTriggerEnter", Find(name));
                break;
            default:
                // Negative or unparsable words are rejected. Invariant culture makes 0.5 parse the
                // same everywhere.
                if (!float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0)
                {
                    return false;
                }
                // Zero seconds plays no frame; 0.01 rounds to 1 frame.
                for (int frame = (int)Math.Round(seconds / Step); frame > 0; frame--) PlayerLoop.Frame(Step);
                return true;
        }
        // Each event gets one frame so the scripts' Update can react to it.
        PlayerLoop.Frame(Step);
        return true;
    }

    /// <summary>The indices of the shown children of instruction's child 0, destination, ingured and Audience.</summary>
    public string Children() =>
        string.Join(", ", new[] { level.instruction, level.destination, level.ingured, level.Audience }
            .Select(g => g.name + " [" + string.Join(" ", Enumerable.Range(0, g.transform.childCount)
                .Where(i => g.transform.GetChild(i).gameObject.activeSelf)) + "]"));

    public override string ToString()
    {
        var medic = paramedic.gameObject;
        var animator = medic.GetComponent<Animator>();
        // The name shown for the destination is the first object, other than the paramedic, that
        // stands at that exact position; if none does, it shows a dash.
        var destination = medic.GetComponent<NavMeshAgent>().destination;
        var complete = paramedic.image.GetComponent<lvlcmplt>();
        var screens = new[] { level.img.gameObject, level.levelfailImage, complete.gameObject, complete.rate };
        return $"ambulance at {level.transform.position}, timeScale {Time.timeScale}, "
            + $"time bar {level.timeBar.fillAmount:0.0000}, health {level.healthImage.fillAmount:0.00}, "
            + $"showing [{string.Join(", ", screens.Where(s => s.activeInHierarchy).Select(s => s.name))}], "
            + $"UnlockLevels {PlayerPrefs.GetInt("UnlockLevels")}, "
            + $"lights on [{string.Join(" ", level.GetComponent<PoliceLights>().lights.Where(l => l.activeSelf).Select(l => l.name))}], "
            + $"paramedic {(medic.activeSelf ? "on" : "off")} heading for "
            + $"{objects.FirstOrDefault(o => o != medic && o.transform.position == destination)?.name ?? "-"}, "
            + $"trigger {animator.GetBool("trigger")}, triggr {animator.GetBool("triggr")}, "
            + $"ikActive {medic.GetComponent<ikController1>().ikActive}, command {levelScript.command}, "
            + $"flagz {levelScript.flagz}, kinematic {level.GetComponent<Rigidbody>().isKinematic}";
    }

    /// <summary>Sets the leading KEY=N words in PlayerPrefs, loads the level and plays the rest, printing a line after each.</summary>
    public static int Run(string[] args)
    {
        int next = 0;
        for (; next < args.Length; next++)
        {
            var pair = args[next].Split('=');
            // Stops at the first word that is not KEY=N for a known key and an int. For example,
            // LevelNo=3 zone:Ring sets LevelNo and then plays zone:Ring.
            if (pair.Length != 2 || !Keys.Contains(pair[0]) || !int.TryParse(pair[1], out int value)) break;
            PlayerPrefs.SetInt(pair[0], value);
        }
        // The scene is built only after PlayerPrefs is set, since its constructor loads the level
        // named there.
        var scene = new Scene();
        Console.WriteLine("load: " + scene);
        Console.WriteLine("shown: " + scene.Children());
        for (; next < args.Length; next++)
        {
            // At the first bad word Run prints the usage and returns 2. Lines already printed for
            // earlier words stay.
            if (!scene.Play(args[next]))
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            Console.WriteLine(args[next] + ": " + scene);
        }
        return 0;
    }
}
