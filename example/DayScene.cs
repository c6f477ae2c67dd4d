/*
 * Builds a whole day's scene from the game's components, filling their serialized fields by name,
 * and then acts as that scene's animation clips by watching animators and sending messages when
 * clip events fall due. NewGame empties the engine's world, puts back the game's static fields and
 * remakes the task assets that every day shares. The constructor, also reached through the
 * sceneLoaded hook, builds managers, player, areas, overlays and the day's own objects in that
 * order, because each later step takes objects made by an earlier one. Step advances the engine
 * one frame and then runs Clips for the current scene, and Run, Tap, Click and Drag are all built
 * on Step. Event records clip events that Clips later turns into timed sends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Person = DialogueCharacter.Person;

/// <summary>
/// Builds a day's scene from the game's classes on the engine stand-in, setting serialized fields
/// as the scene file would, with blank placeholder art. It also plays the part of the scene's
/// animation clips, sending their events by name when they would fire.
/// </summary>
public class DayScene
{
    /// <summary>
    /// The floor objects are put on this layer, and the player's ground mask is 1 &lt;&lt; 8 = 256.
    /// </summary>
    public const int GroundLayer = 8;
    /// <summary>
    /// Rats are put on this layer, and the Attack's enemy mask is 1 &lt;&lt; 9 = 512, so a swing
    /// only looks for objects on it.
    /// </summary>
    public const int EnemyLayer = 9;

    /// <summary>
    /// References to the objects the build makes, public so that code driving the scene can reach
    /// and inspect them. Each one is filled by the build step that creates it.
    /// </summary>
    public GameObject player, itemPos, aikaHand, textAboveObj, mainCamera, dayObj, worldItems, menuOverlay, controls;
    public GameObject minigameOverlays, booksOverlay, prayerOverlay, candlesOverlay, bookContainer, game, match;
    public GameObject book, prayer, candlestick, spriteAika, spriteIrena, transition;
    public PlayerController playerController;
    public TextMeshProUGUI textAbove, dialogueName, dialogueText, hintText;
    public TaskListUI taskListUI;
    public GameObject taskContainer;
    /// <summary>
    /// RoomManager's ambience uses indexes up to 23, so this array must keep at least 24 entries.
    /// Managers fills every slot.
    /// </summary>
    public AudioSource[] sources = new AudioSource[25];
    public Light2D lightRooms, lightWindows, lightOutside, lightDefault;
    /// <summary>
    /// One light per room group, in the order of the group names in Managers.
    /// </summary>
    public Light2D[] roomLights;
    public Animator playerAnimator, dayAnimator, transitionAnimator, taskListAnimator;
    public Slider scoreBar;
    /// <summary>
    /// The same array as gameTasks, so changes made during one day are seen on later days until
    /// NewGame remakes it.
    /// </summary>
    public Task[] tasks;

    /// <summary>The scene built last, whose clips Step plays.</summary>
    public static DayScene current;

    /// <summary>
    /// PromptTime is both the KeyEvent's time and the span over which Clips shrinks a prompt's
    /// border. PromptBorderScale is the border's starting scale, so the border reaches zero when
    /// the prompt runs out.
    /// </summary>
    private const float PromptTime = 2f, PromptBorderScale = 2f;
    /// <summary>
    /// Registered events waiting for their clip to start. The delay counts from that start, and
    /// repeat is 0 for an event that fires once.
    /// </summary>
    private readonly List<(Animator animator, string clip, float delay, GameObject target, string method, float repeat)> clipEvents = new List<(Animator, string, float, GameObject, string, float)>();
    /// <summary>
    /// Events with an absolute time. Repeating entries keep their animator and clip so that Clips
    /// can drop them when the clip's bool turns off.
    /// </summary>
    private readonly List<(float at, GameObject target, string method, Animator animator, string clip, float repeat)> dueEvents = new List<(float, GameObject, string, Animator, string, float)>();
    /// <summary>
    /// For each animator, how many of its triggers have already been handled and which state was
    /// last seen playing, so that only new triggers and state changes count as starts.
    /// </summary>
    private readonly Dictionary<Animator, (int triggers, string playing)> seen = new Dictionary<Animator, (int, string)>();
    /// <summary>
    /// Animator and bool pairs that are already on, so a bool that stays true starts its clip only
    /// once.
    /// </summary>
    private readonly HashSet<(Animator, string)> boolsOn = new HashSet<(Animator, string)>();
    /// <summary>
    /// The time each prayer prompt under game was first seen, which its border shrink is measured
    /// from.
    /// </summary>
    private readonly Dictionary<Transform, float> promptsShown = new Dictionary<Transform, float>();
    private GameObject dialogueOverlay, prefabs;
    private Image avatar;
    private RawImage nameBox;
    private Animator dialogueAnimator;
    /// <summary>
    /// The last value of tasksVisible that was acted on, so the task list is filled or emptied only
    /// when that value changes.
    /// </summary>
    private bool tasksShown;

    /// <summary>
    /// Every assignable static field of the game's assembly with its value at the first NewGame. It
    /// is null until then.
    /// </summary>
    private static Dictionary<FieldInfo, object> firstStatics;
    private static Task[] gameTasks;

    static DayScene()
    {
        // Registered once, before DayScene is first used, so every scene that SceneManager loads,
        // including the days the game moves to, is built by Load.
        SceneManager.sceneLoaded += Load;
    }

    /// <summary>
    /// A new game: the engine's world is emptied and the game's static state is as it was before
    /// the first frame.
    /// </summary>
    public static void NewGame()
    {
        // The world is emptied first, so the statics put back below do not meet objects left over
        // from the last game.
        Engine.Reset();
        // The snapshot is taken only on the first call. Later games put back those same first
        // values instead of whatever the last game left behind.
        if (firstStatics == null)
        {
            // Covers public and private static fields of every type in the assembly that holds
            // PlayerController. Constants and readonly fields are left out, since SetValue cannot
            // assign them.
            firstStatics = typeof(PlayerController).Assembly.GetTypes()
                .SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(field => !field.IsInitOnly && !field.IsLiteral).ToDictionary(field => field, field => field.GetValue(null));
        }
        foreach (KeyValuePair<FieldInfo, object> field in firstStatics)
        {
            // Assigns the recorded value back to the static field.
            field.Key.SetValue(null, field.Value);
        }

        // The task assets outlive the scenes of a game; each day's Start clears them.
        gameTasks = Enum.GetValues(typeof(TaskType)).Cast<TaskType>().Select(type => Asset<Task>(type.ToString())).ToArray();
        // Each task's text becomes its asset name, which is the TaskType name, so the task list
        // shows the enum names.
        foreach (Task task in gameTasks)
        {
            task.taskText = task.name;
        }
        // Indexing by the enum's value works only while TaskType's values run 0, 1, 2 and so on in
        // declaration order, matching the array that GetValues produced. Tasks not listed here
        // keep Task's own default requiredAmount.
        gameTasks[(int)TaskType.Day1KillRats].requiredAmount = 2;
        gameTasks[(int)TaskType.LightFireplaces].requiredAmount = 2;
        gameTasks[(int)TaskType.LitCandles].requiredAmount = 1;
        gameTasks[(int)TaskType.Day3CollectHellebores].requiredAmount = 5;
    }

    /// <summary>
    /// Builds the scene "Day" + day. Day 1 plays its intro only when asked, as the start does.
    /// </summary>
    public DayScene(int day, bool intro = false)
    {
        // The project's script execution order: what opens an overlay or pauses the game reads
        // its keys before the overlays do.
        Engine.executionOrder[typeof(Interactable)] = -1;
        // Types missing from the table presumably keep the engine's default order. Only these two
        // run early.
        Engine.executionOrder[typeof(CanvasManager)] = -1;
        // The scene must be active before anything is made, so new objects belong to this day.
        SceneManager.SetActiveScene("Day" + day);
        // Step only plays the clips of current, so building a new day takes clip playback away
        // from the previous one.
        current = this;
        // The order matters. Managers makes the DayManager, WorldItems and prefabs that the rest
        // need. Player needs the text and dialogue objects. Overlays needs mainCamera and prefabs.
        // The day's objects need the overlays and the match.
        Managers();
        Player();
        Areas();
        Overlays();

        // DayManager is found by name and was made in Managers. The day object is its child at the
        // origin.
        dayObj = Make("Day" + day, new Vector3(0, 0, 0), GameObject.Find("DayManager"));
        // Every day's clip events are registered on this animator.
        dayAnimator = dayObj.AddComponent<Animator>();
        // Day 1 gets its own hand-built objects. Any other day gets its script by name, and its
        // fields are filled by type through reflection.
        if (day == 1)
        {
            Day1(intro);
        }
        else
        {
            // Needs a class named "Day" plus the number in the assembly named Game. For example,
            // day 4 looks up "Day4, Game".
            Component dayScript = dayObj.AddComponent(Type.GetType("Day" + day + ", Game"));
            // Only private instance fields are walked below, so this animator field is set by name
            // here.
            Set(dayScript, ("animator", dayAnimator));
            // The day's story objects stand as placeholders; its dialogues say one line each.
            foreach (FieldInfo field in dayScript.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                // A GameObject field gets a new inactive child of the day object, except "cross".
                // That one becomes an active pickable named Cross at (0, 0.8).
                if (field.FieldType == typeof(GameObject))
                {
                    GameObject placeholder = field.Name == "cross" ? Pickable("Cross", new Vector3(0, 0.8f, 0)) : Make(field.Name, new Vector3(0, 0.8f, 0), dayObj);
                    // Only the cross is left active. Every other story object waits for the day's
                    // script to show it.
                    placeholder.SetActive(field.Name == "cross");
                    field.SetValue(dayScript, placeholder);
                }
                else if (field.FieldType == typeof(GameObject[]))
                {
                    // An array field gets two children, the field name plus "1" at x 1 and the
                    // field name plus "2" at x 2. For a field named "nuns", that gives nuns1 and
                    // nuns2.
                    field.SetValue(dayScript, new[] { Make(field.Name + "1", new Vector3(1, 0.8f, 0), dayObj), Make(field.Name + "2", new Vector3(2, 0.8f, 0), dayObj) });
                }
                else if (field.FieldType == typeof(Interactable))
                {
                    // The day's own prayer, started by its script, stands by the prayer overlay.
                    field.SetValue(dayScript, Interactable(field.Name, new Vector3(300, -2, 0), global::Interactable.interactionType.Prayer,
                        ("overlay", prayerOverlay), ("cameraPos", prayerOverlay)).GetComponent<Interactable>());
                }
                else if (field.FieldType == typeof(DialogueTrigger))
                {
                    // A DialogueTrigger field gets its own object, with a one-line dialogue by
                    // Person.Unknown whose text is the field name.
                    DialogueTrigger trigger = Make(field.Name, new Vector3(0, 0, 0), dayObj).AddComponent<DialogueTrigger>();
                    trigger.dialogue = Dialogue((Person.Unknown, field.Name));
                    field.SetValue(dayScript, trigger);
                }
            }
            // The day's opening clip shows the player and ends the opening.
            Event(dayAnimator, "", 1f, dayObj, "ShowPlayer");
            // Both opening events go straight into the due list, at 1 s and 2 s after this scene
            // was built.
            Event(dayAnimator, "", 2f, dayObj, "DayStartEnded");
            // The days' story clips: the church cutscene, Vidana going away, the choice, Mavka, the
            // well into the cave and the flashback.
            (string clip, float delay, string method)[] story =
            {
                ("startCutscene", 0.5f, "PlayWalkSound"), ("startCutscene", 1f, "TriggerDialogue"), ("vidanaGoesAway", 0.5f, "DestroyFlowersInVidanaHands"),
                ("vidanaGoesAway", 1f, "DestroyVidana"), ("vidanaGoesAway", 1f, "DialogueAfterVidanaGoesAway"),
                ("chooseAnimation", 1f, "ChooseAnimationEnded"), ("mavkaStart", 0.5f, "ShowMavka"), ("mavkaStart", 1f, "MavkaDialogue"),
                ("toWell", 0.5f, "SetupPlayer"), ("toWell", 1f, "TransitionToWellEnded"), ("startFlashback", 0.5f, "PlayFlashback1Sound"),
                ("startFlashback", 1f, "PlayFlashback2Sound"), ("startFlashback", 1.5f, "DialogueAfterFlashbackTrigger")
            };
            // These are registered on every day after the first. An event only fires if that day's
            // animator sets a trigger or bool, or plays a state, with the clip's name.
            foreach ((string clip, float delay, string method) in story)
            {
                Event(dayAnimator, clip, delay, dayObj, method);
            }
            // Applies to day 7 and every later day. These two events fire once, at 0.5 s and 1 s
            // after the build.
            if (day >= 7)
            {
                // The endings' openings: a woman's laughter on Day 7, and she walks in.
                Event(dayAnimator, "", 0.5f, dayObj, "Laughter");
                Event(dayAnimator, "", 1f, dayObj, "PlayWalkSound");
            }
            // On day 5 the script's caveEntry object is moved to (150, 3), the centre of the Cave
            // trigger made in Areas.
            if (day == 5)
            {
                Engine.Get<GameObject>(dayScript, "caveEntry").transform.position = new Vector3(150, 3, 0);
            }
        }
        // Every day, Day 1 included, sends EndDay 1 s after its startDayEnd clip starts.
        Event(dayAnimator, "startDayEnd", 1f, dayObj, "EndDay");
    }

    /// <summary>
    /// Creates the object with the listed components and gives it a tag.
    /// </summary>
    public static GameObject Make(string name, Vector3 position, GameObject parent = null, string tag = "Untagged", params Type[] components)
    {
        GameObject obj = new GameObject(name, components);
        obj.tag = tag;
        if (parent != null)
        {
            // The parent is set without keeping the world position, and then the world position is
            // assigned, so position is always in world space whatever the parent.
            obj.transform.SetParent(parent.transform, false);
        }
        obj.transform.position = position;
        return obj;
    }

    /// <summary>
    /// Applies the pairs in order by field name through Engine.Set, so a later pair for the same
    /// field wins. Returns the component so that calls can be chained.
    /// </summary>
    public static T Set<T>(T component, params (string field, object value)[] fields)
    {
        foreach ((string field, object value) in fields)
        {
            Engine.Set(component, field, value);
        }
        return component;
    }

    public static T Add<T>(GameObject obj, params (string field, object value)[] fields) where T : Component
    {
        // Adds the component to obj, then fills its fields through Set.
        return Set(obj.AddComponent<T>(), fields);
    }

    public static T Asset<T>(string name) where T : UnityEngine.Object, new()
    {
        // An asset object that only has its name set, used wherever a field needs a clip, sprite,
        // material or task.
        return new T { name = name };
    }

    public static GameObject Trigger(string name, string tag, Vector3 center, Vector2 size, GameObject parent = null)
    {
        // An object tagged as given, centred on center, with a box trigger of the given size.
        GameObject trigger = Make(name, center, parent, tag);
        Add<BoxCollider2D>(trigger, ("size", size), ("isTrigger", true));
        return trigger;
    }

    public static Dialogue Dialogue(params (Person person, string line)[] lines)
    {
        // A Dialogue asset whose lines are added in the order given, each with its speaker.
        Dialogue dialogue = ScriptableObject.CreateInstance<Dialogue>();
        foreach ((Person person, string line) in lines)
        {
            dialogue.dialogueCharacters.Add(new DialogueCharacter { person = person, line = line });
        }
        return dialogue;
    }

    public static UnityEvent EventOf(Component component, string field)
    {
        // Reads a UnityEvent field by name so that listeners can be added to it, as Day1 does with
        // OnPlayerEnter.
        return Engine.Get<UnityEvent>(component, field);
    }

    /// <summary>
    /// When the clip starts (its trigger is set, its bool turns on or its state is played), it
    /// sends the method after the delay, and with a repeat again every repeat seconds while its
    /// bool stays on; an empty clip fires once from the scene's start.
    /// </summary>
    public void Event(Animator animator, string clip, float delay, GameObject target, string method, float repeat = 0)
    {
        // An empty clip skips the clip watch and is timed from now. For example, at Time.time 0
        // with delay 2, it is sent by the first Clips call at which Time.time reaches 2 − 1e-4.
        if (clip == "")
        {
            dueEvents.Add((Time.time + delay, target, method, animator, clip, repeat));
        }
        else
        {
            // A named clip waits in clipEvents until Clips sees that clip start on this animator.
            clipEvents.Add((animator, clip, delay, target, method, repeat));
        }
    }

    /// <summary>
    /// Builds the scene that the game loads, as the engine loads a scene file: "DayN" is that
    /// day's scene, an end screen holds its button, and MainMenu has no script of this project.
    /// </summary>
    private static void Load(Scene scene)
    {
        // The day number is the last character's digit, so "Day7" gives 7. A name like "Day10"
        // would give 0.
        if (scene.name.StartsWith("Day"))
        {
            // The constructor makes itself current, so later calls to Step drive the new day.
            new DayScene(scene.name.Last() - '0');
        }
        else if (scene.name.StartsWith("EndScreen"))
        {
            // An end screen is a canvas with a button object carrying EndScreenUI.
            GameObject endScreen = Make(scene.name, new Vector3(0, 0, 0), null, "Untagged", typeof(RectTransform), typeof(Canvas));
            Make("MainMenuButton", new Vector3(0, 0, 0), endScreen, "Untagged", typeof(RectTransform)).AddComponent<EndScreenUI>();
            // With no current scene, Step only advances the engine and no clip events fire.
            current = null;
        }
    }

    public void Step()
    {
        // The engine frame runs first, so triggers, bools and states changed during that frame are
        // seen by Clips in the same step.
        Engine.Step();
        // Uses current, not this. After a scene change, stepping the old object drives the newly
        // loaded scene's clips.
        current?.Clips();
    }

    public void Run(float seconds)
    {
        // Runs sixty steps per second of the argument. For example, 1.5 gives 90 steps and 0.1
        // gives 6.
        for (int i = 0; i < Math.Round(seconds * 60); i++)
        {
            Step();
        }
    }

    /// <summary>Presses a key for one frame and releases it.</summary>
    public void Tap(KeyCode key)
    {
        // The key is held for exactly one step and released for one step, so code that reads a
        // press and code that reads a release each get a frame.
        Input.SetKey(key, true);
        Step();
        Input.SetKey(key, false);
        Step();
    }

    /// <summary>Clicks the mouse at a point of the world.</summary>
    public void Click(Vector3 worldPoint)
    {
        // The world point is turned into screen coordinates through the main camera, so a Camera
        // must be tagged MainCamera.
        Input.mousePosition = Camera.main.WorldToScreenPoint(worldPoint);
        Input.SetMouseButton(0, true);
        Step();
        Input.SetMouseButton(0, false);
        Step();
    }

    /// <summary>Drags with the mouse from one point of the world to another and lets go.</summary>
    public void Drag(Vector3 from, Vector3 to)
    {
        // The pointer is placed before the button goes down, moves to the target one step later
        // while still held, and is released there.
        Input.mousePosition = Camera.main.WorldToScreenPoint(from);
        Input.SetMouseButton(0, true);
        Step();
        Input.mousePosition = Camera.main.WorldToScreenPoint(to);
        Step();
        Input.SetMouseButton(0, false);
        // After the release, six more steps let the result play out.
        Run(0.1f);
    }

    /// <summary>The lines of the task list on screen, an underlined one marked with "_".</summary>
    public string[] TaskLines()
    {
        // Children whose objects have been destroyed test false and are skipped. Each remaining
        // child's first text is read, so "Pray" in underline reads "Pray_".
        return taskContainer.transform.Cast<Transform>().Where(t => t.gameObject)
            .Select(t => t.gameObject.GetComponentInChildren<TextMeshProUGUI>())
            .Select(text => text.text + (text.fontStyle == FontStyles.Underline ? "_" : "")).ToArray();
    }

    /// <summary>
    /// The clips: the task list fills when its show clip plays and empties when it has hidden;
    /// each prayer prompt's border shrinks from the prefab's scale to nothing over the prompt's
    /// time; the events of every clip that starts are sent when due.
    /// </summary>
    private void Clips()
    {
        // When tasksVisible turns true, the list receives UpdateTasks, and when it turns false,
        // DestroyTasks, once per change.
        if (taskListAnimator && taskListAnimator.GetBool("tasksVisible") != tasksShown)
        {
            tasksShown = !tasksShown;
            taskListUI.gameObject.SendMessage(tasksShown ? "UpdateTasks" : "DestroyTasks");
        }

        // Every child of game is treated as a prayer prompt and must carry a KeyEvent.
        foreach (Transform prompt in game.transform)
        {
            // The first time a prompt is seen, its start time is recorded, and later frames read
            // it back.
            float shown = promptsShown.TryGetValue(prompt, out float at) ? at : promptsShown[prompt] = Time.time;
            // A linear shrink clamped at zero. For example, 0.5 s after being shown the scale is 2
            // × (1 − 0.25) = 1.5, and from 2 s onward it is 0.
            float scale = PromptBorderScale * Math.Max(0, 1 - (Time.time - shown) / PromptTime);
            prompt.GetComponent<KeyEvent>().circleBorder.transform.localScale = new Vector3(scale, scale, 1);
        }

        // The clip starts detected this frame, as pairs of animator and clip name.
        List<(Animator, string)> started = new List<(Animator, string)>();
        // Only animators that have registered events are watched. Destroyed ones test false and
        // are skipped.
        foreach (Animator animator in clipEvents.Select(e => e.animator).Distinct().Where(a => a).ToArray())
        {
            (int triggers, string playing) before = seen.TryGetValue(animator, out var last) ? last : (0, "");
            // Triggers beyond the count handled last time are new starts. If the count was 3 and
            // is now 5, the last two count, each once.
            started.AddRange(animator.triggers.Skip(before.triggers).Select(trigger => (animator, trigger)));
            // A change in the playing state counts as that state's clip starting.
            if (animator.playing != before.playing)
            {
                started.Add((animator, animator.playing));
            }
            seen[animator] = (animator.triggers.Count, animator.playing);
        }
        // Every registered clip name is also read as a bool on its animator, whether or not it was
        // ever set as one.
        foreach ((Animator animator, string clip) in clipEvents.Select(e => (e.animator, e.clip)).Distinct().ToArray())
        {
            // A bool that is off, or an animator that is gone, drops that clip's repeating due
            // events. This is why a repeat lasts only while its bool stays true.
            if (!animator || !animator.GetBool(clip))
            {
                // The clip stops, and its repeat with it.
                boolsOn.Remove((animator, clip));
                dueEvents.RemoveAll(due => due.animator == animator && due.clip == clip && due.repeat > 0);
            }
            else if (boolsOn.Add((animator, clip)))
            {
                started.Add((animator, clip));
            }
        }
        foreach ((Animator animator, string clip, float delay, GameObject target, string method, float repeat) in clipEvents.ToArray())
        {
            // Each event of a started clip is scheduled at now plus its delay. A clip started
            // twice in one frame, for example by two triggers, schedules each of its events twice.
            dueEvents.AddRange(started.Where(s => s == (animator, clip)).Select(s => (Time.time + delay, target, method, animator, clip, repeat)));
        }

        // The loop walks a copy, because due entries are removed and repeats are added while it
        // runs.
        foreach ((float at, GameObject target, string method, Animator animator, string clip, float repeat) due in dueEvents.ToArray())
        {
            // The small tolerance lets an event fire on the frame its time is reached, even when
            // the accumulated float time falls just short.
            if (Time.time >= due.at - 1e-4f)
            {
                dueEvents.Remove(due);
                // The event is removed even when its target is destroyed, and nothing is sent
                // then.
                if (due.target)
                {
                    due.target.SendMessage(due.method);
                    if (due.repeat > 0)
                    {
                        // The next time counts from the due time, not from now, so spacing stays
                        // even. A walk starting at t gives steps at t + 0.25, t + 0.75, t + 1.25
                        // and so on. The new entry is not reached again in this pass.
                        dueEvents.Add((due.at + due.repeat, due.target, due.method, due.animator, due.clip, due.repeat));
                    }
                }
            }
        }
    }

    private void Managers()
    {
        // Made first but given its component last, once every overlay it holds exists.
        GameObject canvasManager = Make("CanvasManager", new Vector3(0, 0, 0));
        dialogueOverlay = Make("DialogueOverlay", new Vector3(0, 0, 0), null, "Untagged", typeof(RectTransform), typeof(Canvas));
        dialogueAnimator = dialogueOverlay.AddComponent<Animator>();
        // Dialogue starts hidden, and the dialogue system shows it when needed.
        dialogueOverlay.SetActive(false);
        avatar = Add<Image>(Make("Avatar", new Vector3(0, 0, 0), dialogueOverlay, "Untagged", typeof(RectTransform)));
        avatar.rectTransform.anchoredPosition = new Vector2(-300, -100);
        nameBox = Add<RawImage>(Make("NameBox", new Vector3(0, 0, 0), dialogueOverlay, "Untagged", typeof(RectTransform)));
        nameBox.rectTransform.anchoredPosition = new Vector2(-200, -60);
        dialogueName = Add<TextMeshProUGUI>(Make("Name", new Vector3(0, 0, 0), dialogueOverlay, "Untagged", typeof(RectTransform)));
        dialogueText = Add<TextMeshProUGUI>(Make("Text", new Vector3(0, 0, 0), dialogueOverlay, "Untagged", typeof(RectTransform)));
        dialogueText.rectTransform.anchoredPosition = new Vector2(-150, -120);
        dialogueText.rectTransform.sizeDelta = new Vector2(400, 80);

        GameObject tasksOverlay = Make("TasksOverlay", new Vector3(0, 0, 0), null, "Untagged", typeof(RectTransform), typeof(Canvas));
        taskListAnimator = tasksOverlay.AddComponent<Animator>();
        taskContainer = Make("TaskContainer", new Vector3(0, 0, 0), tasksOverlay, "Untagged", typeof(RectTransform));
        prefabs = Make("Prefabs", new Vector3(0, 0, 0));
        // The prefabs holder is inactive, so the task and key prefabs under it do not run.
        prefabs.SetActive(false);
        GameObject taskPrefab = Make("Task", new Vector3(0, 0, 0), prefabs, "Untagged", typeof(RectTransform));
        Add<TextMeshProUGUI>(Make("TaskText", new Vector3(0, 0, 0), taskPrefab, "Untagged", typeof(RectTransform)));
        // TaskListUI copies taskPrefab into taskContainer, and TaskLines reads those copies back.
        taskListUI = Add<TaskListUI>(tasksOverlay, ("animatorTaskList", taskListAnimator), ("taskContainer", taskContainer), ("taskPrefab", taskPrefab));
        GameObject taskHint = Make("TaskHint", new Vector3(0, 0, 0), tasksOverlay, "Untagged", typeof(RectTransform));
        hintText = Add<TextMeshProUGUI>(taskHint);
        // The hint text is kept in hintText so that it can be read from outside.
        TaskHintUI taskHintUI = Add<TaskHintUI>(taskHint, ("animatorTaskHint", taskHint.AddComponent<Animator>()), ("taskHintText", hintText));

        // The shared assets that NewGame made, so this NewGame must run before the first day is
        // built.
        tasks = gameTasks;
        Add<TaskManager>(Make("TaskManager", new Vector3(0, 0, 0)), ("tasks", tasks), ("taskHintUI", taskHintUI));

        menuOverlay = Make("MenuOverlay", new Vector3(0, 0, 0), null, "Untagged", typeof(RectTransform), typeof(Canvas));
        // The menu and its controls window both start hidden.
        menuOverlay.SetActive(false);
        controls = Make("Controls", new Vector3(0, 0, 0), menuOverlay, "Untagged", typeof(RectTransform));
        controls.SetActive(false);
        Add<MenuUI>(menuOverlay, ("controlsWindow", controls));

        GameObject textAboveCanvas = Make("TextAboveCanvas", new Vector3(0, 0, 0), null, "Untagged", typeof(RectTransform), typeof(Canvas));
        textAboveObj = Make("TextAbove", new Vector3(0, 0, 0), textAboveCanvas, "Untagged", typeof(RectTransform));
        textAbove = Add<TextMeshProUGUI>(textAboveObj);
        // The text above objects starts hidden and is the one passed to PlayerController.
        textAboveObj.SetActive(false);

        Add<CanvasManager>(canvasManager, ("animator", canvasManager.AddComponent<Animator>()), ("dialogueOverlay", dialogueOverlay),
            ("tasksOverlay", tasksOverlay), ("menuOverlay", menuOverlay), ("textAbove", textAboveCanvas));

        GameObject audio = Make("AudioManager", new Vector3(0, 0, 0));
        for (int i = 0; i < sources.Length; i++)
        {
            // One child object per source, indexes 0 to 24.
            sources[i] = Make("Source" + i, new Vector3(0, 0, 0), audio).AddComponent<AudioSource>();
        }
        AudioManager audioManager = Add<AudioManager>(audio, ("soundsSource", sources));
        // Every public AudioClip field gets a clip named after the field.
        foreach (FieldInfo field in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            field.SetValue(audioManager, Asset<AudioClip>(field.Name));
        }
        foreach (string walk in new[] { "walk", "walkSnow", "walkCave" })
        {
            // Each footstep set gets three clips, for example walkSnow1 to walkSnow3.
            Engine.Set(audioManager, walk, Enumerable.Range(1, 3).Select(i => Asset<AudioClip>(walk + i)).ToArray());
        }

        GameObject lightObj = Make("Light", new Vector3(0, 0, 0));
        lightRooms = Make("GlobalLightRooms", new Vector3(0, 0, 0), lightObj).AddComponent<Light2D>();
        lightWindows = Make("GlobalLightWindows", new Vector3(0, 0, 0), lightObj).AddComponent<Light2D>();
        lightOutside = Make("GlobalLightOutside", new Vector3(0, 0, 0), lightObj).AddComponent<Light2D>();
        lightDefault = Make("GlobalLightDefault", new Vector3(0, 0, 0), lightObj).AddComponent<Light2D>();
        foreach (string layer in new[] { "Player", "ObjectBehind", "ObjectInFront" })
        {
            // Only the room light is given these three sorting layers.
            lightRooms.AddTargetSortingLayer(layer);
        }
        string[] groups = { "aikaRoomLights", "churchLights", "friedrichRoomLights", "corridorLights", "secondFloorLights" };
        roomLights = new Light2D[groups.Length];
        GlobalLight globalLight = Add<GlobalLight>(lightObj, ("globalLightRooms", lightRooms), ("globalLightWindows", lightWindows),
            ("globalLightOutside", lightOutside), ("globalLightDefault", lightDefault));
        for (int i = 0; i < groups.Length; i++)
        {
            GameObject group = Make(groups[i], new Vector3(0, 0, 0), lightObj);
            Engine.Set(globalLight, groups[i], group);
            // Each group holds one room light tagged "Light".
            GameObject roomLight = Make("RoomLight", new Vector3(0, 0, 0), group, "Light");
            roomLights[i] = roomLight.AddComponent<Light2D>();
            // Each room light's intensity and colour are set for the four times of day.
            Add<LightSettings>(roomLight, ("nightIntensity", 1f), ("afternoonIntensity", 0.5f), ("dayIntensity", 0f), ("eveningIntensity", 0.8f),
                ("nightColor", new Color(1f, 0.6f, 0.3f, 1)), ("afternoonColor", new Color(1f, 0.8f, 0.6f, 1)),
                ("dayColor", Color.white), ("eveningColor", new Color(1f, 0.7f, 0.4f, 1)));
        }

        // The day starts at time 9, with per-period intensity and colour values for GlobalLight.
        Add<DayManager>(Make("DayManager", new Vector3(0, 0, 0)), ("startTime", 9f), ("globalLight", globalLight),
            ("nightTimeLightIntensity", new Vector3(0.1f, 0.05f, 0.2f)), ("afternoonTimeLightIntensity", new Vector3(0.6f, 0.6f, 0.7f)),
            ("dayTimeLightIntensity", new Vector3(1f, 1f, 1f)), ("eveningTimeLightIntensity", new Vector3(0.5f, 0.4f, 0.5f)),
            ("nightTimeLightColor", new Color(0.3f, 0.3f, 0.6f, 1)), ("afternoonTimeLightColor", new Color(1f, 0.9f, 0.8f, 1)),
            ("dayTimeLightColor", Color.white), ("eveningTimeLightColor", new Color(1f, 0.6f, 0.4f, 1)));

        transition = Make("Transition", new Vector3(0, 0, 0));
        transitionAnimator = transition.AddComponent<Animator>();
        Add<TransitionAnimator>(transition, ("animator", transitionAnimator));
        // The transition moves the player halfway and gives back movement at its end.
        Event(transitionAnimator, "teleportTransition", 0.5f, transition, "TeleportPlayer");
        Event(transitionAnimator, "teleportTransition", 1f, transition, "TeleportPlayerFinished");

        // Made only when no EndingScore is found, so the scene never gets a second one.
        if (UnityEngine.Object.FindFirstObjectByType<EndingScore>() == null)
        {
            Make("EndingScore", new Vector3(0, 0, 0)).AddComponent<EndingScore>();
        }
        // Pickable finds this parent by its tag, so pickables can only be made after Managers.
        worldItems = Make("WorldItems", new Vector3(0, 0, 0), null, "WorldItems");
    }

    private void Player()
    {
        // Starts at y 0.8, with the floor's top at y 0 beneath.
        player = Make("Player", new Vector3(0, 0.8f, 0), null, "Player");
        player.AddComponent<SpriteRenderer>();
        Add<Rigidbody2D>(player, ("gravityScale", 1f));
        Add<CapsuleCollider2D>(player, ("size", new Vector2(0.6f, 1.6f)));
        playerAnimator = player.AddComponent<Animator>();
        // The item slot and hand are the player's children, a little ahead of it.
        itemPos = Make("ItemPos", new Vector3(0.4f, 0.8f, 0), player);
        aikaHand = Make("AikaHand", new Vector3(0.3f, 0.8f, 0), player);
        aikaHand.AddComponent<SpriteRenderer>();
        // The hand starts hidden.
        aikaHand.SetActive(false);

        GameObject roomManager = Make("RoomManager", new Vector3(0, 0, 0));
        // Each area names the audio sources it plays, by index into sources.
        Add<RoomManager>(roomManager, ("areas", new[]
        {
            new AreaAmbience { areaName = "AikaRoom", soundsSourceIndexes = new[] { 6 } },
            new AreaAmbience { areaName = "Corridor", soundsSourceIndexes = new[] { 6, 4 } },
            new AreaAmbience { areaName = "Courtyard", soundsSourceIndexes = new[] { 2, 3 } },
            new AreaAmbience { areaName = "Cave", soundsSourceIndexes = new[] { 23 } }
        }));
        // The same indexes the areas use start muted.
        foreach (int ambience in new[] { 2, 3, 4, 6, 23 })
        {
            sources[ambience].mute = true;
        }

        // The ground mask is 256 so that only GroundLayer counts as ground. The text fields come
        // from Managers.
        playerController = Add<PlayerController>(player, ("groundLayer", (LayerMask)(1 << GroundLayer)), ("speedInside", 3f),
            ("speedOutside", 4f), ("sprintMultiplier", 1.5f), ("jumpForce", 4f), ("coyoteTime", 0.1f), ("aikaHand", aikaHand),
            ("itemPos", itemPos), ("animator", playerAnimator), ("roomManagerObj", roomManager), ("textAbove", textAbove),
            ("textAboveObj", textAboveObj), ("noFriction", Asset<PhysicsMaterial2D>("NoFriction")));
        // The swing looks for enemies on layer 9, offset 0.8 in front of the player.
        Add<Attack>(player, ("attackRange", new Vector2(1f, 1f)), ("attackDamage", 1), ("enemyLayer", (LayerMask)(1 << EnemyLayer)),
            ("colliderOffset", new Vector3(0.8f, 0, 0)), ("animator", playerAnimator));
        // The swing hits at its middle frame; the walk clip steps twice a second.
        Event(playerAnimator, "isAttacking", 0.2f, player, "DealDamage");
        // Walking sends PlayWalkSound 0.25 s after isWalking turns on, then every 0.5 s until it
        // turns off.
        Event(playerAnimator, "isWalking", 0.25f, player, "PlayWalkSound", 0.5f);

        // Placed at z −10 so that it looks at the z 0 plane, and tagged MainCamera for
        // Camera.main.
        mainCamera = Make("Main Camera", new Vector3(0, 2, -10), null, "MainCamera");
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<UnityEngine.Rendering.Universal.PixelPerfectCamera>();
        Add<CameraController>(mainCamera, ("player", player), ("lerpSpeedInside", 2f), ("lerpSpeedOutside", 2f),
            ("lerpSpeedInteractable", 2f), ("animator", mainCamera.AddComponent<Animator>()));
        // One sprite per Person name, in the enum's order.
        Sprite[] avatarSprites = Enum.GetNames(typeof(Person)).Select(Asset<Sprite>).ToArray();
        // The dialogue manager sits on the dialogue overlay and uses the texts and avatar made in
        // Managers.
        Add<DialogueManager>(dialogueOverlay, ("characterAvatar", avatar), ("characterName", dialogueName), ("nameBox", nameBox),
            ("dialogueText", dialogueText), ("typingSpeedDefault", 0.05f), ("typingSpeedFast", 0.01f), ("player", player),
            ("mainCamera", mainCamera), ("animator", dialogueAnimator), ("taskListUI", taskListUI), ("avatarSprites", avatarSprites));
    }

    /// <summary>
    /// The convent: Aika's room and the corridor inside the building, the courtyard outside,
    /// the floor on the ground layer, walls at both ends of her room, and the cave.
    /// </summary>
    private void Areas()
    {
        // Spans x −20 to 40, covering both rooms.
        Trigger("Building", "Building", new Vector3(10, 2, 0), new Vector2(60, 8));
        // Spans x −8 to 8, just inside the walls at ±8.5.
        Trigger("AikaRoom", "Room", new Vector3(0, 2, 0), new Vector2(16, 6));
        // Spans x 12 to 40.
        Trigger("Corridor", "Room", new Vector3(26, 2, 0), new Vector2(28, 6));
        // Spans x 40 to 100.
        Trigger("Courtyard", "Outside", new Vector3(70, 3, 0), new Vector2(60, 10));
        GameObject floor = Make("Floor", new Vector3(40, -0.5f, 0));
        // The floor runs from x −20 to 100, with its top at y 0.
        floor.layer = GroundLayer;
        Add<BoxCollider2D>(floor, ("size", new Vector2(120, 1)));
        foreach (float x in new[] { -8.5f, 8.5f })
        {
            // Each wall is 1 wide and 6 tall, tagged "Walls".
            Add<BoxCollider2D>(Make("Wall", new Vector3(x, 2, 0), null, "Walls"), ("size", new Vector2(1, 6)));
        }
        // The cave below the well, with the ground that ends a fall into it.
        Trigger("Cave", "Cave", new Vector3(150, 3, 0), new Vector2(20, 8));
        // A thin trigger tagged "Ground" just above the cave floor, which spans x 140 to 160.
        Trigger("CaveGround", "Ground", new Vector3(150, 0.1f, 0), new Vector2(20, 0.4f));
        GameObject caveFloor = Make("CaveFloor", new Vector3(150, -0.5f, 0));
        // Ground layer, so the player can stand in the cave.
        caveFloor.layer = GroundLayer;
        Add<BoxCollider2D>(caveFloor, ("size", new Vector2(20, 1)));
    }

    /// <summary>
    /// The minigame overlays stand apart in the world, where the camera moves to show them.
    /// </summary>
    private void Overlays()
    {
        minigameOverlays = Make("MinigameOverlays", new Vector3(0, 0, 0));
        minigameOverlays.AddComponent<MinigameOverlays>();

        // Each overlay sits far along x (200, 300, 400), away from the rooms.
        booksOverlay = Make("BooksOverlay", new Vector3(200, 2, 0), minigameOverlays);
        bookContainer = Make("BookContainer", new Vector3(200, 2, 0), booksOverlay);
        GameObject shelf = Make("Shelf", new Vector3(200, 4, 0), booksOverlay);
        // The table that the books stand on, and where a book let go outside its slot comes to rest.
        Add<BoxCollider2D>(Make("Table", new Vector3(200, 0.1f, 0), booksOverlay), ("size", new Vector2(12, 1)));
        // Made outside the books overlay, so it stays active while the overlay is hidden.
        GameObject bookshelfIncompleted = Make("BookshelfIncompleted", new Vector3(220, 2, 0));
        for (int i = 1; i <= 5; i++)
        {
            // Five slots and books for i = 1 to 5, at x = 196 + 1.5i: 197.5, 199, 200.5, 202 and
            // 203.5. Each slot is at y 4 on the shelf, and its book starts below at y 1.
            Add<BoxCollider2D>(Make("Books" + i + "Place", new Vector3(196 + i * 1.5f, 4, 0), shelf), ("size", new Vector2(0.5f, 1f)), ("isTrigger", true));
            GameObject bookObj = Make("Books" + i, new Vector3(196 + i * 1.5f, 1, 0), bookContainer);
            bookObj.AddComponent<SpriteRenderer>();
            bookObj.AddComponent<Rigidbody2D>();
            // Book types 0 to 4 follow the loop's order.
            Add<Book>(bookObj, ("book", (Book.bookType)(i - 1)), ("bookCol", Add<BoxCollider2D>(bookObj, ("size", new Vector2(0.4f, 0.8f)))));
        }
        // The same container is given to both the books and bookContainer fields.
        Add<InteractionBookshelf>(booksOverlay, ("books", bookContainer), ("bookshelfIncompleted", bookshelfIncompleted),
            ("mainCamera", mainCamera), ("bookContainer", bookContainer));
        booksOverlay.SetActive(false);

        prayerOverlay = Make("PrayerOverlay", new Vector3(300, 2, 0), minigameOverlays);
        Add<BoxCollider2D>(prayerOverlay, ("size", new Vector2(6, 3)), ("isTrigger", true));
        // The prayer's key prompts appear as children of game, which Clips reads.
        game = Make("Game", new Vector3(300, 2, 0), prayerOverlay);
        scoreBar = Make("ScoreBar", new Vector3(0, 0, 0), prayerOverlay, "Untagged", typeof(RectTransform)).AddComponent<Slider>();
        // J, K and L prompts are built under the inactive prefabs holder.
        GameObject[] keys = new[] { "J", "K", "L" }.Select(character =>
        {
            GameObject key = Make("Key" + character, new Vector3(0, 0, 0), prefabs);
            key.AddComponent<SpriteRenderer>();
            GameObject border = Make("CircleBorder", new Vector3(0, 0, 0), key);
            border.transform.localScale = new Vector3(PromptBorderScale, PromptBorderScale, 1);
            // The prompt's time equals the border shrink time in Clips.
            Add<KeyEvent>(key, ("circleBorder", border), ("time", PromptTime), ("character", character));
            return key;
        }).ToArray();
        // The prayer needs a score of 3, with prompts every 1.2 s.
        Add<InteractionPrayer>(prayerOverlay, ("mainCamera", mainCamera), ("game", game), ("slider", scoreBar), ("target", 3),
            ("spawnInterval", 1.2f), ("waitTime", 2f), ("key1", keys[0]), ("key2", keys[1]), ("key3", keys[2]));
        prayerOverlay.SetActive(false);

        candlesOverlay = Make("CandlesOverlay", new Vector3(400, 2, 0), minigameOverlays);
        Add<InteractionCandles>(candlesOverlay, ("mainCamera", mainCamera));
        Add<BoxCollider2D>(Make("MatchBox", new Vector3(398, 1, 0), candlesOverlay), ("size", new Vector2(1, 0.5f)), ("isTrigger", true));
        // Three candles at x 401, 402 and 403, each with an inactive flame 0.6 above.
        for (int i = 0; i < 3; i++)
        {
            GameObject candle = Make("Candle", new Vector3(401 + i, 3, 0), candlesOverlay);
            Add<BoxCollider2D>(candle, ("size", new Vector2(0.3f, 1f)), ("isTrigger", true));
            Make("Flame", new Vector3(401 + i, 3.6f, 0), candle).SetActive(false);
        }
        match = Make("Match", new Vector3(396, 1, 0), candlesOverlay);
        match.AddComponent<SpriteRenderer>();
        // Kinematic, so gravity does not move it.
        Add<Rigidbody2D>(match, ("bodyType", RigidbodyType2D.Kinematic));
        Add<BoxCollider2D>(match, ("size", new Vector2(0.2f, 1f)), ("isTrigger", true));
        // The match's animator is the one whose lighting-up event is registered just below.
        Add<Matches>(match, ("speedNeeded", 0.5f), ("animator", match.AddComponent<Animator>()));
        // The lighting-up clip ends in the burning loop.
        Event(match.GetComponent<Animator>(), "MatchLightingUp", 0.5f, match, "MatchLighting");
        // The candles overlay starts hidden, like the other two.
        candlesOverlay.SetActive(false);
    }

    /// <summary>
    /// A world item that the player can take: child 0 is its outline, and it has its text above.
    /// </summary>
    public static GameObject Pickable(string name, Vector3 position, string text = "Press E to pick up")
    {
        // The item's parent is found by the WorldItems tag, so Managers must have run.
        GameObject item = Make(name, position, GameObject.FindGameObjectWithTag("WorldItems"), "Pickable");
        item.AddComponent<SpriteRenderer>();
        item.AddComponent<Rigidbody2D>();
        // A solid collider to rest on, and a wider trigger that the player's capsule reaches.
        Collider2D[] colliders = { Add<BoxCollider2D>(item, ("size", new Vector2(0.4f, 0.4f))), Add<BoxCollider2D>(item, ("size", new Vector2(1.2f, 1.6f)), ("isTrigger", true)) };
        // Receives both colliders, the solid one first.
        Add<Pickable>(item, ("colliders", colliders), ("dropVelocityForce", new Vector2(1f, 1f)), ("dropTorqueForce", 5f));
        Add<TextAbove>(item, ("objText", text), ("textOffset", new Vector3(0, 0.8f, 0)));
        // The outline is the first child made, which keeps it at index 0. It sits at the item's
        // position and starts hidden.
        GameObject outline = Make("Outline", position, item, "Outline");
        outline.AddComponent<SpriteRenderer>();
        outline.SetActive(false);
        return item;
    }

    /// <summary>
    /// An object that E starts an interaction with: child 0 is its outline, and a DialogueTrigger
    /// sits beside it.
    /// </summary>
    public GameObject Interactable(string name, Vector3 position, Interactable.interactionType interaction, params (string field, object value)[] fields)
    {
        // Tagged "Interactable", with no parent.
        GameObject obj = Make(name, position, null, "Interactable");
        obj.AddComponent<SpriteRenderer>();
        Add<BoxCollider2D>(obj, ("size", new Vector2(1.6f, 1.6f)), ("isTrigger", true));
        Add<TextAbove>(obj, ("objText", "Press E to interact"), ("textOffset", new Vector3(0, 1.2f, 0)));
        // Made before any other child, so it is child 0.
        GameObject outline = Make("Outline", position, obj, "Outline");
        outline.AddComponent<SpriteRenderer>();
        outline.SetActive(false);
        DialogueTrigger dialogueTrigger = obj.AddComponent<DialogueTrigger>();
        // The default camera position is a new object one unit above the interactable.
        Add<Interactable>(obj, ("interaction", interaction), ("player", player), ("mainCamera", mainCamera),
            ("dialogueTrigger", dialogueTrigger), ("cameraPos", Make(name + "CameraPos", position + new Vector3(0, 1, 0))));
        // The extra pairs are set afterwards and override the defaults. Passing ("cameraPos",
        // prayerOverlay) replaces the object made above.
        Set(obj.GetComponent<Interactable>(), fields);
        return obj;
    }

    public GameObject Door(string name, Vector3 position, KeyCode key, GameObject location, string tag = "Door")
    {
        // A 1 by 2 trigger carrying the door and its own DialogueTrigger.
        GameObject door = Trigger(name, tag, position, new Vector2(1f, 2f));
        Add<Door>(door, ("player", player), ("location", location), ("key", key), ("transitionAnimatorObj", transition),
            ("dialogueTrigger", door.AddComponent<DialogueTrigger>()));
        return door;
    }

    public GameObject Rat(string name, Vector3 position)
    {
        GameObject rat = Make(name, position);
        // EnemyLayer is the layer the player's Attack looks for.
        rat.layer = EnemyLayer;
        rat.AddComponent<SpriteRenderer>();
        rat.AddComponent<Rigidbody2D>();
        Add<BoxCollider2D>(rat, ("size", new Vector2(0.6f, 0.4f)));
        // The corpse child starts hidden, and ReplaceCorpse is sent when the death clip ends.
        Make("RatCorpse", position, rat).SetActive(false);
        // Health 2, flipping direction every 2 to 5 s.
        Add<Npc>(rat, ("npcType", Npc.NpcType.Rat), ("player", player), ("health", 2), ("speed", 1f), ("flipTimeMin", 2f),
            ("flipTimeMax", 5f), ("hitColor", Color.red), ("hitColorTime", 0.2f), ("animator", rat.AddComponent<Animator>()));
        // The death clip ends by leaving the corpse.
        Event(rat.GetComponent<Animator>(), "isDead", 1f, rat, "ReplaceCorpse");
        return rat;
    }

    /// <summary>
    /// Day 1's own objects: the placeholders of the intro and its clips, the book she starts
    /// holding, the prayer, the nuns and the triggers that move them.
    /// </summary>
    private void Day1(bool intro)
    {
        // The intro's sprites stand left of the player, who is at x 0.
        spriteAika = Make("SpriteAika", new Vector3(-3, 0.8f, 0));
        spriteAika.AddComponent<SpriteRenderer>();
        spriteIrena = Make("SpriteIrena", new Vector3(-1.5f, 0.8f, 0));
        spriteIrena.AddComponent<SpriteRenderer>();
        Set(spriteIrena.AddComponent<DialogueTrigger>(), ("dialogue", Dialogue((Person.MotherIrena, "Wake up, child."), (Person.Aika, "Yes, Mother."))));
        // This hand is given to Day1, not to the player.
        GameObject introHand = Make("IntroHand", new Vector3(-2.7f, 0.8f, 0));
        // The book starts at the same spot as the sprite.
        book = Pickable("Book", new Vector3(-3, 0.8f, 0));

        // The prayer uses the overlay as its camera position and starts hidden.
        prayer = Interactable("Prayer", new Vector3(5, 0.8f, 0), global::Interactable.interactionType.Prayer, ("overlay", prayerOverlay), ("cameraPos", prayerOverlay));
        prayer.SetActive(false);
        // The prayer overlay needs this object as its prayerObj.
        Engine.Set(prayerOverlay.GetComponent<InteractionPrayer>(), "prayerObj", prayer);

        // The candlestick opens the candles overlay when interacted with.
        candlestick = Interactable("Candle", new Vector3(-6, 0.8f, 0), global::Interactable.interactionType.Candles, ("overlay", candlesOverlay), ("cameraPos", candlesOverlay));
        GameObject flames = Make("Flames", new Vector3(-6, 1.4f, 0), candlestick);
        Make("Flame", new Vector3(-6, 1.4f, 0), flames).AddComponent<SpriteRenderer>();
        flames.SetActive(false);
        GameObject candleLight = Make("CandleLight", new Vector3(-6, 1.4f, 0), candlestick);
        // Its flames and light start off until the candles are lit.
        candleLight.SetActive(false);
        candlestick.AddComponent<Rigidbody2D>();
        // GetComponent returns the first Collider2D, which is the 1.6 trigger from Interactable. A
        // solid 0.4 by 0.8 box is added second.
        Collider2D[] colliders = { candlestick.GetComponent<Collider2D>(), Add<BoxCollider2D>(candlestick, ("size", new Vector2(0.4f, 0.8f))) };
        // The Pickable is disabled from the start, so the candlestick cannot be taken.
        Add<Pickable>(candlestick, ("colliders", colliders)).enabled = false;
        // The match gets the candlestick's Candles component.
        Engine.Set(match.GetComponent<Matches>(), "candlestick", Add<Candles>(candlestick, ("flames", flames), ("candleLight", candleLight)));

        GameObject dinningNuns = Make("DinningNuns", new Vector3(20, 0.8f, 0));
        GameObject churchNuns = Make("ChurchNuns", new Vector3(30, 0.8f, 0));
        churchNuns.SetActive(false);
        GameObject nunsInside = Make("NunsInside", new Vector3(16, 0.8f, 0));
        // The church nuns and the nuns inside start hidden, and only the dining nuns show.
        nunsInside.SetActive(false);

        // Day1's fields are filled with the objects made above and the day animator.
        Day1 day1 = Add<Day1>(dayObj, ("playIntro", intro), ("spriteAika", spriteAika), ("spriteIrena", spriteIrena), ("aikaHand", introHand),
            ("prayer", prayer), ("dinningNuns", dinningNuns), ("churchNuns", churchNuns), ("nunsInside", nunsInside), ("book", book),
            ("animator", dayAnimator));
        // The intro: the glitch, then Irena can be talked to; its end walks her in and ends it.
        Event(dayAnimator, "startIntro", 0.2f, dayObj, "PlayGlitchSound");
        // The intro's events fire when its startIntro and startIntroEnd clips start.
        Event(dayAnimator, "startIntro", 1f, dayObj, "StartDialogue");
        Event(dayAnimator, "startIntroEnd", 0.5f, dayObj, "PlayWalkSound");
        Event(dayAnimator, "startIntroEnd", 1f, dayObj, "DialogueEnded");
        (string name, float x, UnityAction call)[] triggers =
        {
            ("AssignTaskTrigger", 14, day1.AssignTask), ("MoveNunsTrigger", 22, day1.MoveNuns), ("MoveNunsTrigger2", 34, day1.MoveNuns2)
        };
        // Each trigger is 1 by 2, centred at y 1, at x 14, 22 and 34, and calls its Day1 method
        // when the player enters.
        foreach ((string triggerName, float x, UnityAction call) in triggers)
        {
            GameObject trigger = Trigger(triggerName, "Untagged", new Vector3(x, 1, 0), new Vector2(1, 2));
            EventOf(trigger.AddComponent<OnPlayerEnter>(), "onPlayerEnter").AddListener(call);
            // The field name is the object name with a lowercase first letter, so
            // "MoveNunsTrigger2" fills moveNunsTrigger2.
            Engine.Set(day1, char.ToLower(triggerName[0]) + triggerName.Substring(1), trigger);
        }
    }
}
