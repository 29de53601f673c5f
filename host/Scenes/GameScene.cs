// The game scene: its SceneContext (GameSceneInstaller, QuestInstaller), the managers, the cameras,
// the player and the HUD with its panels, as the scene file holds them.
using System.Collections.Generic;
using Control;
using GameItems;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using static Inspector;
using ContextMenu = GameItems.ContextMenu;

public static partial class SceneSetups
{
    /// <summary>
    /// Builds the game scene by creating objects in an order that later steps depend on.
    /// ItemPrefabs runs first so that every later load of an item prefab finds it complete.
    /// InventoryDB is added before GameHud, which looks it up with FindObjectOfType. The cameras
    /// are made before the player, which is wired to their transforms. The player is made before
    /// GameSettings, which finds ThirdPersonUserControl. GameHud adds the SettingsController and
    /// the settings panel (panels[3]) before GameSettings fills that panel.
    /// </summary>
    [Scene("GameScene")]
    static void GameScene()
    {
        // The prefabs are loaded by path and shared, so the components added here are what every
        // later load and clone of these paths carries.
        ItemPrefabs();

        var context = Add<SceneContext>("SceneContext");
        var gameInstaller = context.gameObject.AddComponent<GameSceneInstaller>().Set("_installSave", true);
        var questInstaller = context.gameObject.AddComponent<QuestInstaller>();
        // Zenject's SceneContext runs only the installers in its Installers list, so adding the
        // components to its object is not enough on its own; each one is also registered here.
        context.Installers.Add(gameInstaller);
        context.Installers.Add(questInstaller);

        // The managers.
        Add<SmartPool>("SmartPool");
        Add<ContiniousEffectsRunner>("ContiniousEffects");
        Add<Core.QuestSystem.QuestPlayerStatsChecker>("QuestPlayerStatsChecker");
        // The opening of a new game: it starts the tutorial hints.
        Add<Cutscenes.NewGameCutscene>("NewGameCutscene");
        // activate is given an empty array rather than left unset.
        var save = Add<SaveController>("SaveController");
        save.activate = new GameObject[0];
        save.isDestroyOnSave = false;
        // The sun is created first so that its transform can be handed to SunController's private
        // _sun field on the next line.
        var sunLight = Add<Light>("Sun");
        Add<SunController>("SunController").Set("_sun", sunLight.transform);
        Add<DayTime>("DayTime");
        Add<TamingRod>("TamingRod");
        Add<TeleportManager>("TeleportManager");
        Add<MatrixManager>("MatrixManager");
        Add<EnvironmentManager>("EnvironmentManager");
        var fishing = Add<Fishing.FishingSystem>("FishingSystem");
        Add<TakeCameraScreenshot>("TakeCameraScreenshot");
        Add<InteractionController>("InteractionController");
        var location = Add<LocationManager_v2>("LocationManager");
        // With these values the visibility radius spans two and a half segments (250 / 100).
        location.segmentScale = 100f;
        location.changeStep = 1f;
        location.visibilityRadius = 250f;
        // The SoundSystem sits on the AudioSource's own object. The GetComponent on the next line
        // therefore returns the AudioSource just added.
        var sound = Add<AudioSource>("SoundSystem").gameObject.AddComponent<SoundSystem>();
        sound.Set("audioSource", sound.GetComponent<AudioSource>());
        // Each clip is loaded from Resources/Sounds by name through Clip below.
        sound.placeSound = Clip("place"); sound.eatSound = Clip("eat"); sound.goldSound = Clip("gold");
        sound.buttonClickSound = Clip("click"); sound.takeItemSound = Clip("take");
        sound.underwater = Clip("underwater"); sound.beach = Clip("beach");
        sound.jungleDay = Clip("jungleDay"); sound.jungleNight = Clip("jungleNight");

        // The rig comes before the player because GamePlayer hands the rig's transforms to
        // ThirdPersonUserControl, PlayerAnimator and PlayerAttack.
        var cameras = GameCameras();
        // The script execution order puts the bag's scripts before PlayerStats, whose givers hand out quests that read
        // the bag: InventoryDB's Awake marks a new game's bag to be made, BelongingsStackManager's OnEnable listens for
        // the bag's database to connect to stack it (the scene's scripts awake in creation order).
        Add<InventoryDB>("InventoryDB");
        Add<BelongingsStackManager>("BelongingsStackManager");
        var player = GamePlayer(cameras);
        // The sound system gets the player's transform only here, once GamePlayer has made the
        // player.
        sound.player = player.transform;
        // GameHud needs the player to hook the run, crouch and use controls to its UserControl and
        // ThirdPersonUserControl.
        var ui = GameHud(player);
        CookingAndPets(ui);
        HudControls(ui);
        // The start's tutorial: the first run asks for the camera sensitivity, then every start opens the settings
        // dialog; the HUD comes back when it is confirmed.
        var tutorial = Add<TutorialSystem>("TutorialSystem");
        tutorial.panels = new GameObject[0];
        // The sensitivity panel is a child of the game canvas, so GameHud must already have made
        // that canvas.
        tutorial.sensetivityCanvas = Go("SensitivityPanel", ui.gameCanvas.transform);
        Btn("SensitivityOk", tutorial.sensetivityCanvas.transform, () => tutorial.SetSensetivityFlag(true));
        // The panel starts hidden; the tutorial is what shows it.
        tutorial.sensetivityCanvas.SetActive(false);
        tutorial.setSettings = true;
        // GameSettings needs the tutorial because its OK button calls SetSettingsFlag. It must
        // also run before the menu loop below, which looks up the Settings button it adds to the
        // HUD. Find returns null for a name it does not find, and the GetComponent on that null
        // would then throw.
        GameSettings(ui, tutorial);
        GameHints(ui);
        // The HUD's buttons that open a menu report it to the quests.
        foreach (var menu in new[] { "Bag", "Equipment", "Map", "Crafting", "Shop", "Pets", "Settings" })
            ReportsMenu(Find(ui.panels[1], menu).GetComponent<Button>());
        // The fishing panel: tap to hook a biting fish, swipe to pull it out.
        Btn("FishTap", ui.gameCanvas.transform, fishing.Tap);
        // Like FishTap above, this button hands its press straight to the fishing system made
        // earlier in this method.
        Btn("FishSwipe", ui.gameCanvas.transform, fishing.Swipe);
        // GameSea gets the game canvas so that its underwater overlay and oxygen panel are part of
        // the HUD.
        GameSea(ui.gameCanvas.transform);
    }

