/*
 * Runs the game without an editor. The constructor starts the engine, registers a builder for the
 * "City" scene and builds the main hierarchy in code: floor, cameras, UI, prefab templates and the
 * GameManager. It then runs two frames so that both scenes come up. Components get their
 * serialized fields through SceneData.Set, which writes fields by name through Field; GetField
 * uses the same lookup to reach events. Run turns one typed command into a wait, a restart, or a
 * press or release of an input action, then returns Changes. Changes compares what the screen
 * shows against the Shown cache, so only values that changed are reported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using Torrinex;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part, as Unity plays it: builds the main scene, the prefabs and the "City" scene in code, starts
/// them, runs the frame loop and turns typed commands into input. Everything sits along one street (+z).
/// </summary>
public class Game
{
    /// <summary>
    /// These are filled by BuildMain and read by Run and Changes, so both need the constructor to
    /// have finished.
    /// </summary>
    public TextMeshProUGUI MoneyText, QuestText, FreeStyleText, DialogueText;
    public GameObject DialogueBox, VictoryPanel, LosePanel;
    public EndPanel EndPanel;
    public Camera Camera;
    /// <summary>
    /// Holds the last value reported under each label of Changes. A label that is not yet here
    /// counts as changed, so the first call reports every line.
    /// </summary>
    readonly Dictionary<string, string> Shown = new Dictionary<string, string>();

    public Game()
    {
        // This must come before anything is built, since Engine.Start forgets every object the
        // engine holds; it also runs the game assembly's [RuntimeInitializeOnLoadMethod] methods.
        Engine.Start(typeof(GameManager).Assembly);
        SceneManager.Register("City", BuildCity);
        GameObject main = BuildMain();
        main.SetActive(true);
        // The first frame starts the main scene, whose GameManager loads "City"; the second starts "City".
        Engine.Frame();
        Engine.Frame();
    }

    public PlayerCharacter Player => GameManager.Instance.Player;

    /// <summary>Runs one typed command and returns what the screen shows that changed.</summary>
    public string Run(string command)
    {
        // Empty entries are dropped, so "wait   2" gives ["wait", "2"], and a blank line returns
        // "" without running a frame.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        // The number is parsed with the invariant culture, so "0.5" works in any locale. "wait"
        // with no number or with extra words falls through and is looked up as an action name.
        if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            // Engine.Wait rounds the seconds to a whole count of frames of Time.fixedDeltaTime.
            Engine.Wait(seconds);
        }
        else if (words[0] == "Restart")
        {
            // This returns early without calling Changes, so a refused restart reports nothing
            // else.
            if (!VictoryPanel.activeSelf && !LosePanel.activeSelf) return "no end panel is shown";
            EndPanel.RestartGame();
        }
        else
        {
            // A leading '-' marks a release: "Jump" presses, "-Jump" releases. TrimStart drops
            // every leading dash, so "--Jump" also names Jump.
            string name = words[0].TrimStart('-');
            var maps = InputsService.PlayerInputs.asset.actionMaps;
            // Only enabled maps are searched, in the asset's order. Move and Jump exist in both
            // Common and Riding, so the press goes to the copy in whichever map is enabled, or to
            // the first one if both are.
            InputAction action = maps.Where(m => m.enabled).Select(m => m.FindAction(name)).FirstOrDefault(a => a != null);
            if (action == null)
                return maps.Any(m => m.FindAction(name) != null) ? $"{name}: not available now" : $"unknown command: {command}";
            var values = new List<float>();
            foreach (string word in words.Skip(1))
            {
                // Any argument that is not a number aborts the command before anything is pressed.
                if (!float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) return $"not a number: {word}";
                values.Add(value);
            }
            // A release ignores the numbers. Two numbers give a Vector2 ("Move 0 1"), one gives a
            // float, none gives 1f. The value's type matters: ReadValue<T> gives default when the
            // stored value is not a T, so "Move 1" reads as zero to code that reads a Vector2.
            if (words[0].StartsWith("-")) action.Release();
            else action.Press(values.Count == 2 ? new Vector2(values[0], values[1]) : values.Count == 1 ? values[0] : 1f);
        }
        return Changes();
    }

    /// <summary>What the screen shows, each line only when it changed since the last call.</summary>
    public string Changes()
    {
        // The order of this list is the order of the output lines. A hidden dialogue box reports
        // "(hidden)" rather than its last text.
        var now = new List<(string, string)>
        {
            ("money", MoneyText.text),
            ("quest", QuestText.text),
            ("dialogue", DialogueBox.activeSelf ? DialogueText.text : "(hidden)"),
            ("freestyle", FreeStyleText.text),
            ("panel", VictoryPanel.activeSelf ? "victory" : LosePanel.activeSelf ? "lose" : "none"),
            ("player", Player.transform.position.ToString()),
            ("animation", Player.GetComponentInChildren<Animator>().LastTrigger),
            ("camera", Camera.transform.position.ToString()),
        };
        // One block is reused for all renderers, since GetPropertyBlock overwrites it with each
        // renderer's values.
        var block = new MaterialPropertyBlock();
        // Only renderers on active objects are found, and the order is unsorted, so colour lines
        // may come in any order.
        foreach (Renderer renderer in UnityEngine.Object.FindObjectsByType<Renderer>(FindObjectsInactive.Exclude, FindObjectsSortMode.None))
        {
            renderer.GetPropertyBlock(block);
            now.Add(($"colour of {renderer.name}", block.GetColor("_BaseColor").ToString()));
        }
        var lines = new List<string>();
        foreach ((string label, string value) in now)
        {
            // An unchanged value is skipped; a new label or a new value is stored and reported.
            if (Shown.TryGetValue(label, out string old) && old == value) continue;
            Shown[label] = value;
            lines.Add($"{label}: {value}");
        }
        // This is empty when nothing changed, and Program then prints nothing.
        return string.Join(Environment.NewLine, lines);
    }

    GameObject BuildMain()
    {
        GameObject main = Make("Main", null, Vector3.zero);
        // The main root stays inactive while it is filled in, so nothing under it wakes before its
        // fields are set; the constructor activates it.
        main.SetActive(false);
        // The box is centred at z 50 and is 220 long, so the floor spans z -60 to 160 and x -20 to
        // 20, with its top face at y 0.
        Make("Floor", main, Vector3.zero).AddComponent<BoxCollider>().Set(("center", new Vector3(0f, -0.5f, 50f)), ("size", new Vector3(40f, 1f, 220f)));
        Camera = Make("Main Camera", main, Vector3.zero).AddComponent<Camera>();
        GameObject defaultCamera = Make("Default Camera", main, new Vector3(0f, 3f, -6f));
        GameObject ridingCamera = Make("Riding Camera", main, new Vector3(0f, 2f, -4f));
        ridingCamera.SetActive(false);
        // Each virtual camera keeps its Y fixed through YFixePosition: 10 for the default camera,
        // 6 for the riding one.
        foreach ((GameObject vcam, float height) in new[] { (defaultCamera, 10f), (ridingCamera, 6f) })
        {
            vcam.AddComponent<CinemachineCamera>();
            vcam.AddComponent<CMExt_LockYAxis>().Set(("YFixePosition", height));
        }

        GameObject ui = Make("UI", main, Vector3.zero);
        MoneyText = Make("Money", ui, Vector3.zero).AddComponent<TextMeshProUGUI>();
        QuestText = Make("Quest", ui, Vector3.zero).AddComponent<TextMeshProUGUI>();
        FreeStyleText = Make("FreeStyle", ui, Vector3.zero).AddComponent<TextMeshProUGUI>();
        DialogueBox = Make("DialogueBox", ui, Vector3.zero);
        DialogueBox.SetActive(false);
        DialogueText = Make("Dialogue", DialogueBox, Vector3.zero).AddComponent<TextMeshProUGUI>();
        EndPanel = Make("EndPanel", ui, Vector3.zero).AddComponent<EndPanel>();
        VictoryPanel = Make("VictoryPanel", EndPanel.gameObject, Vector3.zero);
        LosePanel = Make("LosePanel", EndPanel.gameObject, Vector3.zero);
        EndPanel.Set(("VictoryPanel", VictoryPanel), ("LosePanel", LosePanel));

        GameObject prefabs = Make("Prefabs", main, Vector3.zero);
        // The templates sit under an inactive parent, so the engine sends their behaviours no
        // messages; they serve only as sources for copies.
        prefabs.SetActive(false);
        GameObject skate = Make("Skate", prefabs, Vector3.zero, "Player");
        skate.AddComponent<Rigidbody>();
        // The box is centred 0.1 up and is 0.2 tall, so it rests on y 0; RidingPoint, 0.2 up, sits
        // on its top face.
        skate.AddComponent<BoxCollider>().Set(("center", new Vector3(0f, 0.1f, 0f)), ("size", new Vector3(0.6f, 0.2f, 1.2f)));
        Make("Mesh", skate, Vector3.zero).AddComponent<Animator>();
        skate.AddComponent<VehicleRiding>().Set(("RidingPosition", Make("RidingPoint", skate, new Vector3(0f, 0.2f, 0f)).transform));

        GameObject player = Make("Player", prefabs, Vector3.zero, "Player");
        player.AddComponent<Rigidbody>();
        // With centre 1 and height 2, the capsule spans y 0 to 2.
        player.AddComponent<CapsuleCollider>().Set(("center", new Vector3(0f, 1f, 0f)), ("radius", 0.4f), ("height", 2f));
        player.AddComponent<HealthComponent>().Set(("MaxHealthPoints", 1));
        Make("Mesh", player, Vector3.zero).AddComponent<Animator>();
        GameObject pipeSensor = Make("PipeSensor", player, new Vector3(0f, 1f, 0f));
        pipeSensor.AddComponent<BoxCollider>().Set(("isTrigger", true), ("size", new Vector3(0.5f, 0.5f, 0.5f)));
        pipeSensor.AddComponent<PipeTeleport>();
        // The table is created empty, and Init is needed to fill in its rows. Every cell is then
        // set true except the column at Riding's index.
        var transitions = new SerializedTransitionTable<EMovementState>();
        transitions.Init();
        foreach (STTRow row in transitions.rows)
            for (int state = 0; state < row.columns.Length; state++) row.columns[state] = state != (int)EMovementState.Riding;
        // The camera dictionary names its type arguments because inference from CinemachineCamera
        // values would build a different dictionary type, which SetValue would reject for this
        // field. Only Walking, Running and CrouchingAndWalking get speeds, and Riding has no
        // animation trigger.
        player.AddComponent<PlayerCharacter>().Set(
            ("MovementTransitions", transitions),
            ("MovementStatesSpeed", Dictionary((EMovementState.Walking, 4f), (EMovementState.Running, 8f), (EMovementState.CrouchingAndWalking, 2f))),
            ("SkatePrefab", skate),
            ("StartMoney", 20),
            ("VCameraObjectsByContext", Dictionary<ECameraContext, CinemachineVirtualCameraBase>(
                (ECameraContext.Default, defaultCamera.GetComponent<CinemachineCamera>()), (ECameraContext.Riding, ridingCamera.GetComponent<CinemachineCamera>()))),
            ("UI_MoneyText", MoneyText), ("UI_DialogueText", DialogueText), ("UI_FreeStyleModeText", FreeStyleText), ("UI_QuestText", QuestText),
            ("StatesAnimationTrigger", Dictionary((EMovementState.Idle, "Idle"), (EMovementState.Crouching, "Crouch"), (EMovementState.CrouchingAndWalking, "CrouchWalk"),
                (EMovementState.Walking, "Walk"), (EMovementState.Running, "Run"), (EMovementState.Jumping, "Jump"), (EMovementState.PushUps, "PushUps"))));

        GameManager gameManager = Make("GameManager", main, Vector3.zero).AddComponent<GameManager>();
        gameManager.Set(("PlayerPrefab", player), ("PlayerSpawnPoint", Make("PlayerSpawn", main, Vector3.zero).transform), ("ScenesToLoad", new[] { "City" }));
        // The events are read from the GameManager by reflection and get listeners added, rather
        // than being replaced; a field of another type makes the cast throw.
        GetField<UnityEvent>(gameManager, "OnGameWinEvent").AddListener(EndPanel.OnGameWin);
        GetField<UnityEvent>(gameManager, "OnGameLoseEvent").AddListener(EndPanel.OnGameLost);
        GetField<UnityEvent>(gameManager, "OnGameStartedEvent").AddListener(EndPanel.OnGameStarted);
        return main;
    }

    void BuildCity()
    {
        GameObject city = Make("City", null, Vector3.zero);
        // Like the main scene, City is filled in while inactive and activated at the end, so its
        // behaviours wake with every field already set.
        city.SetActive(false);

        var childReward = ScriptableObject.CreateInstance<EndDialogueSO>();
        childReward.Set(("moneyAmount", 40));
        PNJ child = Talker<PNJ>(city, "Child", 8f, "Salut ! Tu joues au ballon avec moi ?", "Merci ! Tiens, prends un peu d'argent.");
        child.Set(("AtDialogueEnd", childReward));
        // OnDialogueEnd hands an EndDialogueSO to the listener.
        GetField<UnityEvent<EndDialogueSO>>(child, "OnDialogueEnd").AddListener(child.GiveMoneyToPlayer);

        Talker<DealerPNJ>(city, "Dealer", 16f, "Tu as déjà ce qu'il te faut, va le vendre.")
            .Set(("GiveDrogueTexts", new List<string> { "Psst... Des bonbons, ça t'intéresse ?", "C'est 50$ le sachet." }));
        // The two clients stand at z 24 and 32, each with a hint naming its place.
        foreach ((string name, float z, string hint) in new[] { ("Client Fountain", 24f, "près de la fontaine"), ("Client Cinema", 32f, "devant le cinéma") })
        {
            Talker<ClientPNJ>(city, name, z, "Je ne t'ai rien demandé.")
                .Set(("GetDrogueTexts", new List<string> { "Ah, les bonbons ! Voilà ton argent.", "Ne dis rien à personne." }), ("ClientLocateHint", hint));
        }

        // A size of 0.5 with a centre 0.25 up makes the pad's trigger span y 0 to 0.5 at z 42.
        Trigger(Make("JumpPad", city, new Vector3(0f, 0f, 42f)), new Vector3(2f, 0.5f, 2f), 0.25f).gameObject.AddComponent<JumpPad>();
        SimpleTunnelTeleportation tunnelA = Trigger(Make("Tunnel A", city, new Vector3(0f, 0f, 52f)), new Vector3(4f, 2f, 2f), 1f).gameObject.AddComponent<SimpleTunnelTeleportation>();
        SimpleTunnelTeleportation tunnelB = Trigger(Make("Tunnel B", city, new Vector3(0f, 0f, 64f)), new Vector3(4f, 2f, 2f), 1f).gameObject.AddComponent<SimpleTunnelTeleportation>();
        // Each tunnel's Target needs the other tunnel, so both are created before either is set.
        tunnelA.Set(("Target", tunnelB));
        tunnelB.Set(("Target", tunnelA));
        // The pipes are tagged "Pipe" and carry only a trigger, at z 74 and 84.
        foreach ((string name, float z) in new[] { ("Pipe A", 74f), ("Pipe B", 84f) })
            Trigger(Make(name, city, new Vector3(0f, 0f, z), "Pipe"), new Vector3(2f, 2f, 2f), 1f);

        // The police roam beside the dealer, across the street.
        var points = new[] { new Vector3(12f, 0f, 16f), new Vector3(13f, 0f, 17f), new Vector3(11f, 0f, 17f), new Vector3(13f, 0f, 15f), new Vector3(11f, 0f, 15f) };
        // The five points are separate objects named Point1 to Point5: a centre at (12, 16) and
        // four corners one metre off it. The police car starts on Point1 and the car on Point2.
        for (int i = 0; i < points.Length; i++) Make($"Point{i + 1}", city, points[i]);
        GameObject police = Make("PoliceCar", city, points[0]);
        Trigger(police, new Vector3(6f, 2f, 6f), 1f);
        // The police car's agent moves at speed 2, while the car's agent keeps its default speed.
        police.AddComponent<UnityEngine.AI.NavMeshAgent>().Set(("speed", 2f));
        police.AddComponent<PoliceCar>();
        GameObject car = Make("Car", city, points[1]);
        car.AddComponent<UnityEngine.AI.NavMeshAgent>();
        car.AddComponent<Car>();
        // The car's body gets a random colour, while the house's walls and roof get a fixed
        // colour.
        car.AddComponent<PrefabRandomRecolor>().Set(("renderersToRecolor", new Renderer[] { Make("Body", car, Vector3.zero).AddComponent<MeshRenderer>() }));
        GameObject house = Make("House", city, new Vector3(-8f, 0f, 20f));
        house.AddComponent<PrefabRecolor>().Set(
            ("renderersToRecolor", new Renderer[] { Make("Walls", house, Vector3.zero).AddComponent<MeshRenderer>(), Make("Roof", house, Vector3.zero).AddComponent<MeshRenderer>() }),
            ("prefabColor", new Color(0.8f, 0.4f, 0.2f)));
        city.SetActive(true);
    }

    /// <summary>
    /// Each talker stands at x 0 and the given z, with a 4×4 trigger 2 high, covering y 0 to 2 and
    /// two metres on each side.
    /// </summary>
    static T Talker<T>(GameObject city, string name, float z, params string[] texts) where T : PNJ, new()
    {
        GameObject talker = Make(name, city, new Vector3(0f, 0f, z));
        Trigger(talker, new Vector3(4f, 2f, 4f), 1f);
        T pnj = talker.AddComponent<T>();
        pnj.Set(("DialogueTexts", texts.ToList()));
        return pnj;
    }

    /// <summary>
    /// With centerHeight set to half of size.y, the trigger sits on the ground: a size of 2 and a
    /// centre of 1 give y 0 to 2.
    /// </summary>
    static BoxCollider Trigger(GameObject owner, Vector3 size, float centerHeight)
    {
        BoxCollider box = owner.AddComponent<BoxCollider>();
        box.Set(("isTrigger", true), ("size", size), ("center", new Vector3(0f, centerHeight, 0f)));
        return box;
    }

    static GameObject Make(string name, GameObject parent, Vector3 localPosition, string tag = "Untagged")
    {
        var gameObject = new GameObject(name) { tag = tag };
        // A null parent leaves the object at the root. The position is set after parenting, so it
        // is relative to the parent.
        gameObject.transform.SetParent(parent?.transform);
        gameObject.transform.localPosition = localPosition;
        return gameObject;
    }

    static SerializedDictionary<TKey, TValue> Dictionary<TKey, TValue>(params (TKey, TValue)[] entries)
    {
        var dictionary = new SerializedDictionary<TKey, TValue>();
        // The indexer is used, so a repeated key keeps the last value instead of throwing.
        foreach ((TKey key, TValue value) in entries) dictionary[key] = value;
        return dictionary;
    }

    static T GetField<T>(object target, string name) => (T)Field(target.GetType(), name).GetValue(target);

    /// <summary>
    /// Field walks from the runtime type up through its base classes, one level at a time, so
    /// private fields of a base class are found too. It also tries the
    /// "&lt;name&gt;k__BackingField" form, so auto-properties can be set like fields. It throws
    /// MissingFieldException when no level has the name.
    /// </summary>
    internal static FieldInfo Field(Type type, string name)
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo field = t.GetField(name, Any) ?? t.GetField($"<{name}>k__BackingField", Any);
            if (field != null) return field;
        }
        throw new MissingFieldException(type.Name, name);
    }
}

static class SceneData
{
    /// <summary>Sets serialized fields by name, as a scene file does.</summary>
    public static void Set(this object target, params (string, object)[] fields)
    {
        // The values are stored as given, not copied, so a list passed in is shared; a value of
        // the wrong type makes SetValue throw.
        foreach ((string name, object value) in fields) Game.Field(target.GetType(), name).SetValue(target, value);
    }
}
