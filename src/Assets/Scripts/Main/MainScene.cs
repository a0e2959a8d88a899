/*
 * Load creates three inactive roots that persist across scene loads: Prefabs, Canvas and Managers.
 * The Managers root gets every manager plus one state per screen. Each state's connectorPrefab is
 * a view built by reflection from the connector's public fields. Templates live under the inactive
 * Prefabs root, so the arrow, enemy, movement, spawn and item objects stay inactive copies to
 * instantiate. Because Managers is switched on only after every field is set, its components wake
 * up fully configured. BuildLevels turns enemy and movement templates into the five LevelConfigs,
 * all played in the scenery scene that BuildScenery creates when that scene is loaded.
 */
using System.Collections.Generic;
using System.Reflection;
using Common.Crosspromo;
using Common.Managers;
using Common.Managers.Audio;
using Common.Managers.States.UI;
using Gameplay.Audio;
using Gameplay.Enemies;
using Gameplay.Enemies.Movements;
using Gameplay.Player;
using Gameplay.Rules;
using Gameplay.States;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Gameplay
{
    /// <summary>
    /// Builds in code what the main scene and its prefabs hold, and the scenery scene, then sets the game going.
    /// </summary>
    public static class MainScene
    {
        /// <summary>
        /// Used both for registering BuildScenery and as every level's sceneName, so the two always
        /// agree.
        /// </summary>
        public const string SceneryName = "Scene0";

        /// <summary>
        /// Set in Load before any Prefab call, because Prefab parents its templates here.
        /// </summary>
        private static GameObject prefabs;

        public static void Load()
        {
            // BuildScenery and BuildEnemy assign layers 8 and 9 by number, so these numbers must
            // match theirs.
            Host.SetLayerName(8, "Terrain");
            Host.SetLayerName(9, "Enemy");
            // Registers the builder instead of calling it. The scenery is built only when that
            // scene is loaded.
            Host.RegisterScene(SceneryName, BuildScenery);

            prefabs = Root("Prefabs");

            GameObject canvasObject = Root("Canvas", typeof(RectTransform));
            Canvas canvas = Add<Canvas>(canvasObject);
            canvasObject.SetActive(true);

            // Kept inactive while components are added and configured; it is activated at the end
            // of Load.
            GameObject managers = Root("Managers");
            // UIConnectedState parents every screen under this canvas.
            Add<CanvasManager>(managers).canvas = canvas;
            ConnectionInfoManager connectionInfo = Add<ConnectionInfoManager>(managers);
            connectionInfo.gameName = "archery";
            // Falls back to an empty string when the environment variable is unset, so homeURL is
            // never null.
            connectionInfo.homeURL = System.Environment.GetEnvironmentVariable("GAME_HOME_URL") ?? string.Empty;
            Add<FeedbackManager>(managers).feedbackEmail = "feedback@example.com";
            Add<MixersManager>(managers).mixer = new UnityEngine.Audio.AudioMixer { name = "Main" };
            Add<MusicManager>(managers).music = Resources.Load<AudioClip>("Sounds/Music");
            Add<ShootingManager>(managers).arrowPrefab = BuildArrow();
            Add<LevelsManager>(managers).levels = BuildLevels();
            // Managers that need no settings here go through the same Add, so their serializable
            // fields are filled too.
            foreach (System.Type type in new[] {
                typeof(StateMachineManager), typeof(RetentionNotificationsManager), typeof(StatsManager),
                typeof(SocialPlatformManager), typeof(ClipsManager), typeof(ModelManager), typeof(RulesManager),
                typeof(MovementsManager), typeof(EnemiesSpawnersManager), typeof(ParticlesManager),
                typeof(AchievementsManager), typeof(HeyzapManagerV2), typeof(CrosspromoManager), typeof(GlobalConfig) })
            {
                // Add reuses existing components, so each manager type exists once on this object,
                // which Manager.Get's FindObjectOfType relies on.
                Add(managers, type);
            }
            AddState<LoadingState, LoadingStateConnector>(managers);
            // The background is added after BuildView has made the view's children, so it can be
            // moved in front of them as the first sibling.
            AddBackground(AddState<TitleState, TitleStateConnector>(managers).connectorPrefab);
            ChooseLevelState chooseLevel = AddState<ChooseLevelState, ChooseLevelStateConnector>(managers);
            // onStartSoundConfig can be set right away because Add filled null serializable
            // fields.
            chooseLevel.onStartSoundConfig.clip = Resources.Load<AudioClip>("Sounds/ChooseLevel");
            AddBackground(chooseLevel.connectorPrefab);
            AddState<StartLevelState, StartLevelStateConnector>(managers);
            AddState<LoadSceneryState, LoadSceneryStateConnector>(managers);
            DisplayRulesState displayRules = AddState<DisplayRulesState, DisplayRulesStateConnector>(managers);
            displayRules.onStartSoundConfig.clip = Resources.Load<AudioClip>("Sounds/DisplayRules");
            // windRuleGameObject is a GameObject field, so BuildView gave it a Text, which
            // GetComponent finds here.
            displayRules.connectorPrefab.windRuleGameObject.GetComponent<Text>().text = "Mind the wind!";
            AddState<TutorialState, TutorialStateConnector>(managers);
            AddState<GameplayState, GameplayStateConnector>(managers);
            AddState<PauseState, PauseStateConnector>(managers);
            // ClipsManager turns this enum value into a resource path.
            AddState<SuccessState, SuccessStateConnector>(managers).gameSound = GameSound.SUCCESS;
            AddState<FailureState, FailureStateConnector>(managers).gameSound = GameSound.FAILURE;
            AddState<PreRewardedAdState, PreRewardedAdStateConnector>(managers);
            AddState<RateUsState, RateUsStateConnector>(managers);
            AddState<FeedbackState, FeedbackStateConnector>(managers).onStartSoundConfig.clip = Resources.Load<AudioClip>("Sounds/Feedback");
            // Activation happens only now, after every manager and state field above is set.
            managers.SetActive(true);

            // The player is built once the managers are active, and activated only after it is
            // fully wired.
            BuildPlayer(canvas).SetActive(true);
        }

        private static GameObject Root(string name, params System.Type[] components)
        {
            GameObject go = new GameObject(name, components);
            // Inactive at creation, so nothing under it runs before Load switches it on.
            go.SetActive(false);
            // DontDestroyOnLoad applies to root objects, which is why these are created without a
            // parent.
            Object.DontDestroyOnLoad(go);
            return go;
        }

        private static GameObject Child(GameObject parent, string name, Vector3 localPosition, params System.Type[] components)
        {
            GameObject go = new GameObject(name, components);
            // Passing false keeps local values, and localPosition is then set explicitly.
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = localPosition;
            return go;
        }

        private static GameObject UIChild(GameObject parent, string name)
        {
            return Child(parent, name, Vector3.zero, typeof(RectTransform));
        }

        private static GameObject Prefab(string name, params System.Type[] components)
        {
            // Children of the inactive Prefabs root are inactive in the hierarchy, so templates
            // stay dormant.
            return Child(prefabs, name, Vector3.zero, components);
        }

        private static T Add<T>(GameObject go) where T : Component
        {
            return (T)Add(go, typeof(T));
        }

        /// As Unity's serializer does, a serializable field never stays null.
        private static Component Add(GameObject go, System.Type type)
        {
            // An existing component of that type is reused rather than duplicated.
            Component component = go.GetComponent(type) ?? go.AddComponent(type);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Only class types marked [Serializable] qualify. Strings and arrays are excluded.
                bool serializable = field.FieldType.IsClass && field.FieldType != typeof(string) && !field.FieldType.IsArray && field.FieldType.IsDefined(typeof(System.SerializableAttribute), false);
                // Fields holding Unity objects are left null, since they reference other objects.
                // Fields already set keep their value.
                if (serializable && !typeof(Object).IsAssignableFrom(field.FieldType) && field.GetValue(component) == null)
                {
                    // The type needs a parameterless constructor for CreateInstance.
                    field.SetValue(component, System.Activator.CreateInstance(field.FieldType));
                }
            }
            return component;
        }

        private static TState AddState<TState, TConnector>(GameObject managers)
            where TState : UIConnectedState<TConnector> where TConnector : UIConnector
        {
            TState state = Add<TState>(managers);
            // Each state gets its own freshly built view as its prefab.
            state.connectorPrefab = BuildView<TConnector>();
            return state;
        }

        /// The first child, behind the rest of the view: the background that covers the world until a level is played.
        private static void AddBackground(UIConnector view)
        {
            GameObject background = UIChild(view.gameObject, "Background");
            // As the first sibling, the background is drawn before, and so behind, the view's
            // other children.
            background.transform.SetAsFirstSibling();
            Add<Image>(background);
            Add<BackgroundController>(background);
        }

        /// A view prefab: the connector with a child per public UI field, named after the field.
        private static T BuildView<T>() where T : Component
        {
            GameObject view = Prefab(typeof(T).Name, typeof(RectTransform));
            T connector = Add<T>(view);
            // Walks public instance fields; each one that holds a Unity object gets a child or
            // template assigned.
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                System.Type type = field.FieldType;
                if (!typeof(Object).IsAssignableFrom(type))
                {
                    continue;
                }
                object value;
                // The two list item fields get templates under Prefabs instead of a child of the
                // view.
                if (field.Name == "levelPrefab")
                {
                    value = BuildLevelItem();
                }
                else if (field.Name == "rulePrefab")
                {
                    value = BuildRuleItem();
                }
                else
                {
                    // Groups children by name: a field such as scoreText or scoreButton goes under
                    // an existing child named scoreGameObject. Only direct children made earlier
                    // in this loop can be found; otherwise the child goes under the view itself.
                    Transform group = view.transform.FindChild(field.Name.Replace("Button", "GameObject").Replace("Text", "GameObject"));
                    GameObject child = UIChild(group != null ? group.gameObject : view, field.Name);
                    if (type == typeof(GameObject))
                    {
                        // GameObject fields get a Text, so they carry visible text.
                        Add<Text>(child);
                        value = child;
                    }
                    else if (type == typeof(RectTransform))
                    {
                        if (field.Name.StartsWith("wind"))
                        {
                            // RectTransform fields whose names start with "wind" get an extra
                            // "Arrow" child.
                            UIChild(child, "Arrow");
                        }
                        // The child was created with a RectTransform, so assigning its transform
                        // to a RectTransform field works.
                        value = child.transform;
                    }
                    else
                    {
                        // Any other component type is added to the child by its field type.
                        value = Add(child, type);
                    }
                }
                field.SetValue(connector, value);
            }
            return connector;
        }

        private static GameObject BuildLevelItem()
        {
            GameObject item = Prefab("Level", typeof(RectTransform));
            // Three level slots, each with a Label. Slots 1 and 2 are also buttons with a
            // Background image; slot 3 has a label only.
            foreach (string name in new[] { "1", "2", "3" })
            {
                GameObject levelType = UIChild(item, name);
                Add<Text>(UIChild(levelType, "Label"));
                if (name != "3")
                {
                    // Program.FindButton matches these buttons by their Label text.
                    Add<Button>(levelType);
                    Add<Image>(UIChild(levelType, "Background"));
                }
            }
            return item;
        }

        private static GameObject BuildRuleItem()
        {
            GameObject item = Prefab("Rule", typeof(RectTransform));
            Add<Image>(UIChild(item, "Icon"));
            Add<Text>(UIChild(item, "Description"));
            return item;
        }

        private static GameObject BuildPlayer(Canvas canvas)
        {
            GameObject player = Root("Player");
            // The camera and weapon are both 0.4 above the player's origin.
            GameObject cameraObject = Child(player, "Main Camera", new Vector3(0f, 0.4f, 0f));
            // The MainCamera tag is what Camera.main finds.
            cameraObject.tag = "MainCamera";
            Add<Camera>(cameraObject);
            Add<BloomOptimized>(cameraObject);
            GameObject weapon = Child(player, "Weapon", new Vector3(0f, 0.4f, 0f));
            // One unit ahead of the weapon along its local z axis.
            Child(weapon, "arrowSpawn", new Vector3(0f, 0f, 1f));
            Animator weaponAnimator = Add<Animator>(weapon);
            weaponAnimator.runtimeAnimatorController = BuildWeaponController();

            Player.Player playerComponent = Add<Player.Player>(player);
            playerComponent.goActiveOnlyInGameplay = Child(player, "GameplayOnly", Vector3.zero);
            playerComponent.discoLight = Child(player, "DiscoLight", Vector3.zero);
            // This Animator sits on the player root itself, separate from the weapon's.
            playerComponent.dieAnimator = Add<Animator>(player);

            // The analog gauge, run-hit text and crosshair go on the canvas; the rest is under the
            // player.
            GameObject analog = UIChild(canvas.gameObject, "Analog");
            AnalogController analogController = Add<AnalogController>(analog);
            analogController.gaugeTransform = (RectTransform)UIChild(analog, "Gauge").transform;
            Add<PlayerInput>(player).analog = analogController;

            Add<PlayerMainCamera>(player).mainCamera = cameraObject.GetComponent<Camera>();

            PlayerHitCamera hitCamera = Add<PlayerHitCamera>(player);
            hitCamera.runHitAnimator = Add<Animator>(Child(player, "HitCamera", Vector3.zero));
            hitCamera.runHitTextContainer = UIChild(canvas.gameObject, "RunHit");
            hitCamera.runHitText = Add<Text>(UIChild(hitCamera.runHitTextContainer, "RunHitText"));
            // A template under Prefabs with a PointsText child.
            hitCamera.pointsPrefab = Prefab("Points");
            Add<Text>(Child(hitCamera.pointsPrefab, "PointsText", Vector3.zero));

            Add<PlayerWeapon>(player).weaponTransform = weapon.transform;
            Add<PlayerWeaponAnimator>(player).animator = weaponAnimator;

            PlayerCrosshair crosshair = Add<PlayerCrosshair>(player);
            crosshair.crosshairImage = Add<Image>(UIChild(canvas.gameObject, "Crosshair"));
            // UIChild created a RectTransform, so this cast holds. Program reads its anchors to
            // print the crosshair.
            crosshair.crosshairRect = (RectTransform)crosshair.crosshairImage.transform;
            return player;
        }

        /// idle -(Aim)-> aim -(exit time)-> aiming -(Shoot)-> reload (informs SHOOT_DONE on exit) -> idle; Reset, Visible.
        private static RuntimeAnimatorController BuildWeaponController()
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController { name = "Weapon" };
            AnimatorState idle = controller.AddState("idle");
            AnimatorState aim = controller.AddState("aim", 0.25f);
            AnimatorState aiming = controller.AddState("aiming");
            AnimatorState reload = controller.AddState("reload", 0.5f);
            AnimatorState hidden = controller.AddState("hidden");
            // The informer sits on reload, so the controller informs as that state exits.
            reload.AddStateMachineBehaviour<WeaponAnimatorInformer>().informOnExit = WeaponAnimatorInformer.InformMode.SHOOT_DONE;

            // Any-state transitions: Reset returns to idle from anywhere, and Visible turning
            // false hides the weapon from anywhere.
            controller.AddAnyStateTransition(idle).AddCondition(AnimatorConditionMode.If, 0f, "Reset");
            controller.AddAnyStateTransition(hidden).AddCondition(AnimatorConditionMode.IfNot, 0f, "Visible");
            hidden.AddTransition(idle).AddCondition(AnimatorConditionMode.If, 0f, "Visible");
            idle.AddTransition(aim).AddCondition(AnimatorConditionMode.If, 0f, "Aim");
            // Releasing Aim before the aim state finishes goes back to idle.
            aim.AddTransition(idle).AddCondition(AnimatorConditionMode.IfNot, 0f, "Aim");
            aim.AddTransition(aiming).hasExitTime = true;
            aiming.AddTransition(reload).AddCondition(AnimatorConditionMode.If, 0f, "Shoot");
            // Releasing Aim while aiming without shooting also returns to idle.
            aiming.AddTransition(idle).AddCondition(AnimatorConditionMode.IfNot, 0f, "Aim");
            reload.AddTransition(idle).hasExitTime = true;
            return controller;
        }

        private static GameObject BuildArrow()
        {
            GameObject arrow = Prefab("Arrow");
            // A light rigidbody with a small sphere collider.
            Add<Rigidbody>(arrow).mass = 0.1f;
            Add<SphereCollider>(arrow).radius = 0.05f;
            Add<LineRenderer>(arrow);
            Add<Arrow>(arrow).transformToShake = Child(arrow, "Shaft", Vector3.zero).transform;
            return arrow;
        }

        private static Enemy BuildEnemy<T>(string name, string tag, bool forbidden) where T : Enemy
        {
            GameObject enemyObject = Prefab(name);
            // Layer 9, named "Enemy" in Load.
            enemyObject.layer = 9;
            enemyObject.tag = tag;
            BoxCollider body = Add<BoxCollider>(enemyObject);
            // Centre 0.9 with height 1.8 spans from the ground at 0 up to 1.8. The heart at 1.35
            // lies inside it.
            body.center = new Vector3(0f, 0.9f, 0f);
            body.size = new Vector3(0.6f, 1.8f, 0.4f);
            Add<Animator>(enemyObject);
            T enemy = Add<T>(enemyObject);
            enemy.bestTargetTransform = Child(enemyObject, "Heart", new Vector3(0f, 1.35f, 0f)).transform;
            enemy.forbiddenToShoot = forbidden;
            // Only non-organic enemies, such as the wooden target, have addRigidbodyOnDeath set.
            enemy.addRigidbodyOnDeath = !(enemy is OrganicEnemy);
            OrganicEnemy organicEnemy = enemy as OrganicEnemy;
            if (organicEnemy != null)
            {
                // onDieSound is non-null here because Add filled null serializable fields.
                organicEnemy.onDieSound.clip = Resources.Load<AudioClip>("Sounds/Die");
            }
            return enemy;
        }

        private static T Movement<T>(params Vector3[] points) where T : EnemyMovement
        {
            // Each movement is a template under Prefabs, named after its type.
            T movement = Add<T>(Prefab(typeof(T).Name));
            PathsEnemyMovement pathsMovement = movement as PathsEnemyMovement;
            if (pathsMovement != null)
            {
                // The points become a single path only when T derives from PathsEnemyMovement;
                // otherwise they are ignored.
                pathsMovement.paths = new List<Path> { new Path { points = new List<Vector3>(points) } };
            }
            return movement;
        }

        private static List<Vector3> Points(params Vector3[] points)
        {
            return new List<Vector3>(points);
        }

        private static EnemiesSpawnConfiguration Spawn(int count, float interval, Enemy[] enemies, params EnemyMovement[] movements)
        {
            // Every configuration is its own template object named "Spawn".
            EnemiesSpawnConfiguration configuration = Add<EnemiesSpawnConfiguration>(Prefab("Spawn"));
            configuration.enemies = enemies;
            configuration.movements = movements;
            configuration.count = count;
            configuration.spawnInterval = interval;
            return configuration;
        }

        private static List<LevelConfig> BuildLevels()
        {
            // One template per enemy kind, shared by every level that spawns it.
            Enemy[] soldiers = { BuildEnemy<OrganicEnemy>("Soldier", "Flesh", false) };
            Enemy[] targets = { BuildEnemy<Enemy>("Target", "Wood", false) };
            Enemy[] allies = { BuildEnemy<OrganicEnemy>("Ally", "Flesh", true) };

            // Movement templates are shared too; standing is used by level 1 and again inside
            // accumulated.
            StandingEnemyMovement standing = Movement<StandingEnemyMovement>(new Vector3(0f, 0f, 15f), new Vector3(0f, 0f, 14f));
            StaticStartPointsEnemyMovement startPoints = Movement<StaticStartPointsEnemyMovement>();
            startPoints.startPoints = Points(new Vector3(0f, 0f, 15f), new Vector3(4f, 0f, 20f), new Vector3(-4f, 0f, 20f));
            ShowHidePointsEnemyMovement showHide = Movement<ShowHidePointsEnemyMovement>();
            showHide.startPoints = Points(new Vector3(-3f, 0f, 12f), new Vector3(3f, 0f, 12f));
            showHide.visibleDurationFrom = 3f;
            showHide.visibleDurationTo = 4f;
            EaseBetweenPointsEnemyMovement eased = Movement<EaseBetweenPointsEnemyMovement>(new Vector3(-5f, 0f, 15f), new Vector3(5f, 0f, 15f));
            eased.speed = 2f;
            ShowEaseHideEnemyMovement showEaseHide = Movement<ShowEaseHideEnemyMovement>(new Vector3(-8f, 0f, 20f), new Vector3(0f, 0f, 20f));
            showEaseHide.easeType = Common.Utils.EaseType.OutBack;
            showEaseHide.speed = 2f;
            // Runs at the player (ending at him, so that it comes within attack distance) and reaches him within level 4's 20 s.
            NavMeshEnemyMovement attacking = Movement<NavMeshEnemyMovement>(new Vector3(0f, 0f, 16f), new Vector3(0f, 0f, 10f), Vector3.zero);
            attacking.attacking = true;
            attacking.disposeOnArrive = true;
            AccumulatedEnemyMovement accumulated = Movement<AccumulatedEnemyMovement>();
            accumulated.accumulatedMovements = new List<EnemyMovement> { standing, eased };

            // Five levels, in order: 1 kill with 5 arrows; 150 points in 60 s with wind 0.3; 2
            // kills without hitting an ally; surviving 20 s against attackers; 3 kills within 120
            // s with wind -0.2.
            return new List<LevelConfig>
            {
                Level(Win(SerializedLevelWinRule.WinRuleType.TARGET_KILLS, 1), Lose(SerializedLevelLoseRule.LoseRuleType.OUT_OF_AMMO, 5), 0f,
                    Spawn(1, 1f, soldiers, standing)),
                Level(Win(SerializedLevelWinRule.WinRuleType.TARGET_POINTS, 150), Lose(SerializedLevelLoseRule.LoseRuleType.OUT_OF_TIME, 60), 0.3f,
                    Spawn(3, 1f, targets, startPoints)),
                Level(Win(SerializedLevelWinRule.WinRuleType.TARGET_KILLS, 2), Lose(SerializedLevelLoseRule.LoseRuleType.FORBIDDEN_TARGET_KILLED, 0), 0f,
                    Spawn(2, 2f, soldiers, eased), Spawn(2, 3f, allies, showHide)),
                Level(Win(SerializedLevelWinRule.WinRuleType.OUT_OF_TIME, 20), Lose(SerializedLevelLoseRule.LoseRuleType.DIE, 0), 0f,
                    Spawn(6, 4f, soldiers, attacking)),
                Level(Win(SerializedLevelWinRule.WinRuleType.TARGET_KILLS, 3), Lose(SerializedLevelLoseRule.LoseRuleType.OUT_OF_TIME, 120), -0.2f,
                    Spawn(2, 2f, soldiers, accumulated), Spawn(40, 3f, soldiers, showEaseHide)),
            };
        }

        private static SerializedLevelWinRule Win(SerializedLevelWinRule.WinRuleType type, int value)
        {
            // Every sub-rule gets the same value and ruleType names the kind. Win(TARGET_POINTS,
            // 150) also sets targetKills and time to 150.
            return new SerializedLevelWinRule
            {
                ruleType = type,
                killsRule = new TargetKillsRule { targetKills = value },
                pointsRule = new TargetPointsRule { targetPoints = value },
                outOfTimeRule = new OutOfTimeRule { time = value }
            };
        }

        private static SerializedLevelLoseRule Lose(SerializedLevelLoseRule.LoseRuleType type, int value)
        {
            return new SerializedLevelLoseRule
            {
                ruleType = type,
                outOfTimeRule = new OutOfTimeRule { time = value },
                outOfAmmoRule = new OutOfAmmoRule { ammo = (uint)value }
            };
        }

        private static LevelConfig Level(SerializedLevelWinRule win, SerializedLevelLoseRule lose, float wind, params EnemiesSpawnConfiguration[] enemies)
        {
            // cantHitForbiddenTargets starts false and is switched on below.
            LevelConfig level = new LevelConfig
            {
                sceneName = SceneryName,
                winRule = win,
                loseRule = lose,
                wind = wind,
                cantHitForbiddenTargets = false,
                enemies = new List<EnemiesSpawnConfiguration>(enemies)
            };
            // Attackers can kill the player; allies must not be hit.
            foreach (EnemiesSpawnConfiguration configuration in enemies)
            {
                // Only each configuration's direct movements are checked; movements nested in an
                // AccumulatedEnemyMovement are not. Level 4's attacking movement makes it the only
                // level with canDie set.
                level.canDie |= System.Array.Exists(configuration.movements, m => m is NavMeshEnemyMovement && ((NavMeshEnemyMovement)m).attacking);
                // Level 3's allies are forbidden, so it alone gets cantHitForbiddenTargets.
                level.cantHitForbiddenTargets |= System.Array.Exists(configuration.enemies, e => e.forbiddenToShoot);
            }
            return level;
        }

        /// The scenery scene: terrain on layer "Terrain" and a Scenery with the player positions.
        private static void BuildScenery()
        {
            GameObject terrain = new GameObject("Terrain");
            terrain.layer = 8;
            BoxCollider ground = terrain.AddComponent<BoxCollider>();
            // Centre -0.5 with height 1 makes the top surface lie at y = 0, over 200 by 200 units.
            ground.center = new Vector3(0f, -0.5f, 0f);
            ground.size = new Vector3(200f, 1f, 200f);

            GameObject sceneryObject = new GameObject("Scenery");
            // Stays inactive until its fields are set, so the Scenery component wakes with its
            // player positions in place.
            sceneryObject.SetActive(false);
            Scenery scenery = sceneryObject.AddComponent<Scenery>();
            // A single player position at the scenery's origin.
            scenery.playerPositionTransforms = new[] { Child(sceneryObject, "PlayerPosition", Vector3.zero).transform };
            sceneryObject.SetActive(true);
        }
    }
}