    /// <summary>The sea around the islands: its surface at GameWater.WaterLevel, salt water for the bucket.</summary>
    static void GameSea(Transform hud)
    {
        // The sea is a thin trigger box, not a solid floor, so the player can pass into it.
        var sea = Add<BoxCollider>("Sea");
        sea.gameObject.tag = "Water";
        sea.isTrigger = true;
        // The box is 0.2 m tall and centred 0.1 m below the water level, so it spans from
        // WaterLevel - 0.2 to exactly WaterLevel. Its top face is the surface.
        sea.transform.position = new Vector3(500f, GameWater.WaterLevel - 0.1f, 500f);
        // Centred at x = z = 500 and 3000 m wide, the box runs from -1000 to 2000 on both x and z.
        sea.size = new Vector3(3000f, 0.2f, 3000f);
        sea.gameObject.AddComponent<MeshRenderer>();
        var salt = sea.gameObject.AddComponent<DB_Core>();
        // The data component holds one BadWater item (count 1, rate 1); this is what the sea hands
        // out.
        salt.items = new[] { new Item { id = (int)AllItems.BadWater, name = "BadWater", count = 1, rate = 1 } };
        var water = sea.gameObject.AddComponent<GameWater>();
        water.underwater = Go("Underwater", hud);
        // Both overlays start inactive. The oxygen fill is a child of the oxygen panel, so it
        // hides along with the panel.
        water.underwater.SetActive(false);
        water.oxygenPanel = Go("OxygenPanel", hud);
        water.oxygenPanel.SetActive(false);
        water.oxygenFill = Add<Image>("OxygenFill", water.oxygenPanel.transform);
        // The reflection component sits on the sea's own object, beside the MeshRenderer added
        // above.
        water.reflect = sea.gameObject.AddComponent<AQUAS_Reflection>();
    }

    /// <summary>
    /// Loads from Resources/Sounds. Resources.Load returns null when no clip has that name, so a
    /// missing sound leaves its field null.
    /// </summary>
    static AudioClip Clip(string name) { return Resources.Load<AudioClip>("Sounds/" + name); }

    /// <summary>The camera rig that follows the player: third-person, first-person and near-plane cameras.</summary>
    static CameraSetup GameCameras()
    {
        var setup = Add<CameraSetup>("Cameras");
        var follow = setup.gameObject.AddComponent<SimpleFollow>();
        // The offset lifts the rig 1.6 m, which is 0.2 m below the top of the player's 1.8 m
        // controller in GamePlayer.
        follow.makeInstance = true;
        follow.deltaPosition = new Vector3(0f, 1.6f, 0f);
        var fp = Add<Camera>("FPCamera", setup);
        // The MainCamera tag makes Camera.main return the first-person camera.
        fp.gameObject.tag = "MainCamera";
        var tp = Add<Camera>("TPCamera", setup);
        tp.gameObject.AddComponent<Animator>();
        // The third-person camera starts disabled, so the scene opens in first person.
        tp.enabled = false;
        // The near-plane camera is a child of the first-person camera, so it moves and turns with
        // it.
        var np = Add<Camera>("NPCamera", fp);
        // The lens goes on the first-person camera's object, where AquaLens is added.
        FirstPersonLens(fp);
        setup.FPCamera = fp;
        setup.TPCamera = tp;
        setup.NPCamera = np;
        return setup;
    }

    static PlayerStats GamePlayer(CameraSetup cameras)
    {
        var go = Go("Player");
        // The Player tag lets other objects tell the player's colliders apart by tag.
        go.tag = "Player";
        // The spawn on island_1000's shore; the character controller is the body (LocationManager_v2 holds it
        // still while the island loads, PlayerAttack's aim skips it), so the rigidbody the third-person character
        // needs is kinematic and the capsule it sizes for crouching is off.
        go.transform.position = new Vector3(50f, GroundHeight, 50f);
        var body = go.AddComponent<Rigidbody>();
        body.isKinematic = true;
        var controller = go.AddComponent<CharacterController>();
        // A height of 1.8 m centred at 0.9 m spans y from 0 to 1.8 above the pivot, so the feet
        // rest on the transform's position.
        controller.height = 1.8f; controller.radius = 0.3f; controller.center = new Vector3(0f, 0.9f, 0f);
        var capsule = go.AddComponent<CapsuleCollider>();
        // The capsule copies the controller's exact dimensions, so if it is ever enabled it
        // matches the body.
        capsule.height = 1.8f; capsule.radius = 0.3f; capsule.center = new Vector3(0f, 0.9f, 0f);
        capsule.enabled = false;
        var anim = go.AddComponent<Animator>();
        // The AudioSource is added before PlayerAttack so that the GetComponent a few lines down
        // finds it.
        go.AddComponent<AudioSource>();
        go.AddComponent<ThirdPersonCharacter>();
        // m_CameraAxis is the whole rig's transform, while FPCamera is the first-person camera's
        // own transform.
        var control = go.AddComponent<ThirdPersonUserControl>().Set("m_CameraAxis", cameras.transform).Set("FPCamera", cameras.FPCamera.transform);
        var animator = go.AddComponent<PlayerAnimator>();
        // PlayerAnimator's nested charMain and camTP fields are filled in place. The animator and
        // the controller are the ones added above.
        animator.charMain.anim = anim;
        animator.charMain.charContr = controller;
        // The third-person camera's part is given the camera itself and the player as its target.
        animator.camTP.camTrans = cameras.TPCamera.transform;
        animator.camTP.targetTrans = go.transform;
        var stats = go.AddComponent<PlayerStats>();
        // UserControl is found later by GameHud through GetComponent on the returned PlayerStats'
        // object.
        go.AddComponent<UserControl>();
        var attack = go.AddComponent<PlayerAttack>();
        attack._audioSource = go.GetComponent<AudioSource>();
        attack.cameraTransform = cameras.FPCamera.transform;
        // Each sound list holds a single clip.
        attack.HitTree = new[] { Clip("hitTree") };
        attack.HitRock = new[] { Clip("hitRock") };
        attack.BowShoot = new[] { Clip("bowShoot") };
        // nearestDrop starts as an empty list rather than null.
        var equip = go.AddComponent<EquipSystem>().Set("nearestDrop", new List<DB_Core>());
        equip.rightHand = Go("RightHand", go.transform).transform;
        equip.leftHand = Go("LeftHand", go.transform).transform;
        // Arrows take their starting transform from the right hand made just above.
        attack.arrowDot = equip.rightHand;
        var pickup = Add<PickupTrigger>("PickupTrigger", go.transform);
        pickup.spCollider = pickup.gameObject.AddComponent<SphereCollider>();
        pickup.spCollider.isTrigger = true;
        // The pickup trigger is a child sphere 2.5 m in radius around the player.
        pickup.spCollider.radius = 2.5f;
        pickup.Set("dirty", new Collider[0]);
        return stats;
    }

