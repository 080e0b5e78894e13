/*
 * Builds the whole game scene in code. BuildObjects is handed to EngineHost.LoadScene as the
 * scene's content. It creates each object, adds its components, fills their private serialized
 * fields by name and wires UnityEvents between components. Small helpers make plain, UI, slider,
 * dropdown, enabler, material and jar objects, so BuildObjects reads as a list of parts. Objects
 * are created first and cross-referenced later in the method, so a field can point at something
 * made after its owner, such as the drop prefab given to the spawner near the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolviraDevelopment.Parameters;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Builds the game scene (build index 1) from the game's classes: its objects, components,
/// serialized references and event wiring, all set before the first Awake as loading a scene does.
/// Art is a blank placeholder: materials without textures, clips without sound.
/// </summary>
public static class SceneBuilder
{
    public static void Build()
    {
        // Build itself creates nothing; BuildObjects is passed as the callback that fills scene
        // index 1.
        EngineHost.LoadScene(1, BuildObjects);
    }

    /// <summary>
    /// Every object in the scene goes through here. The components listed are added when the object
    /// is constructed, so they exist before any later AddComponent call.
    /// </summary>
    static GameObject Node(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        // With worldPositionStays set to false, the child keeps its local values, so a
        // localPosition set afterwards, such as the camera's 1.6 height, is relative to the
        // parent. A null parent leaves the object at the scene root.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Node(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Fields are written by their string names, often private ones such as "_slider". The compiler
    /// does not check these names, so renaming a field in a game class means updating the matching
    /// string here.
    /// </summary>
    static void Set(object target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields) EngineHost.SetField(target, field, value);
    }

    static T UI<T>(string name, Transform parent) where T : Component
    {
        // Passing RectTransform to the constructor gives UI components a RectTransform from the
        // start, instead of a plain Transform.
        return Node(name, parent, typeof(RectTransform)).AddComponent<T>();
    }

    static Slider NewSlider(string name, Transform parent, float min, float max, UnityAction<float> onChanged)
    {
        var slider = UI<Slider>(name, parent);
        slider.minValue = min;
        slider.maxValue = max;
        // The listener is attached before NewSliderBlock assigns the starting value. A starting
        // value that differs from the slider's current one can therefore already reach the
        // handler, because Unity sliders raise onValueChanged when their value changes.
        slider.onValueChanged.AddListener(onChanged);
        return slider;
    }

    static T NewSliderBlock<T>(string name, Transform parent, float min, float max, UnityAction<float> onChanged, float value = 0) where T : SliderBlock
    {
        var slider = NewSlider(name, parent, min, max, onChanged);
        // Unity clamps the slider value into [min, max]. For example, the default 0 on the 50–200
        // Objective Size slider could never stay 0.
        slider.value = value;
        var block = slider.gameObject.AddComponent<T>();
        // The block sits on the slider's own object and is pointed at that slider, so each slider
        // has exactly one block.
        Set(block, ("_slider", slider));
        return block;
    }

    static UIEnabler NewEnabler(Selectable selectable)
    {
        var enabler = selectable.gameObject.AddComponent<UIEnabler>();
        // The enabler's list holds only the selectable it was created for.
        enabler.selectables.Add(selectable);
        return enabler;
    }

    static Dropdown NewDropdown(string name, Transform parent, params string[] options)
    {
        var dropdown = UI<Dropdown>(name, parent);
        // Options are added in argument order, so option index i is options[i]. For Objective
        // Order this gives Random 0, Clockwise 1 and AntiClockwise 2, matching the ObjectiveOrders
        // values.
        dropdown.options.AddRange(options.Select(option => new Dropdown.OptionData(option)));
        return dropdown;
    }

    static Material NewMaterial(string name)
    {
        return new Material { name = name };
    }

    static GameObject NewJar(string name, Transform parent, Vector3 position)
    {
        var jar = Node(name, parent, typeof(MeshRenderer));
        jar.transform.localPosition = position;
        var mesh = new Mesh();
        // The jar's profile is four rings from height 0 to 1, and each ring has eight vertices 45°
        // apart, giving 4 × 8 = 32 vertices. For example, ring (0.3, 0.5) with i = 2 gives the
        // vertex (0, 0.3, 0.5).
        var rings = new (float height, float radius)[] { (0f, 0.4f), (0.3f, 0.5f), (0.8f, 0.5f), (1f, 0.3f) };
        mesh.vertices = rings.SelectMany(ring => Enumerable.Range(0, 8).Select(i => new Vector3(
            ring.radius * Mathf.Cos(i * Mathf.PI / 4), ring.height, ring.radius * Mathf.Sin(i * Mathf.PI / 4)))).ToArray();
        var honeyMaterial = NewMaterial(name + " Honey");
        var cap = Node("Honey Cap", jar.transform);
        // The same honey material goes to the cap's ClippingPlane and to Honey's _honeyMaterial,
        // so both work on one material instance.
        cap.AddComponent<ClippingPlane>().material = honeyMaterial;
        var honey = jar.AddComponent<Honey>();
        jar.GetComponent<MeshFilter>().mesh = mesh;
        // Honey gets its cap and a "Deposit" child, both parented under the jar.
        Set(honey, ("_honeyMaterial", honeyMaterial), ("_honeyCap", cap), ("_deposit", Node("Deposit", jar.transform)));
        return jar;
    }

    static void BuildObjects()
    {
        // Systems
        var systems = Node("Systems", null);
        // Only one VariablesUpdater is created in the scene, and Program finds it by type.
        // GameManager and the panel's GUIBehaviour both receive this same instance.
        var updater = systems.AddComponent<VariablesUpdater>();
        var gameManager = systems.AddComponent<GameManager>();
        Set(gameManager, ("_variablesUpdater", updater));
        Set(systems.AddComponent<LevelInitialiaser>(), ("_VRLevel", true), ("_menu", false), ("_distanceFromCenter", 3f));
        var inputCallbacks = systems.AddComponent<InputCallbacks>();
        // Each mapping gets its own new UnityEvent. The space key and the gamepad Menu button both
        // end in InputCallbacks.OnPlayPauseInput.
        var spaceKey = new KeyboardListener.KeyMapping { key = KeyCode.Space, Event = new UnityEvent() };
        spaceKey.Event.AddListener(inputCallbacks.OnPlayPauseInput);
        systems.AddComponent<KeyboardListener>().KeyMappings.Add(spaceKey);
        var menuButton = new XboxOneGamepadListener.ButtonMapping { Button = XboxOneGamepadListener.Button.Menu, Event = new UnityEvent() };
        menuButton.Event.AddListener(inputCallbacks.OnPlayPauseInput);
        systems.AddComponent<XboxOneGamepadListener>().ButtonMappings.Add(menuButton);
        var platformObserver = systems.AddComponent<PlatformObserver>();
        var multidisplay = systems.AddComponent<MultidisplayManagerLOSRehab>();
        var resetView = systems.AddComponent<ResetView>();
        var activeIfMotion = systems.AddComponent<ActiveIfMotion>();
        var importer = systems.AddComponent<GPSpecialImporter>();
        importer.LOSModuleID = "LOS";

        // Cameras
        var rig = Node("Camera Rig", null);
        var mainCamera = Node("Main Camera", rig.transform, typeof(Camera), typeof(RenderDepth));
        // The "MainCamera" tag is what Unity's Camera.main looks up.
        mainCamera.tag = "MainCamera";
        mainCamera.transform.localPosition = new Vector3(0, 1.6f, 0);
        var secondCamera = Node("Second Screen Camera", rig.transform, typeof(Camera));
        // The multidisplay manager and ResetView share the same main camera transform. ResetView
        // also gets the rig, the parent of both cameras.
        multidisplay.mainCamera = mainCamera.transform;
        multidisplay.secondScreenCamera = secondCamera.transform;
        Set(resetView, ("steamCamera", mainCamera.transform), ("cameraRig", rig.transform));

        // Play area
        var center = Node("Center", null, typeof(SphereCollider), typeof(MeshRenderer), typeof(DissolveSphere));
        // The Center sphere's collider, radius 0.3, is the one the Recorder receives below.
        center.tag = "Center";
        center.GetComponent<SphereCollider>().radius = 0.3f;
        var hive = Node("Hive", null, typeof(Animator));

        // The main jar sits at x = 2 and the two extra jars at x = 3 and 4, all at y = −1. The
        // main jar's Honey goes to both HoneyManager and Player.
        var honeyJar = NewJar("Honey Jar", null, new Vector3(2, -1, 0));
        var extraJars = new List<GameObject> { NewJar("Extra Jar 1", null, new Vector3(3, -1, 0)), NewJar("Extra Jar 2", null, new Vector3(4, -1, 0)) };
        var honeyManager = Add<HoneyManager>("Honey Manager", null);
        Set(honeyManager, ("_jars", extraJars), ("_mainJarHoney", honeyJar.GetComponent<Honey>()));

        var recorder = Add<Recorder>("Recorder", null);
        Set(recorder, ("_centerCollider", center.GetComponent<SphereCollider>()));

        // The Player sphere has radius 0.2. Its movement and return-to-centre events feed the
        // Recorder.
        var player = Node("Player", null, typeof(SphereCollider)).AddComponent<Player>();
        player.tag = "Player";
        player.GetComponent<SphereCollider>().radius = 0.2f;
        player.OnPlayerMoved.AddListener(recorder.PlayerMoved);
        player.OnReturnToCenter.AddListener(recorder.PlayerReturnedToCenter);

        var spawner = Add<Spawner>("Spawner", null);
        // This event instance is stored in the spawner's OnSpawn field further down, replacing
        // whatever the spawner held. Listeners must therefore be added to this instance.
        var spawned = new UnityEventGameObject();
        spawned.AddListener(recorder.DropSpawned);

        var ground = Node("Ground", null, typeof(MeshRenderer));
        Set(ground.AddComponent<Fog>(), ("camera", mainCamera.transform), ("material", NewMaterial("Fog")));
        Node("Water", null, typeof(MeshRenderer), typeof(ScrollBehaviour));
        var motionIndicator = Node("Motion Indicator", null);
        // ActiveIfMotion's list holds only the motion indicator.
        Set(activeIfMotion, ("_goToEnableIfMotion", new List<GameObject> { motionIndicator }));

        // Prefabs, under an inactive holder so that they never wake
        var prefabs = Node("Prefabs", null);
        // The holder is deactivated before any child is added, so Pollen, Drop and their parts are
        // only templates. The spawner gets the Drop template, and the Drop gets the Pollen
        // template.
        prefabs.SetActive(false);
        var pollen = Node("Pollen", prefabs.transform, typeof(Follower));
        var drop = Node("Drop", prefabs.transform, typeof(SphereCollider), typeof(Animator)).AddComponent<Drop>();
        drop.tag = "Drop";
        drop.GetComponent<SphereCollider>().radius = 0.5f;
        // Both animator triggers lead to the single DestroyState instance created here.
        var destroyState = ScriptableObject.CreateInstance<DestroyState>();
        drop.GetComponent<Animator>().AddTriggerState("Taken", 1f, destroyState);
        drop.GetComponent<Animator>().AddTriggerState("Missed", 1f, destroyState);
        var timer = UI<Timer>("Timer", drop.transform);
        var timerImage = timer.gameObject.AddComponent<Image>();
        Set(timer, ("_timerImage", timerImage));
        // The listener is added to the timer's existing _onTimerEnd event instead of replacing it,
        // so when the timer ends, Drop.Hit runs.
        EngineHost.GetField<UnityEvent>(timer, "_onTimerEnd").AddListener(drop.Hit);
        var flowerManager = Add<FlowerManager>("Flower", drop.transform);
        // This creates three flowers under the FlowerManager. Each ParticleExplosion is pointed at
        // the ParticleSystem on its own object, and each flower starts inactive.
        for (int i = 0; i < 3; i++)
        {
            var flower = Node("Flower " + i, flowerManager.transform, typeof(ParticleSystem));
            Set(flower.AddComponent<ParticleExplosion>(), ("_particleSystem", flower.GetComponent<ParticleSystem>()));
            flower.SetActive(false);
        }
        // The three sounds are empty clips distinguished only by name.
        Set(drop, ("_timer", timer), ("_pollenPrefab", pollen), ("_flowerManager", flowerManager),
            ("_takenSound", new AudioClip { name = "Taken" }), ("_poofSound", new AudioClip { name = "Poof" }), ("_missedSound", new AudioClip { name = "Missed" }));

        // Panel
        var panel = Node("Panel", null, typeof(RectTransform), typeof(Canvas));
        ((RectTransform)panel.transform).sizeDelta = new Vector2(1920, 1080);
        // Every panel control below hangs directly under the panel transform p.
        var gui = panel.AddComponent<GUIBehaviour>();
        var p = panel.transform;
        gui.durationLabel = UI<Text>("Duration Label", p);
        // The session duration range is 0 to 1800. Its listener does nothing, so the slider
        // reaches GUIBehaviour only through the sessionDurationSlider field.
        gui.sessionDurationSlider = NewSlider("Session Duration", p, 0, 1800, value => { });
        var returnToCenter = UI<Toggle>("Return To Center Mode", p);
        returnToCenter.onValueChanged.AddListener(gui.OnReturnToCenterModeToggled);
        var losSteps = UI<Toggle>("LOS Steps", p);
        losSteps.onValueChanged.AddListener(gui.OnLOSStepsToggled);
        // The LOS Steps toggle and the Flexible Support toggle each get an enabler covering only
        // themselves.
        NewEnabler(losSteps);
        var flexibleSupport = UI<Toggle>("Flexible Support", p);
        flexibleSupport.onValueChanged.AddListener(gui.OnFlexibleSupportToggled);
        NewEnabler(flexibleSupport);
        var objectiveOrder = NewDropdown("Objective Order", p, "Random", "Clockwise", "AntiClockwise");
        objectiveOrder.onValueChanged.AddListener(gui.OnObjectiveOrderDropdownValueChanged);
        var presetNames = new[] { "Centre", "Front", "FrontRight", "Right", "RightBack", "Back", "BackLeft", "Left", "LeftFront" };
        // Preset toggles follow presetNames order. The GP Presets dropdown below reuses the same
        // array, so dropdown index i and presets[i] name the same preset.
        var presets = presetNames.Select(name => UI<Toggle>(name + " Preset", p)).ToList();
        // Grouped: one preset turning on turns the others off.
        foreach (var preset in presets)
            preset.onValueChanged.AddListener(on => { foreach (var other in presets) if (on && other != preset) other.isOn = false; });
        // Each capability maximum comes from Variables.TheoryMaxCapability: index 90 for Front, 0
        // for Right, 270 for Back and 180 for Left.
        var capabilities = new Dictionary<string, SliderBlock>
        {
            ["Front"] = NewSliderBlock<SliderBlock>("Front Capability", p, 0, Variables.TheoryMaxCapability[90], gui.OnFrontSliderValueChanged),
            ["Right"] = NewSliderBlock<SliderBlock>("Right Capability", p, 0, Variables.TheoryMaxCapability[0], gui.OnRightSliderValueChanged),
            ["Back"] = NewSliderBlock<SliderBlock>("Back Capability", p, 0, Variables.TheoryMaxCapability[270], gui.OnBackSliderValueChanged),
            ["Left"] = NewSliderBlock<SliderBlock>("Left Capability", p, 0, Variables.TheoryMaxCapability[180], gui.OnLeftSliderValueChanged),
        };
        var effortHandlers = new Dictionary<string, UnityAction<float>>
        {
            ["Front"] = gui.OnFrontEffortSliderValueChanged, ["Right"] = gui.OnRightEffortSliderValueChanged,
            ["Back"] = gui.OnBackEffortSliderValueChanged, ["Left"] = gui.OnLeftEffortSliderValueChanged,
        };
        // Field names are built from the lowercased key. For example, "Front" fills
        // _frontEffortSlider, _frontEffortText and _frontSlider, the last taken from the
        // capabilities block for the same direction.
        foreach (var direction in effortHandlers.Keys)
        {
            // Effort sliders run from −100 to 100 and keep their default value of 0. Each gets
            // left and right fill children and an enabler on its Slider.
            var effort = NewSliderBlock<OffsetSliderBlock>(direction + " Effort", p, -100, 100, effortHandlers[direction]);
            effort.leftFill = (RectTransform)Node("Left Fill", effort.transform, typeof(RectTransform)).transform;
            effort.rightFill = (RectTransform)Node("Right Fill", effort.transform, typeof(RectTransform)).transform;
            NewEnabler(effort.GetComponent<Slider>());
            Set(gui, ($"_{direction.ToLower()}EffortSlider", effort), ($"_{direction.ToLower()}EffortText", UI<Text>(direction + " Effort Text", p)),
                ($"_{direction.ToLower()}Slider", capabilities[direction]));
        }
        var heightField = UI<InputField>("Patient Height", p);
        heightField.targetGraphic = heightField.gameObject.AddComponent<Image>();
        heightField.onValueChanged.AddListener(gui.OnPatientHeightChanged);
        var heightChecker = heightField.gameObject.AddComponent<NumberInputFieldChecker>();
        // The height checker accepts values from 50 to 250. Its CorrectnessChanged event instance
        // is fetched from the field and given GUIBehaviour's handler.
        Set(heightChecker, ("_min", 50), ("_max", 250));
        EngineHost.GetField<UnityEventBool>(heightChecker, "CorrectnessChanged").AddListener(gui.OnPatientHeightCorrectnessChanged);
        var startButton = UI<Button>("Start", p);
        // The Start button begins non-interactable. The same button object also goes to
        // GUIBehaviour and to InputCallbacks.
        startButton.interactable = false;
        startButton.onClick.AddListener(gameManager.Play);
        var pauseButton = UI<Button>("Pause", p);
        pauseButton.onClick.AddListener(gameManager.Pause);
        UI<Button>("Calibrate", p).onClick.AddListener(gui.Calibrate);
        // InputCallbacks gets the very buttons wired to GameManager.Play and Pause above.
        Set(inputCallbacks, ("_startButton", startButton), ("_pauseButton", pauseButton));
        var moduleValuesImporter = Add<ModuleValuesImporter>("Module Values Importer", p);
        // The Module Values Importer object is created inactive, and its only component is the
        // empty marker class.
        moduleValuesImporter.gameObject.SetActive(false);
        // Disappearance Delay (1–30) and Objective Size (50–200) start at the current Variables
        // values. Hold Duration (0–5) and Global Effort (−100 to 100) start at 0.
        Set(gui, ("_variablesUpdater", updater), ("_returnToCenterModeToggle", returnToCenter), ("_losStepsToggle", losSteps),
            ("_holdDurationSlider", NewSliderBlock<SliderBlock>("Hold Duration", p, 0, 5, gui.OnHoldDurationSliderValueChanged)),
            ("_disappearanceDelaySlider", NewSliderBlock<SliderBlock>("Disappearance Delay", p, 1, 30, gui.OnDisappearanceDelaySliderValueChanged, Variables.DisappearanceDelay)),
            ("_objectiveSizeSlider", NewSliderBlock<SliderBlock>("Objective Size", p, 50, 200, gui.OnObjectiveSizeSliderValueChanged, Variables.ObjectiveSize)),
            ("_objectiveOrderDropdown", objectiveOrder), ("_flexibleSupport", flexibleSupport),
            ("_presetsToggle", presets),
            ("_gpPresetsDropdown", NewDropdown("GP Presets", p, presetNames)),
            ("_globalEffortSlider", NewSliderBlock<SliderBlock>("Global Effort", p, -100, 100, gui.OnGlobalEffortSliderValueChanged)),
            ("_patientHeightField", heightField), ("_startButton", startButton),
            ("_panelDropTakenText", UI<TextMeshProUGUI>("Chalkboard Taken", p)), ("_panelDropTotalText", UI<TextMeshProUGUI>("Chalkboard Total", p)),
            ("_normalModeResults", new List<GameObject> { Node("Normal Mode Results", p) }), ("_freeModeResults", new List<GameObject> { Node("Free Mode Results", p) }),
            ("_practitionerCenter", Node("Practitioner Center", p)), ("_moduleValuesImporter", moduleValuesImporter));
        foreach (var field in new[] { "_dropText", "_dropGPText", "_dropTotalGPText", "_usableRecordsText", "_reactionTimeText", "_velocityText",
            "_endExcursionText", "_maxExcursionText", "_meanDeviationText", "_exitsCountText", "_collectTimeText", "_lastUsableRecordsText",
            "_lastReactionTimeText", "_lastVelocityText", "_lastEndExcursionText", "_lastMaxExcursionText", "_lastMeanDeviationText", "_lastExitsCountText" })
        {
            // Each result text object is named after the field it fills.
            Set(gui, (field, UI<Text>(field, p)));
        }
        // These UI line renderers go to the spawner alongside the world LineRenderers of the same
        // names made under it below.
        var maxReachableLinesUI = UI<UILineRenderer>("Max Reachable Lines", p);
        var workLinesUI = UI<UILineRenderer>("Work Lines", p);
        UI<LogoIdleAnimation>("Logo", p);

        var switchBox = UI<SwitchBox>("Switch Box", p);
        switchBox.cursor = (RectTransform)Node("Cursor", switchBox.transform, typeof(RectTransform)).transform;
        // The GPv2 screen mode toggle is a sibling on the panel, not a child of the switch box. A
        // Button on the switch box calls its ToggleValue.
        switchBox.gpv2ScreenMode = UI<Toggle>("GPv2 Screen Mode", p);
        switchBox.gameObject.AddComponent<Button>().onClick.AddListener(switchBox.ToggleValue);

        // LOS importer
        var losImporter = Add<LOSImporter>("LOS Importer", p);
        // The collection given to the LOS importer holds one names object. Its eight names are an
        // EPE and an MXE name for each of the four directions.
        var names = ScriptableObject.CreateInstance<LOSParametersScriptableObject>();
        names.EPEFront = "EPE Avant"; names.EPERight = "EPE Droite"; names.EPEBack = "EPE Arriere"; names.EPELeft = "EPE Gauche";
        names.MXEFront = "MXE Avant"; names.MXERight = "MXE Droite"; names.MXEBack = "MXE Arriere"; names.MXELeft = "MXE Gauche";
        var textContainer = Node("Session Text Container", losImporter.transform);
        var warning = Node("Session Incomplete Warning", losImporter.transform);
        Set(losImporter, ("_LOSParametersNameCollection", new List<LOSParametersScriptableObject> { names }), ("_sessionLoading", Node("Session Loading", losImporter.transform)),
            ("_sessionTextContainer", textContainer), ("_sessionText", UI<Text>("Session Text", textContainer.transform)), ("_sessionIncompleteWarning", warning),
            ("_capabilityFront", capabilities["Front"]), ("_capabilityRight", capabilities["Right"]), ("_capabilityBack", capabilities["Back"]), ("_capabilityLeft", capabilities["Left"]));
        // The text container and the warning are hidden after being stored, while "Session
        // Loading" stays active.
        textContainer.SetActive(false);
        warning.SetActive(false);
        // The GPSpecialImporter's success and failure events are routed to the LOS importer's two
        // handlers.
        importer.SessionsRetrieved.AddListener(losImporter.OnLOSDataRetrieved);
        importer.SessionsRetrievedFailed.AddListener(losImporter.OnLOSDataRetrievedFailed);

        // Play area references and events
        Set(player, ("_followPoint", Node("Follow Point", player.transform)), ("_honey", honeyJar.GetComponent<Honey>()), ("_hive", hive), ("_spawner", spawner));
        var maxReachableLines = Add<LineRenderer>("Max Reachable Lines", spawner.transform);
        var workLines = Add<LineRenderer>("Work Lines", spawner.transform);
        Set(spawner, ("OnSpawn", spawned), ("_dropPrefab", drop), ("_maxReachableLines", maxReachableLines), ("_workLines", workLines),
            ("_recorder", recorder), ("_maxReachableLinesUI", maxReachableLinesUI), ("_workLinesUI", workLinesUI));
        var platformReady = new UnityEvent();
        // Listeners run in the order added: Player, then Spawner, then the flag that marks the
        // platforms ready on the updater.
        platformReady.AddListener(player.PlatformReady);
        platformReady.AddListener(spawner.PlatformReady);
        platformReady.AddListener(() => updater.PlatformsAreReady = true);
        Set(platformObserver, ("_onPlatformReady", platformReady));

        updater.OnReturnToCenterModeChanged.AddListener(player.ReturnToCenterModeChanged);
        updater.OnUsableResultsNumberChanged.AddListener(gui.UsableResultsNumberChanged);
        updater.OnResultsChanged.AddListener(gui.ResultsChanged);
        updater.OnFreeModeResultsChanged.AddListener(gui.FreeModeResultsChanged);
        updater.OnObjectiveSizeChanged.AddListener(spawner.ObjectiveSizeChanged);
        // A capability change calls PatientCapabilityChanged and then PatientWorkChanged on the
        // spawner. An effort change calls only PatientWorkChanged. The lambdas discard the event's
        // value.
        updater.OnPatientCapabilityChanged.AddListener(capability => spawner.PatientCapabilityChanged());
        updater.OnPatientCapabilityChanged.AddListener(capability => spawner.PatientWorkChanged());
        updater.OnPatientEffortChanged.AddListener(effort => spawner.PatientWorkChanged());
        updater.OnGamePausedChanged.AddListener(spawner.GamePausedChanged);
        // A taken drop reaches HoneyManager and refreshes the GUI counts. A missed drop refreshes
        // the GUI and then notifies the Player.
        updater.OnDropTakenChanged.AddListener(honeyManager.OnDropTakenChanged);
        updater.OnDropTakenChanged.AddListener(count => gui.DropChanged());
        updater.OnDropMissedChanged.AddListener(count => gui.DropChanged());
        updater.OnDropMissedChanged.AddListener(count => player.OnDropMissed());
    }
}
