using System.Collections.Generic;
using System.Linq;
using Dreamteck.Splines;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace QuadaNex.Example
{
    /// <summary>
    /// Scene 0, built in code: the objects and the inspector values that the game's components
    /// read, as the Unity scene holds them. Prefabs wait under an inactive parent; the interface
    /// stands far above the track so that its colliders never meet the world's.
    /// </summary>
    public partial class GameScene
    {
        public const int SkinsPerTab = 10;

        private static readonly string[] Tabs = { "Common", "Rare", "Levels", "Videos" };

        private readonly Dictionary<string, Transform> _screens = new Dictionary<string, Transform>();
        private Transform _prefabs;
        private Transform _ui;

        private GUIController _gui;
        private GUIGameOver _gameOver;
        private GUIAnimator _animator;
        private GiftController _gift;
        private VideoReward _video;
        private SpinnerVideoReward _spinner;
        private ShareController _share;
        private ShareReward _shareReward;
        private ShareSimple _shareSimple;
        private ContinueGame _continue;
        private RateApp _rate;
        private MainSkinManager _skins;
        private LevelsManager _levels;
        private LevelCompleted _levelCompleted;
        private GUICoinsManager _coins;
        private WorldManager _world;

        /// <summary>
        /// Builds the scene; registered as scene 0 for SceneManager.LoadScene.
        /// </summary>
        public static void Build()
        {
            new GameScene().BuildScene();
        }

        private void BuildScene()
        {
            // GameController comes first: its Init installs the save keys that every other
            // script's reads go through.
            Add<GameController>(Node("GameController"),
                ("_playerPrefsPrivatKey", "quadanex-local-save"),
                ("_playerPrefsKeys", new[] { "ring", "tube", "crystal" }));
            Add<CommonData>(Node("CommonData"),
                ("OTHER_APP_GOOGLE_ID", new[] { "com.example.othergame0", "com.example.othergame1" }),
                ("OTHER_APP_GOOGLE_URL", new[] { "https://example.com/apps/othergame0", "https://example.com/apps/othergame1" }),
                ("PUBLISHER_FB", "https://example.com/publisher"),
                ("DEVELOPER_FB", "https://example.com/developer"),
                ("PUBLISHER_TW", "https://example.com/publisher-news"));
            Add<ColorManager>(Node("ColorManager"),
                ("_flickerColors", new[] { new Color(1f, 0.2f, 0.2f), new Color(1f, 0.8f, 0.1f), new Color(0.2f, 0.9f, 0.3f), new Color(0.2f, 0.5f, 1f) }),
                ("_guiColors", new[] { new Color(0.6f, 0.6f, 0.6f), new Color(0.25f, 0.25f, 0.25f) }));
            BuildSound();
            Add<AdsController>(Node("AdsController"));
            Add<IAPController>(Node("IAPController"));
            Add<SocialController>(Node("SocialController"));
            Add<NativeAndroid>(Node("NativeAndroid"), ("_storePage", "https://example.com/store/quadanex"));
            Add<ConsoleDebiging>(Node("ConsoleDebiging"));

            _prefabs = Node("Prefabs").transform;
            _prefabs.gameObject.SetActive(false);
            _ui = Node("UI", null, new Vector3(0f, 10000f, 0f)).transform;

            _gui = Add<GUIController>(Node("GUIController"));
            _gameOver = Add<GUIGameOver>(Node("GUIGameOver"));
            _animator = Add<GUIAnimator>(Node("GUIAnimator"));
            _gift = Add<GiftController>(Node("GiftController"));
            _video = Add<VideoReward>(Node("VideoReward"));
            _spinner = Add<SpinnerVideoReward>(Node("SpinnerVideoReward"));
            _share = Add<ShareController>(Node("ShareController"));
            _shareReward = Add<ShareReward>(Node("ShareReward"));
            _shareSimple = Add<ShareSimple>(Node("ShareSimple"));
            _continue = Add<ContinueGame>(Node("ContinueGame"));
            _rate = Add<RateApp>(Node("RateApp"));
            _coins = Add<GUICoinsManager>(Node("GUICoinsManager"));
            _levelCompleted = Add<LevelCompleted>(Node("LevelCompleted"));
            _levels = Add<LevelsManager>(Node("LevelsManager"));
            _skins = Add<MainSkinManager>(Node("MainSkinManager"));

            BuildWorld();
            BuildInterface();
            BuildAnimator();
        }

        #region Sound, pools, world and player

        private void BuildSound()
        {
            var sound = Node("SoundController");
            var channels = new[] { ("Sounds", 25), ("Interface", 8), ("Coins", 8), ("Spinner", 1) }.Select(c =>
            {
                var source = Add<AudioSource>(Node(c.Item1, sound.transform));
                var clips = Enumerable.Range(0, c.Item2).Select(i => new AudioClip { name = $"{c.Item1} {i}" }).ToArray();
                return new SoundController.Channel { _source = source, _clips = clips };
            }).ToArray();
            var music = Add<AudioSource>(Node("Music", sound.transform), ("clip", new AudioClip { name = "Music" }));
            Add<SoundController>(sound, ("_channels", channels), ("_music", music));
        }

        private Transform[] BuildPools()
        {
            var point = Node("WorldPoint", _prefabs);
            Box(point, new Vector3(20f, 20f, 0.5f), "Point");

            // The hole comes first along the track, so a ring taken through it never also
            // counts as broken on its rim.
            var ring = Node("Ring", _prefabs);
            Tween<TweenScale>(Node("RingModel", ring.transform), ("to", new Vector3(1.5f, 1.5f, 1.5f)), ("duration", 0.3f));
            Box(Node("RingHole", ring.transform), new Vector3(0.2f, 4f, 1f), "RingCollect", new Vector3(0f, 0f, -0.7f));
            Box(Node("RingRim", ring.transform), new Vector3(1.2f, 4f, 1f), "RingBroken", new Vector3(0f, 0f, 0.3f));

            var crystal = Node("Crystal", _prefabs);
            var model = Node("CrystalModel", crystal.transform);
            model.transform.localScale = new Vector3(9.709073f, 9.709073f, 9.709073f);
            Add<Renderer>(model);
            Tween<TweenScale>(model, ("from", model.transform.localScale), ("to", Vector3.zero), ("duration", 0.4f));
            Tween<TweenColor>(model, ("to", Color.clear), ("duration", 0.4f));
            Box(Node("CrystalCollect", crystal.transform), new Vector3(0.3f, 4f, 1f), "CoinCollect", new Vector3(0f, 0f, -0.7f));
            Box(Node("CrystalBroken", crystal.transform), new Vector3(1f, 4f, 1f), "CoinBroken", new Vector3(0f, 0f, 0.3f));

            var collectParticles = Node("CrystalParticles", _prefabs);
            Add<ParticleSystem>(collectParticles);
            var brokenParticles = Node("CrystalBrokenParticles", _prefabs);
            Add<ParticleSystem>(brokenParticles);

            var effect = Node("CrystalEffect", _prefabs);
            Tween<TweenScale>(Node("EffectRing", effect.transform), ("from", Vector3.zero), ("duration", 0.5f));
            Tween<TweenScale>(Node("EffectGlow", effect.transform), ("from", Vector3.zero), ("duration", 0.8f));

            // GUICoin comes first: a pool hands out the first script of its element.
            var coin = Node("GUICoin", _prefabs);
            Add<GUICoin>(coin);
            Add<UISprite>(coin, ("spriteName", "crystal"));
            Tween<TweenPosition>(coin);

            // Children: 0 background, 1 check mark, 2 number.
            var levelButton = Node("LevelButton", _prefabs);
            Add<UISprite>(levelButton);
            Add<UIButton>(levelButton);
            Add<ButtonHaptic>(levelButton);
            Add<UISprite>(Node("Background", levelButton.transform));
            Add<UISprite>(Node("Check", levelButton.transform), ("_color", new Color(0.3f, 0.9f, 0.4f, 0f)));
            Add<UILabel>(Node("Number", levelButton.transform));

            return new[] { point, ring, crystal, collectParticles, brokenParticles, effect, coin, levelButton }.Select(p => p.transform).ToArray();
        }

        private void BuildWorld()
        {
            Add<PoolCollection>(Node("PoolCollection"), ("_prefabs", BuildPools()));

            var spline = Node("TubeSpline");
            var computer = Add<SplineComputer>(spline, ("_points", Enumerable.Range(0, 16)
                .Select(i => new SplinePoint { position = new Vector3(0f, 0f, 10f * i), normal = new Vector3(0f, 1f, 0f), color = Color.white, size = 0.5f }).ToArray()));
            Add<TubeGenerator>(spline);

            // The side limits are children 1 and 2; 7.4 of the centre's scale is the tube's
            // half width.
            var tubeCenter = Node("TubeCenter");
            tubeCenter.transform.localScale = new Vector3(0.08f, 0.08f, 0.08f);
            Node("TubeMiddle", tubeCenter.transform);
            Node("TubeLeft", tubeCenter.transform, new Vector3(-7.4f, 0f, 0f));
            Node("TubeRight", tubeCenter.transform, new Vector3(7.4f, 0f, 0f));

            var endLevel = Node("EndLevel", null, new Vector3(-100f, -100f, -100f));
            Box(endLevel, new Vector3(20f, 20f, 1f), "EndLevel");
            var coins = Node("CoinsParent", null, new Vector3(0f, 2f, 30f));
            Add<Coin>(Node("Coin0", coins.transform, new Vector3(-1f, 0f, 0f)));
            Add<Coin>(Node("Coin1", coins.transform, new Vector3(1f, 0f, 0f)));
            var light = Node("Light");
            Add<Renderer>(light);
            var lightTween = Tween<TweenColor>(light, ("to", new Color(0.6f, 0.9f, 1f)));

            var ghostBody = Node("Ghost", null, new Vector3(1000f, 1000f, 1000f));
            Box(ghostBody, new Vector3(2f, 4f, 1f), "Ghost");
            var ghostCenter = Node("GhostCenter");
            Add<SplineProjector>(ghostCenter, ("computer", computer), ("projectTarget", ghostBody.transform), ("applyTarget", ghostCenter.transform));
            Add<GhostPlayer>(Node("GhostPlayer"), ("_ghostTransform", ghostBody.transform), ("_ghostCenterTransform", ghostCenter.transform));

            var gradient = Tween<TweenAlpha>(Node("LevelEndGradient", _ui), ("from", 0f));
            Add<UIWidget>(gradient.gameObject, ("_color", new Color(1f, 1f, 1f, 0f)));
            _world = Add<WorldManager>(Node("WorldManager"), ("_coinsParent", coins.transform), ("_splineComputer", computer),
                ("_endLevelTransform", endLevel.transform), ("_gradienTweenAlphas", new[] { gradient }), ("_debugDataLabel", Label("DebugData", _ui)));
            Add<CoinsManager>(Node("CoinsManager"), ("_generateCoin", true), ("_lightTweenColor", lightTween));
            Add<RingsManager>(Node("RingsManager"));

            BuildPlayer(computer, tubeCenter.transform);
        }

        /// <summary>
        /// The player: the body (child 0) that the finger drags and that wears the skin, and the
        /// camera rig (child 1) with the camera as its child 1.
        /// </summary>
        private void BuildPlayer(SplineComputer computer, Transform tubeCenter)
        {
            var bodies = Node("Bodies", null, new Vector3(0f, -1000f, 0f));
            var player = Node("Player");
            var body = Node("Body", player.transform);
            Tween<TweenScale>(body, ("duration", 0.2f), ("animationCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.7f, 1.1f), new Keyframe(1f, 1f))));
            var drag = Add<QuickDrag>(body);
            var container = Node("BodyContainer", body.transform);
            var spin = Tween<TweenRotation>(container, ("to", new Vector3(0f, 0f, 360f)), ("style", UITweener.Style.Loop), ("duration", 4f));
            var front = Node("PlayerCollider", body.transform);
            Box(front, new Vector3(0.4f, 2f, 0.5f));
            Add<PlayerCollider>(front);
            var back = Node("PlayerBackCollider", body.transform, new Vector3(0f, 0f, -2f));
            Box(back, new Vector3(20f, 20f, 0.5f));
            Add<PlayerBackCollider>(back);
            var comboCircle = Node("ComboCircle", body.transform);
            Add<UISprite>(comboCircle, ("_color", new Color(1f, 1f, 1f, 0f)));
            var comboAlpha = Tween<TweenAlpha>(comboCircle, ("to", 0f), ("duration", 0.5f));
            Tween<TweenScale>(comboCircle, ("to", new Vector3(2f, 2f, 2f)), ("duration", 0.5f));
            var particles = new[] { "White", "Black", "Fire", "BlueFire", "LongFire", "WhiteAndroid", "BlackAndroid", "FireAndroid" }
                .Select(n => Add<ParticleSystem>(Node("Combo" + n, body.transform))).ToArray();

            var rig = Node("CameraRig", player.transform);
            Tween<TweenPosition>(rig, ("duration", 0.4f));
            Node("RigLight", rig.transform);
            var camera = Add<Camera>(Node("Camera", rig.transform, new Vector3(0f, 3f, -8f)));

            Add<SplineProjector>(player, ("computer", computer), ("projectTarget", player.transform), ("applyTarget", tubeCenter));

            // PlayersBodyManager comes before PlayerController: its Start hands the player the
            // skin whose Blink PlayerController's Start stops.
            var prefabs = Tabs.Select(tab => Enumerable.Range(0, SkinsPerTab).Select(i => SkinBody(tab, i)).ToArray()).ToArray();
            Add<PlayersBodyManager>(Node("PlayersBodyManager"), ("_bodiesParent", bodies.transform), ("_playerBodyParent", container.transform),
                ("_bodiesCommonPrefabs", prefabs[0]), ("_bodiesRarePrefabs", prefabs[1]), ("_bodiesLevelsPrefabs", prefabs[2]), ("_bodiesVideosPrefabs", prefabs[3]));
            Add<PlayerController>(player, ("_mainCamera", camera), ("_centerTube", tubeCenter), ("_comboCircleTweenAlpha", comboAlpha),
                ("_bodyTweenRotation", spin), ("_comboWhiteParticleSystem", particles[0]), ("_comboBlackParticleSystem", particles[1]),
                ("_comboFireParticleSystem", particles[2]), ("_comboBlueFireParticleSystem", particles[3]), ("_comboLongFireParticleSystem", particles[4]),
                ("_comboWhiteParticleSystemAndoid", particles[5]), ("_comboBlackParticleSystemAndoid", particles[6]), ("_comboFireParticleSystemAndoid", particles[7]));
            Add<CameraController>(Node("CameraController"), ("_camera", camera), ("_useShiftCamera", true), ("_xPlayerPosition", 0.3f), ("_xCameraPosition", 0.5f));
            Add<InputController>(Node("InputController"), ("_ringDrag", drag));
        }

        /// <summary>
        /// A skin's body: its model is child 0, with the colour tween and the blink; rare skins
        /// also cycle colours.
        /// </summary>
        private Transform SkinBody(string tab, int number)
        {
            var body = Node($"{tab}Body{number}", _prefabs);
            var model = Node("Model", body.transform);
            Add<Renderer>(model);
            Tween<TweenColor>(model, ("from", new Color(1f, 0.9f, 0.4f)), ("duration", 0.3f));
            Add<Blink>(model);
            if (tab == "Rare") Add<ColorizeSprite>(model);
            return body.transform;
        }

        /// <summary>
        /// The endless level and the four modes of the levels list.
        /// </summary>
        private List<LevelsManager.Level> LevelData()
        {
            var levels = new List<LevelsManager.Level>
            {
                new LevelsManager.Level
                {
                    _levelType = ELevelType.Simple, _ringIsEnabled = true, _crystalsEnabled = true, _ghostIsEnabled = true, _amountLevels = 0,
                    _chainRingsLenghtMin = 1, _chainRingsLenghtMax = 4, _intervalBetweenChainsRingsMin = 4, _intervalBetweenChainsRingsMax = 8
                }
            };
            foreach (var type in new[] { ELevelType.TakeCrystals, ELevelType.BrokenRings, ELevelType.PerfectGame, ELevelType.HighSpeed })
            {
                levels.Add(new LevelsManager.Level
                {
                    _levelType = type, _ringIsEnabled = type != ELevelType.TakeCrystals, _crystalsEnabled = type != ELevelType.PerfectGame,
                    _amountLevels = 5, _amountPoints = 20, _amountPointsForEveryNextLevel = 5, _reward = 50, _rewardForveryNextLevel = 10,
                    _chainRingsLenghtMin = 1, _chainRingsLenghtMax = 4, _intervalBetweenChainsRingsMin = 3, _intervalBetweenChainsRingsMax = 6,
                    _startingSpeed = type == ELevelType.HighSpeed ? 30f : 20f, _maxSpeed = type == ELevelType.HighSpeed ? 50f : 40f
                });
            }
            return levels;
        }

        #endregion
    }
}