    static InterfaceController GameHud(PlayerStats player)
    {
        // Unity's UI components get no pointer or touch input without an EventSystem in the scene.
        Add<UnityEngine.EventSystems.EventSystem>("EventSystem");

        var canvas = Add<Canvas>("GameCanvas");
        // The canvas is laid out at 1920 by 1080.
        canvas.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
        var hud = Go("HUD", canvas);
        var playerCanvas = Go("PlayerCanvas", canvas);
        var inventoryTab = Go("InventoryTab", playerCanvas.transform);
        var craftTab = Go("CraftTab", playerCanvas.transform);
        var equipTab = Go("EquipTab", playerCanvas.transform);
        var mapTab = Go("MapTab", playerCanvas.transform);
        var container = Go("ContainerInventory", inventoryTab.transform);
        var chestPanel = Go("ChestPanel", canvas);
        var rateUs = Go("RateUsPanel", canvas);
        var gameOver = Go("GameOverPanel", canvas);
        // The game-over panel starts hidden.
        gameOver.SetActive(false);

        var controls = new PlayerControls();
        controls.hit = Btn("Hit", hud.transform).gameObject;
        controls.use = Btn("Use", hud.transform).gameObject;

        var ui = Add<InterfaceController>("InterfaceController");
        ui.gameCanvas = canvas.gameObject;
        ui.PlayerCanvas = playerCanvas;
        // The tabs are listed in this order: inventory, equipment, map, craft.
        ui.PlayerTabs = new[] { inventoryTab, equipTab, mapTab, craftTab };
        ui.InventroyTab = inventoryTab;
        ui.containerInventory = container;
        ui.gameOverPanel = gameOver;
        // The indices in this array are used elsewhere: 0 menu, 1 HUD, 2 player canvas, 3
        // settings, 4 shop, 5 map, 6 sleep, 7 build, 8 chest, 9 rate-us. SetActivePanel(1),
        // panels[3] and panels[4] depend on this order, so reordering the array breaks them.
        ui.panels = new[] { Go("MenuPanel", canvas), hud, playerCanvas, Go("SettingsPanel", canvas), Go("ShopPanel", canvas),
            Go("MapPanel", canvas), Go("SleepPanel", canvas), Go("BuildPanel", canvas), chestPanel, rateUs };
        ui._playerControls = controls;
        ui.runToggle = Add<Toggle>("RunToggle", hud.transform);
        ui.crouchToggle = Add<Toggle>("CrouchToggle", hud.transform);
        ui.damageIndicator = Add<Image>("DamageIndicator", hud.transform);
        ui.sleepImage = Add<Image>("SleepImage", canvas);
        ui.levelText = Label("Level", hud.transform);
        ui.experienceFill = Add<Image>("Experience", hud.transform);
        ui.inventoryFullMark = Go("InventoryFull", hud.transform);
        ui.healthFill = Add<Image>("Health", hud.transform);
        ui.eatFill = Add<Image>("Eat", hud.transform);
        ui.waterFill = Add<Image>("Water", hud.transform);
        ui.madnessFill = Add<Image>("Madness", hud.transform);
        ui.timeArrow = Go("TimeArrow", hud.transform).transform;
        // Only the HUD is left active. Objects created under the canvas after this line are not
        // affected by it.
        foreach (var p in ui.panels) p.SetActive(p == hud);
        // Only the inventory tab starts active.
        foreach (var t in ui.PlayerTabs) t.SetActive(t == inventoryTab);

        var userControl = player.GetComponent<UserControl>();
        var tpControl = player.GetComponent<ThirdPersonUserControl>();
        // Each toggle feeds both control scripts, so run and crouch stay in step between them.
        ui.runToggle.onValueChanged.AddListener(userControl.OnSetRun);
        ui.runToggle.onValueChanged.AddListener(tpControl.SetRun);
        ui.crouchToggle.onValueChanged.AddListener(userControl.SetCrouch);
        ui.crouchToggle.onValueChanged.AddListener(tpControl.SetCrouch);
        controls.use.GetComponent<Button>().onClick.AddListener(userControl.Use);

        // The inventory.
        var inventory = Object.FindObjectOfType<InventoryDB>();
        // InventoryDB was found above with FindObjectOfType. If GameScene had not added it first,
        // that lookup would return null and these assignments would throw.
        inventory.prefabSlotInventory = SlotPrefab<InventorySlot>("InventorySlot");
        inventory.prefabChestInventory = SlotPrefab<ChestSlot>("ChestSlot");
        // The chest slot gets a second PersistentCall, so a click on a cloned chest slot calls its
        // Use as well as the SetActive that SlotPrefab hooks up.
        inventory.prefabChestInventory.AddComponent<PersistentCall>().Set(inventory.prefabChestInventory.GetComponent<ChestSlot>(), "Use");
        inventory.prefabSlotCraft = SlotPrefab<CraftSlot>("CraftSlot");
        var craftSlot = inventory.prefabSlotCraft.GetComponent<CraftSlot>();
        craftSlot.inventoryCount = Label("InventoryCount", craftSlot);
        craftSlot.slash = Label("Slash", craftSlot);
        // badColor is set to red on the craft slot prefab.
        craftSlot.badColor = Color.red;
        inventory.prefabRecepieSlot = SlotPrefab<RecepieSlot>("RecepieSlot");
        // The empty slot prefab carries only an Image and no slot component.
        inventory.prefabEmptySlotInventory = GameObject.CreatePrefab("EmptySlot");
        inventory.prefabEmptySlotInventory.AddComponent<Image>();
        inventory.Set("_inventoryCapacityCountText", Label("Capacity", inventoryTab.transform));
        // The bag button opens the inventory tab on all categories; the category toggles (index = filter) rebuild it.
        var bag = Btn("Bag", hud.transform, () => { ui.SetActiveTab(inventoryTab); inventory.CreatingInventorySlots(0); });
        // The bag's new-item mark: shown by a pickup, hidden when the bag is opened.
        var mark = Go("Mark", bag);
        // The mark starts hidden, and BagView is given it to show and hide.
        mark.SetActive(false);
        bag.gameObject.AddComponent<BagView>().Set("mark", mark);
        // Closing the bag returns to panel 1, the HUD.
        Btn("CloseBag", playerCanvas.transform, () => ui.SetActivePanel(1));
        var categories = Add<ToggleGroup>("Categories", inventoryTab.transform);
        // There is one toggle per ItemTypes value from 0 up to Supply. Toggle i asks for category
        // i, and 0 is the filter the bag button uses.
        var toggles = new Toggle[(int)ItemTypes.Supply + 1];
        for (int i = 0; i < toggles.Length; i++)
        {
            // The loop index is copied into a new variable. A C# for loop shares one variable
            // across iterations, so a lambda capturing i itself would see its final value on every
            // toggle.
            int filter = i;
            toggles[i] = Add<Toggle>("Category" + (ItemTypes)i, categories);
            toggles[i].group = categories;
            // Only a toggle turning on rebuilds the grid. Without the check, the toggle the group
            // turns off would trigger a second rebuild.
            toggles[i].onValueChanged.AddListener(on => { if (on) inventory.CreatingInventorySlots(filter); });
        }
        inventory.Set("_categoryTogglesGroup", categories).Set("_categoryToggles", toggles);
        var fast = Add<FSManager>("FastSlots", canvas);
        // There are three fast slots, made in the scene rather than cloned, so SlotIn hooks their
        // clicks directly.
        fast.Set("_slots", new[] { SlotIn<InventorySlot>("FastSlot1", fast), SlotIn<InventorySlot>("FastSlot2", fast), SlotIn<InventorySlot>("FastSlot3", fast) });

        // The item panels.
        var description = Add<ItemDescription>("ItemDescription", inventoryTab.transform);
        // The description panel is a child of the ItemDescription object.
        var descPanel = Go("DescriptionPanel", description);
        description.Set("panel", descPanel).Set("item", Add<Image>("Icon", descPanel.transform))
            .Set("name", Label("Name", descPanel.transform)).Set("description", Label("Description", descPanel.transform))
            .Set("_iconDescription", Label("IconDescription", descPanel.transform))
            .Set("_eatButton", Btn("Eat", descPanel.transform, description.Eat).gameObject)
            .Set("_placeButton", Btn("Place", descPanel.transform, description.Place).gameObject)
            .Set("_equipButton", Btn("Equip", descPanel.transform, description.Equip).gameObject)
            .Set("_refreshButton", Btn("Refresh", descPanel.transform, description.Refresh).gameObject)
            .Set("_feedButton", Btn("Feed", descPanel.transform, description.Feeding).gameObject)
            .Set("_fastUsageButton", Btn("FastUsage", descPanel.transform, description.SetFastUsageSlot).gameObject)
            .Set("_deleteButton", Btn("Delete", descPanel.transform, description.DeleteStack).gameObject);
        // Each label is named after the private field it fills, so each name here must match a
        // field on ItemDescription.
        foreach (var field in new[] { "_waterScore", "_healthScore", "_eatScore", "_durabilityScore", "_damageScore", "_rangeScore",
            "_armorBonus", "_healthBonus", "_runspeedBonus", "_madnessRegen", "_refreshText" })
            description.Set(field, Label(field, descPanel.transform));
        // The sprites load from Resources/Stats in DescribedStats' order. ConvertAll keeps that
        // order, and a missing sprite comes back null.
        description.Set("_statsImages", System.Array.ConvertAll(DescribedStats, s => Resources.Load<Sprite>("Stats/" + s)));

        var menu = Add<ContextMenu>("ContextMenu", canvas);
        // The context menu gets a Canvas of its own.
        menu.gameObject.AddComponent<Canvas>();
        menu.Set("_eatButton", Btn("Eat", menu, menu.Eat).gameObject).Set("_placeButton", Btn("Place", menu, menu.Place).gameObject)
            .Set("_equipButton", Btn("Equip", menu, menu.Equip).gameObject).Set("_throwButton", Btn("Throw", menu).gameObject)
            .Set("_feedButton", Btn("Feed", menu, menu.Feeding).gameObject).Set("_fastUsageButton", Btn("FastUsage", menu, menu.SetFastUsageSlot).gameObject);

        var error = Add<ErrorDialog>("ErrorDialog", canvas);
        var errorPanel = Go("ErrorPanel", error);
        // The error panel starts hidden. Only the Store button is given a handler here.
        errorPanel.SetActive(false);
        error.Set("panel", errorPanel).Set("errorText", Label("ErrorText", errorPanel.transform))
            .Set("ActionButton", Btn("Action", errorPanel.transform).gameObject)
            .Set("CloseButton", Btn("Close", errorPanel.transform).gameObject)
            .Set("StoreButton", Btn("Store", errorPanel.transform, error.Btn_visitStore).gameObject);

        var tips = Add<TipsController>("Tips", canvas);
        tips.Set("tipText", Label("TipText", tips)).Set("background", Add<Image>("TipBackground", tips)).Set("border", Add<Image>("TipBorder", tips));

        // The equipment panel's script sits on the canvas (PlayerStats asks for it at start, before any tab opens);
        // its slots are in the equipment tab.
        var equipPanel = canvas.gameObject.AddComponent<Interface_Equip>();
        // This one array orders both the equipment slots and each doll's parts, so each doll has
        // one part for each slot.
        var references = new[] { EquipReference.Weapon, EquipReference.Head, EquipReference.Shoes, EquipReference.Chest, EquipReference.Supply };
        foreach (var reference in references)
        {
            var slot = SlotIn<EquipSlot>("EquipSlot" + reference, equipTab.transform);
            slot.Equip = reference;
            equipPanel.slots.Add(slot);
        }
        // The paper dolls (the player's gender shows its own): a part for each slot's item, hidden until it is worn, and
        // the tattoo the player's colour tints.
        var dolls = new List<GALMEZA.CharacterDoll.CharacterDoll>();
        var tattoos = new List<Image>();
        // The man's doll is made first, so dolls[0] and the first tattoo below belong to it, and
        // index 1 to the woman's doll.
        foreach (var name in new[] { "ManDoll", "WomanDoll" })
        {
            var doll = Add<GALMEZA.CharacterDoll.CharacterDoll>(name, equipTab.transform);
            var parts = new List<GALMEZA.CharacterDoll.DollPart>();
            foreach (var reference in references)
            {
                var part = Add<Image>("Wear" + reference, doll);
                // Each worn part starts disabled.
                part.enabled = false;
                parts.Add(new GALMEZA.CharacterDoll.DollPart { WearImage = part, WearReference = reference });
            }
            // Decorations start as an empty list.
            doll.Set("_dollWearImages", parts).Set("_dollDecorationImages", new List<GALMEZA.CharacterDoll.DollDecoration>());
            tattoos.Add(Add<Image>("Tattoo", doll));
            dolls.Add(doll);
        }
        equipPanel.Set("_manDoll", dolls[0]).Set("_womanDoll", dolls[1]).Set("_tattooImages", tattoos.ToArray());

        var attackButton = Add<Interface_AttackButton>("AttackButton", hud.transform);
        attackButton.Set("_icon", Add<Image>("Icon", attackButton)).Set("_durabilityFill", Add<Image>("Durability", attackButton));
        var target = Add<Interface_TargetInfo>("TargetInfo", hud.transform);
        var targetPanel = Go("TargetPanel", target);
        target.Set("_panel", targetPanel).Set("_nameText", Label("Name", targetPanel.transform))
            .Set("_healthFill", Add<Image>("Health", targetPanel.transform)).Set("_tameFill", Add<Image>("Tame", targetPanel.transform));
        var crosshair = Add<CrossHairIndicator>("CrossHair", hud.transform);
        // The crosshair is placed at the screen's centre in pixels, measured when this runs. For
        // example, a 1920 by 1080 screen gives (960, 540).
        crosshair.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        var crossRoot = Go("CrossRoot", crosshair);
        crosshair.Set("_image", Add<Image>("Image", crossRoot.transform)).Set("root", crossRoot.transform)
            .Set("_fillСircle", Add<Image>("Fill", crossRoot.transform));

        var log = Add<ItemsLogManager>("ItemsLog", canvas);
        // The log's root is its own transform, and its slot prefab is built just below.
        log.root = log.transform;
        log.prefab = GameObject.CreatePrefab("LogSlot");
        var logSlot = log.prefab.AddComponent<LoggingSlot>();
        logSlot.image = Add<Image>("Icon", logSlot);
        logSlot.countText = Label("Count", logSlot);
        logSlot.itemName = Label("Name", logSlot);

        // EffectController is internal to the game: added by its type name.
        var effects = Go("Effects", canvas).AddComponent(typeof(ItemsLogManager).Assembly.GetType("EffectController"));
        var moveIcon = GameObject.CreatePrefab("MoveIcon");
        moveIcon.AddComponent<RectTransform>();
        moveIcon.AddComponent<Image>();
        // IconDynamic is also fetched by its name from the game's assembly. Assembly.GetType
        // returns null when no type has that name.
        var iconDynamic = moveIcon.AddComponent(typeof(ItemsLogManager).Assembly.GetType("IconDynamic"));
        iconDynamic.Set("_img", moveIcon.GetComponent<Image>());
        // The moving icon's destination is the HUD's Bag button, found at any depth.
        var mover = effects.gameObject.AddComponent<Effect2DMoveIcon>().Set("destination", Find(hud, "Bag").gameObject.AddComponent<RectTransform>())
            .Set("canvas", canvas);
        var progress = effects.gameObject.AddComponent<EffectPickupProgress>()
            .Set("pickupIndicator", Add<Image>("PickupIndicator", canvas)).Set("_canvRect", canvas.GetComponent<RectTransform>());
        effects.Set("iconPrefab", moveIcon).Set("effectMoveIcon", mover).Set("effectPickupingProgress", progress);

        var placing = Add<PlacingItemSystem>("PlacingItemSystem");
        placing.itemIcon = Add<Image>("PlaceIcon", hud.transform);
        placing.itemText = Label("PlaceText", hud.transform);
        // Confirm and cancel of a placement go straight to PlacingItemSystem.
        Btn("AcceptPlace", hud.transform, placing.AcceptPlaceItem);
        Btn("CancelPlace", hud.transform, placing.CancelPlaceItem);

        // The settingsCanvas is panels[3], the same panel that GameSettings fills with controls.
        Add<SettingsController>("SettingsController").Set("settingsCanvas", ui.panels[3]);

        // The craft tab, the chest panel and the shop.
        // The craft manager runs from the start (workbenches register with it while its tab is closed); its views
        // are in the craft tab, whose category toggles rebuild the recipe grid.
        var craft = Add<CraftManager>("CraftManager");
        // The craft panel's controller sits on the craft tab itself.
        var craftPanel = craftTab.AddComponent<GameUI.CraftPanel.CraftPanelUIController>();
        var craftCategories = Add<ToggleGroup>("CraftCategories", craftTab.transform);
        foreach (var (name, open) in new (string, System.Action<Toggle>)[] { ("All", craftPanel.Tgl_OverallTab), ("Armor", craftPanel.Tgl_ArmorTab),
            ("Weapons", craftPanel.Tgl_WeaponTab), ("Consumables", craftPanel.Tgl_ConsumablesTab), ("Constructions", craftPanel.Tgl_ConstructionTab) })
        {
            var toggle = Add<Toggle>("Craft" + name, craftCategories);
            toggle.group = craftCategories;
            // Unlike the bag's toggles, this listener ignores the value. The handler gets the
            // toggle on both its turning on and its turning off.
            toggle.onValueChanged.AddListener(_ => open(toggle));
        }
        craft.Set("nameRes", Label("Name", craftTab.transform)).Set("icon", Add<Image>("Icon", craftTab.transform))
            .Set("craftRoot", Go("CraftRoot", craftTab.transform).transform).Set("recepieRoot", Go("RecepieRoot", craftTab.transform).transform)
            .Set("craftIndicator", Add<Image>("CraftIndicator", hud.transform)).Set("craftFill", Add<Image>("CraftFill", craftTab.transform))
            .Set("craftTextTime", Label("CraftTime", craftTab.transform)).Set("craftButton", Btn("Craft", craftTab.transform, craft.CraftItem).gameObject)
            .Set("multiplierText", Label("Multiplier", craftTab.transform)).Set("craftTimeText", Label("CraftTimeText", craftTab.transform));
        // The two buttons step the multiplier by +1 and -1.
        Btn("MultiplierUp", craftTab.transform, () => craft.AddMultiplier(1));
        Btn("MultiplierDown", craftTab.transform, () => craft.AddMultiplier(-1));
        Btn("CancelCraft", craftTab.transform, craft.Cancel);
        AdBtn("SkipCraft", craftTab.transform, Advertise.AdvertiseService.RewardType.SKIP_CRAFT);
        Btn("SkipCraftForGold", craftTab.transform, craft.SkipForGold);
        AdBtn("BuyMissing", craftTab.transform, Advertise.AdvertiseService.RewardType.ADD_RESOURCES);

        // The chest controller listens from the start (a chest opens its panel); its views are in the chest panel.
        var chest = Add<ChestController>("ChestController");
        var chestCategories = Add<ToggleGroup>("ChestCategories", chestPanel.transform);
        var chestToggles = new Toggle[(int)ItemTypes.Supply + 1];
        for (int i = 0; i < chestToggles.Length; i++)
        {
            int filter = i;
            chestToggles[i] = Add<Toggle>("ChestCategory" + (ItemTypes)i, chestCategories);
            chestToggles[i].group = chestCategories;
            // This works the same way as the bag's category toggles: the captured filter, and a
            // refresh only when a toggle turns on.
            chestToggles[i].onValueChanged.AddListener(on => { if (on) chest.RefreshChestSlots(filter); });
        }
        // Closing returns to the HUD and reports a chest opening with null.
        Btn("CloseChest", chestPanel.transform, () => { ui.SetActivePanel(1); GameEvents.EventManager.Instance.OnChestOpen(null); });
        chest.Set("_categoryTogglesGroup", chestCategories).Set("_categoryToggles", chestToggles)
            .Set("_invRoot", Go("InvRoot", chestPanel.transform).transform).Set("_chestRoot", Go("ChestRoot", chestPanel.transform).transform)
            .Set("_countSlider", Add<Slider>("CountSlider", chestPanel.transform)).Set("_acceptButton", Btn("Accept", chestPanel.transform, chest.sliderAcceptButton))
            .Set("_countText", Label("CountText", chestPanel.transform)).Set("_leftArrow", Add<Image>("LeftArrow", chestPanel.transform))
            .Set("_rightArrow", Add<Image>("RightArrow", chestPanel.transform)).Set("_counter", Label("Counter", chestPanel.transform));

        // The shop manager sits inside panels[4], the shop panel.
        var shop = Add<ShopManager>("ShopManager", ui.panels[4].transform);
        shop.resourcesPrefab = GameObject.CreatePrefab("ShopSlot");
        shop.resourcesPrefab.AddComponent<RectTransform>();
        var shopSlot = shop.resourcesPrefab.AddComponent<ShopSlot>();
        // The shop slot prefab is built like the log slot, with labels and an icon under the slot.
        shopSlot.Name = Label("Name", shopSlot); shopSlot.CostText = Label("Cost", shopSlot); shopSlot.Count = Label("Count", shopSlot);
        shopSlot.Icon = Add<Image>("Icon", shopSlot);
        shopSlot.Set("_discountText", Label("DiscountText", shopSlot)).Set("_discountPrice", Label("DiscountPrice", shopSlot))
            .Set("_discountObj", Go("Discount", shopSlot)).Set("_imageRibbon", Go("Ribbon", shopSlot))
            .Set("_oldCostLine", Add<Image>("OldCostLine", shopSlot));
        // Each container is the content of its scroll view (Viewport inside), the view of one shop tab.
        foreach (var field in new[] { "resContainer", "weaponContainer", "armorContainer", "constructionContainer", "foodContainer", "otherContainer", "saleContrainer", "container" })
        {
            // Each string names a ShopManager field. A scroll view called after it holds a
            // Viewport, and inside that a content object with the field's own name.
            var scroll = Add<GameUI.Misc.ScrollRectExtended>(field + "Scroll", shop).Set("OnCompleteMoving", new GameUI.Misc.ScrollRectExtendedEvent());
            scroll.viewport = Add<RectTransform>("Viewport", scroll);
            scroll.content = Add<RectTransform>(field, scroll.viewport);
            // The field is set to the content's transform, so a misspelt name in the list fails
            // here.
            shop.Set(field, scroll.content.transform);
        }
        shop.errorText = Label("ShopError", shop);
        // The free-coins button is stored as its GameObject.
        shop.Set("_freeCoinsBtn", AdBtn("FreeCoins", shop, Advertise.AdvertiseService.RewardType.ADD_GOLD).gameObject);

        var map = Add<MapScr>("Map", mapTab.transform);
        // The map's root is a RectTransform added to the map's own object.
        map.Set("_dotTransform", Add<RectTransform>("Dot", map)).Set("_root", map.gameObject.AddComponent<RectTransform>());
        Add<RectTransform>("Compass", hud.transform).gameObject.AddComponent<CompassScr>();
        return ui;
    }

