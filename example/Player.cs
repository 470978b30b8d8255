// The host's part that Unity plays: it builds each scene's objects and wiring (no art: each sprite,
// texture and clip is a blank placeholder named for what it stands for), runs the frames and feeds
// the input typed on standard input. See README for the commands.
using System;
using System.Globalization;
using System.Linq;
using AR.ARCore.ARController;
using GoogleARCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Commands map to Engine frames: most set input or queue an action, step one or more frames, then
/// clear the input again. A later command therefore sees whatever the scripts did in those frames.
/// Scene builders are registered by name and are run by Engine during a load, not called directly.
/// </summary>
public static class Player
{
    /// <summary>
    /// Simulated length of every frame. Main copies it into Time.deltaTime and "wait" divides by
    /// it, so one second of game time is 20 frames.
    /// </summary>
    const float FrameSeconds = 0.05f;

    public static void Main(string[] args)
    {
        // Makes float-to-text conversions, such as the volumes and slider values that "show"
        // prints, use a dot whatever the machine's locale; F already parses with the invariant
        // culture.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The first argument, when given, picks the folder for persistent data, so separate runs
        // can keep separate saves; otherwise a folder named PlayerData is used.
        Application.persistentDataPath = args.Length > 0 ? args[0] : "PlayerData";
        // Every frame then advances time-based logic by exactly 0.05 s; for example,
        // GeoDefenseFuture adds it to its alert time on each check.
        Time.deltaTime = FrameSeconds;
        Register();
        // LoadScene only queues the scene. The Frame call below runs the load, the Awake and
        // OnEnable calls and Start before the first command is read.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Startup");
        Engine.Frame();
        string line;
        // Stops at end of input or once a script sets Engine.quit. Quit is checked before each
        // read, so no further line is consumed after it is set.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            // Splits on single spaces and drops empty words, so "wait  2" with two spaces still
            // gives two words; tabs are not separators.
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # are skipped without running a
            // frame.
            if (w.Length == 0 || w[0].StartsWith("#"))
            {
                continue;
            }
            try
            {
                // Any exception from the command itself is printed and the next line is read;
                // examples are a missing word (IndexOutOfRangeException), a malformed number or an
                // unknown object name. Exceptions thrown by scripts during a frame are printed by
                // Engine instead and do not end the command.
                Command(w);
            }
            catch (Exception e)
            {
                Console.WriteLine("Command failed: " + line + " (" + e.Message + ")");
            }
        }
    }

    /// <summary>
    /// Dispatches on the first word. Words after those a command reads are ignored, except for tap
    /// and trace, which use every remaining word.
    /// </summary>
    static void Command(string[] w)
    {
        switch (w[0])
        {
            case "wait":
                // Turns the seconds into a whole number of frames: "wait 1.5" gives 1.5 / 0.05 =
                // 30 frames, "wait 0.02" gives 0.4, rounded to no frame, and a negative duration
                // runs no frame either.
                for (int i = (int)Math.Round(F(w[1]) / FrameSeconds); i > 0; i--)
                {
                    Engine.Frame();
                }
                break;
            case "click":
                // The object is looked up before the frame, so an unknown name fails without
                // running a frame.
                Button button = Find(w[1]).GetComponent<Button>();
                // The click runs in the frame's event slot, after Update and before LateUpdate. A
                // button that is hidden, disabled or not interactable is silently skipped, but the
                // frame still runs.
                Engine.Frame(() => { if (button.isActiveAndEnabled && button.interactable) button.onClick.Invoke(); });
                break;
            case "slide":
                Slider slider = Find(w[1]).GetComponent<Slider>();
                // The parsed value is assigned during the event slot of a single frame, so scripts
                // see it from that frame's LateUpdate on.
                Engine.Frame(() => slider.value = F(w[2]));
                break;
            case "drag":
                // A drag takes three frames: press at the start point, move to the end point while
                // held, then release there. mouseDown and mouseUp are each true for one frame
                // only, and mousePosition stays at the end point afterwards.
                Input.mousePosition = new Vector3(F(w[1]), F(w[2]), 0);
                Input.mouseDown = Input.mouseHeld = true;
                Engine.Frame();
                Input.mouseDown = false;
                Input.mousePosition = new Vector3(F(w[3]), F(w[4]), 0);
                Engine.Frame();
                Input.mouseHeld = false;
                Input.mouseUp = true;
                Engine.Frame();
                Input.mouseUp = false;
                break;
            case "touch":
                var point = new Vector2(F(w[1]), F(w[2]));
                // A tap is two frames: Began, which ARController uses to place the portal, then
                // Ended at the same point.
                Touch(point, TouchPhase.Began);
                Touch(point, TouchPhase.Ended);
                break;
            case "walk":
                // The target is a point in the portal's frame once the portal is active, and in
                // world coordinates before that; see Walk.
                Walk(new Vector3(F(w[1]), F(w[2]), F(w[3])));
                break;
            case "tap":
            case "trace":
                // The camera turns toward each named object in turn while the touch stays at the
                // screen's centre. "tap X" gives Began then Ended (two frames). "trace A B C"
                // gives Began, Moved, Moved, Ended (four frames), the last two with the camera
                // still aimed at C.
                Transform eye = Camera.main.transform;
                var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
                for (int i = 1; i < w.Length; i++)
                {
                    eye.LookAt(Find(w[i]).transform.position);
                    Touch(centre, i == 1 ? TouchPhase.Began : TouchPhase.Moved);
                }
                Touch(centre, TouchPhase.Ended);
                break;
            case "tracking":
                // Any word other than "on" means lost tracking. No frame runs, so the change is
                // seen from the next frame on, for example by ARController.GetIsPortalPlaced,
                // which needs Tracking.
                Session.Status = w[1] == "on" ? SessionStatus.Tracking : SessionStatus.LostTracking;
                break;
            case "event":
                GameObject target = Find(w[1]);
                // Calls the named method on every script of the object inside one frame's event
                // slot, so an animation end event such as OnAnimationFinish can be fired by hand.
                // Engine logs an error when no script has the method.
                Engine.Frame(() => target.SendMessage(w[2]));
                break;
            case "show":
                GameObject shown = Find(w[1]);
                // Prints whether the object is active with its parents taken into account, then
                // the component details of the object and all its descendants; no frame runs.
                Console.WriteLine(shown.name + (shown.activeInHierarchy ? " active" : " inactive"));
                Show(shown);
                break;
            default:
                // Unknown commands are reported and run no frame.
                Console.WriteLine("Unknown command " + w[0]);
                break;
        }
    }

    /// <summary>
    /// A malformed number throws FormatException, which Main reports as a failed command.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// Searches every object Engine knows, inactive ones included, unlike GameObject.Find, which
    /// skips inactive ones. With repeated names the earliest created object wins, and a missing
    /// name throws so the command is reported as failed.
    /// </summary>
    static GameObject Find(string name)
    {
        return Engine.objects.FirstOrDefault(o => o.name == name) ?? throw new ArgumentException("no object " + name);
    }

    static void Touch(Vector2 position, TouchPhase phase)
    {
        // The touch exists for exactly one frame; emptying the array afterwards keeps the next
        // frame from seeing it again.
        Input.touches = new[] { new Touch { position = position, phase = phase } };
        Engine.Frame();
        Input.touches = new Touch[0];
    }

    /// <summary>
    /// The phone walks to a point of the portal's frame, at most 0.1 m a frame.
    /// </summary>
    static void Walk(Vector3 to)
    {
        GameObject portal = Find("Portal");
        Transform eye = Camera.main.transform;
        // TransformPoint maps the portal-frame point to world space; while the portal is inactive
        // the point is used as given.
        to = portal.activeSelf ? portal.transform.TransformPoint(to) : to;
        // Moves at most 0.1 m per frame and stops within 0.1 mm. From (0, 1.5, 0) to (0, 1.5, -1)
        // takes ten frames, and a shorter last step lands on the target because the factor is
        // capped at 1. Each step runs a frame, so triggers see the positions on the way, not just
        // the end.
        while (Vector3.Distance(eye.position, to) > 0.0001f)
        {
            Vector3 d = to - eye.position;
            eye.position = eye.position + d * Math.Min(1, 0.1f / d.magnitude);
            Engine.Frame();
        }
    }

    static void Show(GameObject o)
    {
        // Each component gets the first matching arm, tried top first. A null result, as for an
        // interactable Button or any component type not listed, is dropped from the
        // comma-separated list.
        string state = string.Join(", ", o.GetComponents<Component>().Select(c => c switch
        {
            Text t => "\"" + t.text + "\"",
            Image i when i.sprite != null => "sprite " + i.sprite.name,
            SpriteRenderer s => "sprite " + s.sprite?.name + (s.enabled ? "" : " off"),
            Renderer r => "texture " + r.materials[0].mainTexture?.name,
            Slider s => "value " + s.value,
            Button b => b.interactable ? null : "not interactable",
            AudioSource a => "volume " + a.volume + (a.isPlaying ? " playing" : " stopped"),
            _ => null,
        }).Where(s => s != null));
        // Objects with nothing to describe print no line, but their children, inactive ones
        // included, are still visited below.
        if (state != "")
        {
            Console.WriteLine("  " + o.name + (o.activeSelf ? "" : " (inactive)") + ": " + state);
        }
        foreach (Transform child in o.transform)
        {
            Show(child.gameObject);
        }
    }

    // Scene building.

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged", bool active = true)
    {
        var o = new GameObject(name) { tag = tag };
        // A null parent makes a root object. Engine's scene load destroys roots that are not kept,
        // and their children with them.
        o.transform.SetParent(parent?.transform);
        // localPosition is relative to the parent, so objects under the portal are placed in the
        // portal's frame.
        o.transform.localPosition = new Vector3(x, y, z);
        // New objects start active, so this only changes something for active: false. Every child
        // added later to such an object is then left out of frames, GameObject.Find and triggers
        // as well.
        o.SetActive(active);
        return o;
    }

    static BoxCollider Box(GameObject o, float size, bool isTrigger = false)
    {
        // Makes a cube of the given edge centred on the object. Several callers reshape it right
        // after; for example, the exit gate becomes 1 × 3 × 0.2.
        BoxCollider box = o.AddComponent<BoxCollider>();
        box.size = new Vector3(size, size, size);
        box.isTrigger = isTrigger;
        return box;
    }

    static GameObject Ui(string name, GameObject parent, float x = 540, float y = 960, float width = 1080, float height = 1920, bool active = true)
    {
        var o = new GameObject(name);
        // The defaults cover a full 1080 × 1920 screen centred at (540, 960). The RectTransform
        // replaces the plain Transform, so parenting happens only after it is added; parenting
        // first would link the discarded Transform instead.
        RectTransform r = o.AddComponent<RectTransform>();
        r.anchoredPosition = new Vector2(x, y);
        r.sizeDelta = new Vector2(width, height);
        r.SetParent(parent?.transform);
        o.SetActive(active);
        return o;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        // The text sits on its own full-screen object under parent, so Show prints it as that
        // object's line.
        Text t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Press(string name, GameObject parent, Action onClick, float x = 540, float y = 960, float size = 150)
    {
        // A square button of side size at (x, y). Its Image gives Show a sprite to print, and the
        // item boards reuse that Image as the slot picture.
        GameObject o = Ui(name, parent, x, y, size, size);
        o.AddComponent<Image>();
        Button b = o.AddComponent<Button>();
        b.onClick.AddListener(onClick);
        return b;
    }

    static Slider Slide(string name, GameObject parent, Action onChange)
    {
        Slider s = Ui(name, parent).AddComponent<Slider>();
        // The slider's new value is dropped; onChange takes no argument.
        s.onValueChanged.AddListener(_ => onChange());
        return s;
    }

    /// <summary>
    /// A blank asset whose only content is its name, which is what Show prints for sprites and
    /// textures.
    /// </summary>
    static T Art<T>(string name) where T : UnityEngine.Object, new() { return new T { name = name }; }

    public static void Register()
    {
        // LocalizationManager calls DontDestroyOnLoad on its own object, so it outlives the load
        // of the next scene.
        Engine.scenes["Startup"] = () =>
        {
            Make("LocalizationManager").AddComponent<LocalizationManager>();
            Make("StartupManager").AddComponent<StartupManager>();
        };
        Engine.scenes["Main"] = MainMenu;
        // Only these three names can be loaded. "Room 1 Christmas", which a room card asks for, is
        // not registered, so LoadSceneAsync logs an error and nothing loads.
        Engine.scenes["Room 2 Future"] = Future;
    }

    static void MainMenu()
    {
        // Main gets an AudioSource of its own, besides the separate Music and Effects sources it
        // is handed.
        GameObject mainObject = Make("Main");
        mainObject.AddComponent<AudioSource>();
        Main main = mainObject.AddComponent<Main>();
        main.musicAudioSource = Make("Music").AddComponent<AudioSource>();
        main.effectsAudioSource = Make("Effects").AddComponent<AudioSource>();
        GameObject canvas = Ui("MainCanvas", null);
        main.tittle = Label("Title", canvas).gameObject;
        main.tittleScriptum = Ui("TitleScriptum", canvas);
        // Each caption is a child of its button, so Show lists it under the button; the clicks
        // call Main's handlers directly.
        main.menuButtonText = Label("MenuButtonText", Press("MenuButton", canvas, main.BackButtonClick).gameObject);
        main.auxiliarButtonText = Label("AuxButtonText", Press("AuxButton", canvas, main.AuxButtonClick).gameObject);

        GameObject menu = Ui("MenuBody", canvas);
        string[] menuButtons = { "PlayButton", "OptionsButton", "HelpButton", "CreditsButton" };
        for (int i = 0; i < menuButtons.Length; i++)
        {
            // A fresh copy per pass, because the lambdas capture a variable: capturing i itself
            // would give every button 4, its value after the loop.
            int id = i;
            // Menu buttons pass ids 0 to 3 in the order Play, Options, Help, Credits.
            Press(menuButtons[i], menu, () => main.MenuButtonClick(id));
        }
        GameObject options = Ui("OptionsBody", canvas);
        main.musicSlider = Slide("MusicSlider", options, main.SetMusicVolume);
        main.effectsSlider = Slide("EffectsSlider", options, main.SetEffectsVolume);
        GameObject help = Ui("HelpBody", canvas);
        main.helpPages = new[] { Ui("HelpPage1", help), Ui("HelpPage2", help) };

        GameObject rooms = Ui("RoomsBody", canvas);
        Carousel carousel = rooms.AddComponent<Carousel>();
        carousel.cartoonWindow = Ui("CardWindow", rooms, 540, 960, 700, 1000);
        // Ui gave the window a RectTransform, so this cast holds; the same goes for the card casts
        // below.
        carousel.window = (RectTransform)carousel.cartoonWindow.transform;
        carousel.selected = Art<Sprite>("circle_selected");
        carousel.unselected = Art<Sprite>("circle_unselected");
        string[] roomScenes = { "Room 1 Christmas", "Room 2 Future" };
        carousel.introImages = new RectTransform[2];
        carousel.circles = new Image[2];
        for (int i = 0; i < 2; i++)
        {
            // Copied per pass for the same reason as id above, so each card loads its own scene.
            string scene = roomScenes[i];
            Button card = Press("RoomCard" + (i + 1), carousel.cartoonWindow, () => main.LoadScene(scene), 0, 0, 700);
            Label("RoomCardText" + (i + 1), card.gameObject, scene);
            CarouselRoom room = card.gameObject.AddComponent<CarouselRoom>();
            // Room ids start at 1, the numbering Config.roomId uses for the highest unlocked room.
            room.roomId = i + 1;
            room.padLock = Ui("Padlock" + (i + 1), card.gameObject);
            room.unlock = Ui("Unlock" + (i + 1), card.gameObject);
            carousel.introImages[i] = (RectTransform)card.transform;
            // Dots sit at x 490 and 590, y 300, 50 wide; only the first starts with the selected
            // sprite.
            carousel.circles[i] = Ui("Circle" + (i + 1), rooms, 490 + 100 * i, 300, 50, 50).AddComponent<Image>();
            carousel.circles[i].sprite = i == 0 ? carousel.selected : carousel.unselected;
        }

        GameObject loading = Ui("LoadingBody", canvas);
        loading.AddComponent<Image>();
        main.backgroundImages = loading.AddComponent<BackgroundImages>();
        // Indexes follow the BackgroundImages tooltip: 0 default, 1 Christmas, 2 future.
        main.backgroundImages.backgrounds = new[] { Art<Sprite>("background_default"), Art<Sprite>("background_christmas"), Art<Sprite>("background_future") };
        // The order here is 0 menu, 1 options, 2 help, 3 credits, 4 rooms, 5 loading.
        main.bodies = new[] { menu, options, help, Ui("CreditsBody", canvas), rooms, loading };
    }

    // The room in the portal's frame: the gate at z 0, the player outside at z > 0, the room
    // behind at z < 0, and every object 0.6 m around the spot (0, 1.5, -1) where the player stands.
    static GameObject Around(string name, GameObject parent, float degrees, bool interaction = true)
    {
        // Worked positions: 0 degrees gives (0, 1.5, -1.6), farthest from the gate; 90 gives (0.6,
        // 1.5, -1); 180 gives (0, 1.5, -0.4); -90 gives (-0.6, 1.5, -1).
        double a = degrees * Math.PI / 180;
        GameObject o = Make(name, parent, (float)(0.6 * Math.Sin(a)), 1.5f, (float)(-1 - 0.6 * Math.Cos(a)), interaction ? "Interaction" : "Untagged");
        // Interaction objects get the tag and a 0.1 m box, so Engine's colliders include them; the
        // others have neither.
        if (interaction)
        {
            Box(o, 0.1f);
        }
        return o;
    }

    static void Future()
    {
        // The camera stands 1.5 m up and is tagged MainCamera, the tag ExitGate checks. Its box
        // and Rigidbody make it the moving body that Engine tests against trigger boxes.
        GameObject camera = Make("MainCamera", null, 0, 1.5f, 0, "MainCamera");
        camera.AddComponent<Camera>();
        Box(camera, 0.1f);
        camera.AddComponent<Rigidbody>();
        GeoDefenseFuture geoDefense = camera.AddComponent<GeoDefenseFuture>();
        // From (0, 1.5, 0) toward (0, 0, 2) the direction is (0, -1.5, 2), so the camera faces +z,
        // pitched down by atan(1.5 / 2), about 36.9 degrees.
        camera.transform.LookAt(new Vector3(0, 0, 2));

        // The portal and the whole room under it start inactive. ARController moves the portal to
        // the first plane hit and activates it; until then Walk takes world coordinates.
        GameObject portal = Make("Portal", null, 0, 0, 0, "Untagged", false);
        ARController ar = Make("ARController", null, 0, 0, 0, "ARController").AddComponent<ARController>();
        ar.portal = portal;
        ar.snackBar = Make("SnackBar");
        RoomController room = portal.AddComponent<RoomController>();
        // The gate trigger spans, in the portal's frame, x -0.6 to 0.6, y -0.1 to 2.1 and z 0.1 to
        // 0.5, just in front of the gate plane. It sits on the portal object, so RoomController
        // gets its trigger messages.
        BoxCollider gateTrigger = Box(portal, 1, true);
        gateTrigger.center = new Vector3(0, 1, 0.3f);
        gateTrigger.size = new Vector3(1.2f, 2.2f, 0.4f);
        Make("Gate", portal, 0, 0, 0, "Gate");
        room.maskOutside = Make("MaskOutside", portal);
        room.maskInside = Make("MaskInside", portal);
        room.halfObjects = Make("HalfObjects", portal);
        room.hideRoom = Make("HiddenRoom", portal);
        room.visibleRoom = Make("VisibleRoom", portal);
        // The base zone spans x -2 to 2, y 0 to 3 and z -3 to 1, reaching 1 m in front of the
        // gate. The laboratory zone below covers z -3 to 0 only.
        BoxCollider baseZone = Box(Make("GeoZoneBase", portal, 0, 1.5f, -1), 1, true);
        baseZone.size = new Vector3(4, 3, 4);
        BoxCollider laboratoryZone = Box(Make("GeoZoneLaboratory", portal, 0, 1.5f, -1.5f), 1, true);
        laboratoryZone.size = new Vector3(4, 3, 3);
        // The order matters: LiftController sets zoneId 0 on the base floor and 1 in the
        // laboratory.
        geoDefense.zones = new[] { baseZone, laboratoryZone };

        GameObject audio = Make("AudioController");
        audio.AddComponent<AudioSource>();
        AudioController audioController = audio.AddComponent<AudioController>();
        // Fourteen blank clips: 0 click, 1 done, 13 wrong, and effect2 to effect12 in between,
        // matching AudioController's tooltip.
        audioController.defaultEffects = Enumerable.Range(0, 14).Select(i => Art<AudioClip>(i == 0 ? "click" : i == 1 ? "done" : i == 13 ? "wrong" : "effect" + i)).ToArray();
        // AudioController.Start plays every room effect at the effects volume, so the hum starts
        // with the scene.
        audioController.roomEffects = new[] { Make("ForceFieldHum", audio).AddComponent<AudioSource>() };
        BreadCrumbsManager crumbs = Make("BreadCrumbs").AddComponent<BreadCrumbsManager>();

        // The lift, its code panel and the two floors.
        GameObject liftObject = Make("Lift", room.visibleRoom);
        // The lift object and its door each get an Animator; the door's Animator is also handed to
        // FutureController as doorLift.
        liftObject.AddComponent<Animator>();
        LiftController lift = liftObject.AddComponent<LiftController>();
        lift.doorAnimator = Make("LiftDoor", liftObject).AddComponent<Animator>();
        // The panel sits at (0, 1.5, -1.6) relative to the lift, has no collider of its own and
        // starts hidden.
        GameObject panelObject = Around("LiftPanel", liftObject, 0, false);
        panelObject.SetActive(false);
        panelObject.AddComponent<Renderer>();
        CodePanel3D panel = lift.codePanel3D = panelObject.AddComponent<CodePanel3D>();
        // Texture 0 is shown first; LiftController.ToFloor picks 1 for the base floor and 2 for
        // the laboratory.
        panel.backgroundTextures = new[] { Art<Texture2D>("panel_default"), Art<Texture2D>("panel_base"), Art<Texture2D>("panel_laboratory") };
        panelObject.GetComponent<Renderer>().materials[0].mainTexture = panel.backgroundTextures[0];
        // Every entry lies within 0 to 8, the indexes of the nine points built below.
        panel.pointsCode = new[] { 1, 4, 5, 8, 7, 6, 3, 4 };
        panel.crumbs = crumbs;
        GameObject points = Make("PanelLiftPoints", panelObject);
        // One thin 0.16 m plate covers the whole grid, which spans 0.1 m, so the points share one
        // collider instead of one each.
        Box(points, 0.16f).size = new Vector3(0.16f, 0.16f, 0.01f);
        // Point i sits in column i % 3 and row i / 3 (integer division), 5 cm apart: 0 at (-0.05,
        // 0.05) top left, 4 at the centre, 8 at (0.05, -0.05) bottom right.
        panel.points = Enumerable.Range(0, 9).Select(i => Make("Point" + i, points, (i % 3 - 1) * 0.05f, (1 - i / 3) * 0.05f).AddComponent<SpriteRenderer>()).ToArray();
        panel.line = Make("Line", Make("PanelLiftLines", panelObject)).AddComponent<SpriteRenderer>();
        panel.line.sprite = Art<Sprite>("line");
        // Down is at x 0.16 and up at -0.16; both are tagged Interaction and get 6 cm boxes.
        panel.downButton = Make("DownLiftButton", panelObject, 0.16f, 0, 0, "Interaction");
        panel.upButton = Make("UpLiftButton", panelObject, -0.16f, 0, 0, "Interaction");
        Box(panel.downButton, 0.06f);
        Box(panel.upButton, 0.06f);

        GameObject baseFloor = lift.baseFloor = Make("BaseFloor", room.visibleRoom);
        // The charger at 60 degrees is the base-floor object wired to the lift, through
        // FuseController.
        GameObject charger = Around("fuse_charger", baseFloor, 60);
        charger.AddComponent<Animator>();
        charger.AddComponent<FuseController>().liftController = lift;
        Around("fuse_box", baseFloor, 90);
        Around("fluorescent_light_lift_base", baseFloor, 120);
        Around("socle_light_lift", baseFloor, -60);
        // The stick's Animator starts disabled.
        Around("metallic_stick", baseFloor, -90).AddComponent<Animator>().enabled = false;
        Around("glass_box_glasses", baseFloor, -120);
        // The night glasses' collider starts disabled, so Engine's box list skips it until a
        // script enables it.
        Around("night_glasses", baseFloor, -150).GetComponent<BoxCollider>().enabled = false;

        // Starts inactive, so none of its colliders count, the exit gate's included, until
        // LiftController switches floors.
        GameObject laboratory = lift.laboratoryFloor = Make("LaboratoryFloor", room.visibleRoom, 0, 0, 0, "Untagged", false);
        // The holder itself has no collider; the screwdriver child at its origin carries the tag
        // and the box.
        GameObject holder = Around("ScrewdriverHolder", laboratory, 60, false);
        holder.AddComponent<Animator>();
        AnimationEvents screwdriverEvents = holder.AddComponent<AnimationEvents>();
        Box(Make("screwdriver", holder, 0, 0, 0, "Interaction"), 0.1f);
        Around("Breather", laboratory, 90);
        Around("battery", laboratory, 120).AddComponent<Animator>();
        Around("antenna", laboratory, -60).AddComponent<Animator>();
        Around("chip", laboratory, -90);
        GameObject chassis = Around("chassis", laboratory, -120);
        Around("pedestal", laboratory, 150);
        GameObject chassisBase = Around("chassis_base", laboratory, 180);
        Make("Force_Field", laboratory, 0, 1.5f, -2.5f);
        // The exit trigger spans z -2.9 to -2.7, behind the force field at -2.5.
        GameObject exit = Make("ExitGate", laboratory, 0, 1.5f, -2.8f);
        Box(exit, 1, true).size = new Vector3(1, 3, 0.2f);

        // The canvas of the room's UI.
        GameObject canvas = Ui("FutureCanvas", null);
        FutureUI ui = canvas.AddComponent<FutureUI>();
        canvas.AddComponent<GraphicRaycaster>();
        canvas.AddComponent<EventSystem>();
        FutureController future = canvas.AddComponent<FutureController>();
        // Each item becomes a button named Board plus board index plus item, for example
        // Board1Screws, with lower-case sprite names such as screws_selected.
        string[][] items = { new[] { "Charger", "Light", "Stick" }, new[] { "Screwdriver", "Screws", "Battery", "Antenna", "Chip" }, new[] { "Chassis", "Chip" } };
        ui.itemsBoards = new ItemsBoard[3];
        for (int b = 0; b < 3; b++)
        {
            // Boards start hidden along the bottom of the screen, centred at y 100 and 200 tall.
            ItemsBoard board = ui.itemsBoards[b] = Ui("ItemsBoard" + b, canvas, 540, 100, 1080, 200, false).AddComponent<ItemsBoard>();
            board.buttons = new Image[items[b].Length];
            board.selectedSprites = items[b].Select(i => Art<Sprite>(i.ToLower() + "_selected")).ToArray();
            board.unselectedSprites = items[b].Select(i => Art<Sprite>(i.ToLower())).ToArray();
            for (int i = 0; i < items[b].Length; i++)
            {
                int id = i;
                // Buttons sit at x 140, 340, 540, 740 and 940 for up to five items; id is copied
                // per pass as in the main menu.
                board.buttons[i] = Press("Board" + b + items[b][i], board.gameObject, () => board.ToggleStateButton(id), 140 + 200 * i, 100).GetComponent<Image>();
                // Every slot starts with the empty sprite; the item sprites stay on the board.
                board.buttons[i].sprite = Art<Sprite>("slot_empty");
            }
        }
        // When the holder's clip ends, board 1 shows its button 1, Screws in the list above, in
        // the off state.
        screwdriverEvents.itemsBoard = ui.itemsBoards[1];
        screwdriverEvents.buttonId = 1;
        GameObject timer = Ui("CountDown", canvas, 540, 1800, 300, 100);
        Label("CountDownText", timer);
        future.countdownTimer = timer.AddComponent<CountDownTimer>();
        // One click opens popup 0, the pause menu, and pauses the room; ShowMainPopup closes any
        // other main popup first.
        ui.menuButton = Press("RoomMenuButton", canvas, () => { ui.ShowMainPopup(0); room.PauseGame(); }, 100, 1800).gameObject;
        // The popups are built inactive; buttons given no position take the screen's centre.
        GameObject pause = Ui("PausePopup", canvas, active: false);
        Press("ResumeButton", pause, room.ResumeGame);
        Press("PauseMainButton", pause, ui.LoadMainScene, 540, 700);
        GameObject alert = Ui("AlertPopup", canvas, active: false);
        alert.AddComponent<GeoDefensePopUp>();
        GameObject gameOver = Ui("GameOverPopup", canvas, active: false);
        ui.gameOverText = Label("GameOverText", gameOver);
        Press("GameOverMainButton", gameOver, ui.LoadMainScene, 540, 700);
        GameObject complete = Ui("CompletePopup", canvas, active: false);
        Press("CompleteMainButton", complete, ui.LoadMainScene, 540, 700);
        // This order must match FutureUI's indexes: 0 pause, 1 geodefense alert, 2 game over, 3
        // complete.
        ui.mainPopups = new[] { pause, alert, gameOver, complete };
        GameObject intro = Ui("IntroPopup", canvas, active: false);
        Press("IntroCloseButton", intro, ui.CloseGamePopup);
        ui.gamePopups = new[] { intro };
        // Press gets no handler because the handler belongs to the NightVisionUI created on this
        // same line; it is attached right after.
        NightVisionUI nightVision = future.nightVisionUI = Press("NightVisionButton", canvas, null, 980, 960).gameObject.AddComponent<NightVisionUI>();
        nightVision.GetComponent<Button>().onClick.AddListener(nightVision.SwitchGlasses);
        // The overlay starts hidden, so the first click shows it.
        nightVision.nightVision = Make("NightVision", nightVision.gameObject, 0, 0, 0, "Untagged", false);

        future.roomController = room;
        future.exitGate = exit.AddComponent<ExitGate>();
        future.crumbs = crumbs;
        future.doorLift = lift.doorAnimator;
        // The screws object hangs under the chassis.
        future.screwsLaboratory = Make("screws", chassis);
        future.chassisBase = chassisBase;
        // This AnimationEvents has no board, so its end event only sets isFinish.
        future.chipBaseAnimationEvents = Make("chip_base", chassisBase).AddComponent<AnimationEvents>();
        future.liftController = lift;
    }
}