    /// <summary>The named child (at any depth).</summary>
    static Transform Find(GameObject root, string name)
    {
        // Passing true includes inactive objects, which is needed because every panel except the
        // HUD is inactive by now. The root itself is checked too, and the first name that matches
        // wins.
        foreach (var t in root.GetComponentsInChildren<Transform>(true))
            if (t.name == name) return t;
        // When nothing matches, the result is null, and callers that chain GetComponent on it
        // would throw.
        return null;
    }

    /// <summary>A slot prefab (an asset) with the slot's image, background and count text.</summary>
    static GameObject SlotPrefab<T>(string name) where T : BaseSlot
    {
        // Slot prefabs are assets that get cloned, so their click handler is hooked up through
        // PersistentCall rather than a direct listener.
        var prefab = GameObject.CreatePrefab(name);
        prefab.AddComponent<Image>();
        prefab.AddComponent<Button>();
        var slot = prefab.AddComponent<T>();
        FillSlot(slot);
        // When a clone wakes, its PersistentCall points its button at SetActive on the clone's
        // slot.
        prefab.AddComponent<PersistentCall>().Set(slot, "SetActive");
        return prefab;
    }

    static T SlotIn<T>(string name, Component parent) where T : BaseSlot
    {
        // Slots made directly in the scene are not cloned, so the listener goes straight onto the
        // button.
        var slot = Add<T>(name, parent);
        slot.gameObject.AddComponent<Image>();
        slot.gameObject.AddComponent<Button>().onClick.AddListener(slot.SetActive);
        FillSlot(slot);
        return slot;
    }

    static void FillSlot(BaseSlot slot)
    {
        // The prefab's own item (its icon in the editor); a slot shows another once it is initialized.
        slot.items = new[] { new Item { id = (int)AllItems.Wood, name = "Wood" } };
        slot.image = Add<Image>("Icon", slot);
        // The background is the Image on the slot's own object. Both callers add that Image before
        // calling here, so the lookup finds it.
        slot.backGround = slot.GetComponent<Image>();
        slot.countText = Label("Count", slot);
        // _timer and _blockedState are private fields, so they are set through Set.
        slot.Set("_timer", Label("Timer", slot)).Set("_blockedState", Add<Image>("Blocked", slot));
    }

    /// <summary>
    /// A Button's persistent call as a prefab's Inspector keeps it: the clone's button calls the method on the
    /// clone's own component (the stand-in's Instantiate copies no listeners).
    /// </summary>
    public class PersistentCall : MonoBehaviour
    {
        public Component target;
        public string method;

        /// <summary>
        /// Set returns the component so that it can be chained after AddComponent.
        /// </summary>
        public PersistentCall Set(Component target, string method) { this.target = target; this.method = method; return this; }

        void Awake()
        {
            // The method is looked up by name among instance methods, public or not, that take no
            // parameters. If there is none, call is null.
            var call = target.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            // The lookup runs in each copy's Awake. Unity's Instantiate points a reference to a
            // component inside the copied object at the copy's own component, so target refers to
            // the clone.
            GetComponent<Button>().onClick.AddListener(() => call.Invoke(target, null));
        }
    }

    /// <summary>
    /// The prefabs under Resources/Items that the item data names (the engine stand-in hands out a blank
    /// prefab per name; this gives them the components the game's item prefabs carry).
    /// </summary>
    static void ItemPrefabs()
    {
        // The interaction icons shown over what the player can use (InteractableBase.path).
        foreach (var icon in new[] { "PickUpIcon", "BoatIcon", "FireIcon", "SleepIcon" })
            Prefab(icon).Renderer();

        // What is held: weapons and tools (spawned into the hand by EquipSystem), arrows and hooks.
        foreach (var item in new[] { AllItems.MakeshiftStoneAxe, AllItems.MakeshiftStonePickaxe, AllItems.MakeshiftStoneSpear,
            AllItems.MakeshiftStoneKnife, AllItems.MakeshiftStoneMachete, AllItems.MakeshiftWoodenMace, AllItems.MakeshiftWoodenBow,
            AllItems.MakeshiftBoneKnife, AllItems.MakeshiftBoneAxe, AllItems.MakeshiftBonePickaxe, AllItems.MakeshiftBoneMachete,
            AllItems.MakeshiftBoneSpear, AllItems.MakeshiftBoneBow, AllItems.MakeshiftBoneMace, AllItems.Torch, AllItems.Bucket,
            AllItems.CaneFishingRod, AllItems.RupertCoconut, AllItems.Hook })
            ItemPrefab<DB_Core>(item).gameObject.Renderer();
        // The torch prefab already holds its DB_Core from the loop above. Ensure adds the fire
        // script alongside it.
        var torch = Prefab("Items/" + AllItems.Torch).Ensure<SimpleGameFire>();
        // Child reuses an existing Light or Fire child, so running this again adds no duplicates.
        torch.Set("light", Child(torch, "Light")).Set("fireObject", Child(torch, "Fire"));
        var arrow = ItemPrefab<DB_Core>(AllItems.MakeshiftWoodenArrows);
        var arrowScript = arrow.gameObject.Ensure<ArrowScript>();
        // The arrow script is disabled on the prefab.
        arrowScript.enabled = false;
        arrowScript.Set("trailRenderer", arrow.gameObject.Ensure<TrailRenderer>()).Set("selfTrans", arrow.transform);

        // What is built: the pieces placed from the bag (PlacingItemSystem), which the save tracks.
        foreach (var (item, type) in new[] { (AllItems.WoodenFoundation, BuildingTypes.Foundation), (AllItems.WoodenFloor, BuildingTypes.Floor),
            (AllItems.WoodenWall, BuildingTypes.Wall), (AllItems.Bed, BuildingTypes.Furniture), (AllItems.WorkTable, BuildingTypes.Furniture),
            (AllItems.CookingFire, BuildingTypes.Furniture), (AllItems.StoneCutter, BuildingTypes.Furniture), (AllItems.Smithy, BuildingTypes.Furniture) })
        {
            // Each piece's box is 2 by 1 by 2 m. That matches the 2 m spacing of MatrixPart's
            // build points, so neighbouring pieces touch edge to edge.
            var piece = ItemPrefab<PlaceItem>(item);
            piece.buildingType = type;
            piece.gameObject.Renderer();
            piece.gameObject.Ensure<BoxCollider>().size = new Vector3(2f, 1f, 2f);
            // Placed pieces report construction as their damage type.
            piece.gameObject.Ensure<EnvironmentItemSource>().objectType = DamageType.Construction;
        }
        Prefab("Items/" + AllItems.Bed).Ensure<SleepingPlace>();
        WorkbenchPrefab(AllItems.WorkTable, Workbench.WorkTable);
        WorkbenchPrefab(AllItems.CookingFire, GameItems.Workbench.CookingFire);
        WorkbenchPrefab(AllItems.StoneCutter, GameItems.Workbench.StoneCutter);
        WorkbenchPrefab(AllItems.Smithy, GameItems.Workbench.Smithy);
        // This must follow the loop, which gave the cooking fire its PlaceItem; CookingFirePrefab
        // reads that PlaceItem with GetComponent.
        CookingFirePrefab();
        // MatrixPart also needs the loop's PlaceItem. The four cells give foundation points 2 m
        // away on each side: (2,0,0), (-2,0,0), (0,0,2) and (0,0,-2). A repeated call is skipped
        // by MatrixPart's isMatrixPart check.
        MatrixPart(AllItems.WoodenFoundation, CombinedPoints.FoundationPoint, Vector2.right, Vector2.left, Vector2.up, Vector2.down);
        // Walls join only sideways, with points at x = 2 and x = -2.
        MatrixPart(AllItems.WoodenWall, CombinedPoints.FoundationWall, Vector2.right, Vector2.left);
        SerifPrefab();

        var chest = ItemPrefab<DB_Chest>(AllItems.CaneChest);
        // A chest holds up to 10.
        chest.capacity = 10;
        chest.gameObject.Renderer();
        chest.gameObject.Ensure<BoxCollider>();
        // The PlaceItem is given the same items array as the chest. Arrays are references, so both
        // components share a single array.
        chest.gameObject.Ensure<PlaceItem>().items = chest.items;
        chest.gameObject.Ensure<EnvironmentItemSource>().objectType = DamageType.Construction;
    }

    /// <summary>The item's prefab with its data component holding the item (count 1).</summary>
    static T ItemPrefab<T>(AllItems item) where T : DB_Core
    {
        var core = Prefab("Items/" + item).Ensure<T>();
        // Any items already on the prefab are replaced with a fresh single item. For example,
        // Torch gives id (int)AllItems.Torch, name "Torch", count 1 and rate 1.
        core.items = new[] { new Item { id = (int)item, name = item.ToString(), count = 1, rate = 1 } };
        return core;
    }

    static void WorkbenchPrefab(AllItems item, GameItems.Workbench type)
    {
        // Each workbench prefab gets a single state of its type at level 1.
        Prefab("Items/" + item).Ensure<GameWorkbench>().WbStates = new[] { new WorkbenchState { Type = type, Level = 1 } };
    }

    static GameObject Child(Component parent, string name)
    {
        // Transform.Find looks only at direct children by name. A new child is created only when
        // none matches.
        var child = parent.transform.Find(name);
        return child != null ? child.gameObject : Go(name, parent);
    }

    /// <summary>The Resources prefab of the name (the stand-in's blank placeholder, the same object on every load).</summary>
    static GameObject Prefab(string path) { return Resources.Load<GameObject>(path); }

    /// <summary>Adds the component to the prefab unless it has one already (the placeholder is shared).</summary>
    static T Ensure<T>(this GameObject prefab) where T : Component
    {
        // The existing component is reused, so calls from different setups on the same shared
        // prefab do not stack duplicates.
        return prefab.GetComponent<T>() ?? prefab.AddComponent<T>();
    }

    /// <summary>
    /// Makes sure the prefab has a MeshRenderer and returns it.
    /// </summary>
    static MeshRenderer Renderer(this GameObject prefab) { return prefab.Ensure<MeshRenderer>(); }
}
