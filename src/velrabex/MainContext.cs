/*
 * Builds the application's StrangeIoC context in two phases. mapBindings registers a mediator,
 * singleton services and signals, the commands each signal runs, and named GameObject pools.
 * postBindings then creates and initializes the services, binds scene objects found by hierarchy
 * or tag under fixed names, and gives each pool its prefab provider. The named view and camera
 * bindings rely on the scene, so they are made in postBindings. In debug builds, a debug panel is
 * also wired up.
 */
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace velrabex
{
    public class MainContext : SignalContext
    {
        public MainContext(MonoBehaviour contextView) : base(contextView)
        {
        }

        /// <summary>
        /// Static handle to this context's binder for code without injection. It is null until
        /// mapBindings runs, and the most recently mapped context overwrites it.
        /// </summary>
        public static ICrossContextInjectionBinder InjectionBinder { get; private set; }

        protected override void mapBindings()
        {
            // The SignalContext base mapping installs its command binder, which
            // commandBinder.Bind<SomeSignal> below relies on, so it must run first.
            base.mapBindings();

            InjectionBinder = injectionBinder;

            // BINDING COMPONENTS ==========================================================================================
            mediationBinder.Bind<MainBootstrap>().To<MainBootstrapMediator>();

            // BINDING SERVICES ============================================================================================
            injectionBinder.Bind<RoutineRunner>().ToSingleton();
            // ToSingleton makes every injection of the type share one instance, created on first
            // request.
            injectionBinder.Bind<TouchInput>().ToSingleton();
            injectionBinder.Bind<MainConfig>().ToSingleton();
            injectionBinder.Bind<LevelsConfig>().ToSingleton();
            injectionBinder.Bind<StorageService>().ToSingleton();
            injectionBinder.Bind<MainModel>().ToSingleton();
            injectionBinder.Bind<GameController>().ToSingleton();
            injectionBinder.Bind<SocialService>().ToSingleton();
            injectionBinder.Bind<RateUsService>().ToSingleton();
            injectionBinder.Bind<IAPService>().ToSingleton();
            injectionBinder.Bind<ShareService>().ToSingleton();
            injectionBinder.Bind<FBService>().ToSingleton();
            injectionBinder.Bind<PlayFabService>().ToSingleton();

            // These signals are singletons with no command, so a dispatcher and its listeners
            // share one instance. For example, BoosterUseCommand listens on the same
            // HideShopScreen that the shop dispatches.
            injectionBinder.Bind<StartLevelSignal>().ToSingleton();
            injectionBinder.Bind<KeyEscapeSignal>().ToSingleton();
            injectionBinder.Bind<HilightFastGroundSignal>().ToSingleton();
            injectionBinder.Bind<HilightLongGroundSignal>().ToSingleton();
            injectionBinder.Bind<ShowLevelMessageSignal>().ToSingleton();
            injectionBinder.Bind<ShowScoreSignal>().ToSingleton();
            injectionBinder.Bind<HideShopScreen>().ToSingleton();
            injectionBinder.Bind<BoosterUsedSignal>().ToSingleton();
            injectionBinder.Bind<InputSignal>().ToSingleton();
            
            // One LevelController holds the state the booster commands share: CurrentBooster,
            // BoosterSeconds and SpawnedPlayers.
            injectionBinder.Bind<LevelController>().ToSingleton();

            // Each dispatch of a bound signal creates a fresh command and injects the signal's
            // arguments by type. For example, BoosterUseSignal's bool becomes
            // BoosterUseCommand.IsCollected.
            commandBinder.Bind<ChangeSkinSignal>().To<ChangeSkinCommand>();
            commandBinder.Bind<StartSignal>().To<MainStartupCommand>();
            commandBinder.Bind<StartLevelSignal>().To<LevelStartCommand>();
            // InSequence runs the bound commands one after another; only LevelStopCommand is bound
            // here.
            commandBinder.Bind<StopLevelSignal>().To<LevelStopCommand>().InSequence();
            commandBinder.Bind<EnemySpawnSignal>().To<EnemySpawnCommand>();
            commandBinder.Bind<DieEnemySignal>().To<DieEnemyCommand>();
            commandBinder.Bind<BuyPowerUpsSignal>().To<BuyPowerUpsCommand>();
            commandBinder.Bind<ApplicationPauseSignal>().To<PauseCommand>();
            // A singleton signal with no command, placed among the command bindings; listeners
            // subscribe to it directly.
            injectionBinder.Bind<EnemyEndSpawnSignal>().ToSingleton();
            commandBinder.Bind<PlayerSpawnSignal>().To<PlayerSpawnCommand>();
            commandBinder.Bind<PlayerDieSignal>().To<PlayerDieCommand>();
            commandBinder.Bind<BoosterSpawnSignal>().To<BoosterSpawnCommand>();
            commandBinder.Bind<BoosterDieSignal>().To<BoosterDieCommand>();
            commandBinder.Bind<BoosterUseSignal>().To<BoosterUseCommand>();
            commandBinder.Bind<BoosterEndUseSignal>().To<BoosterEndCommand>();
            commandBinder.Bind<ShowTutorialSignal>().To<ShowTutorialCommand>();
            commandBinder.Bind<CloseTutorialSignal>().To<CloseTutorialCommand>();

            // Further signals bound as singletons with no command, for direct listening.
            injectionBinder.Bind<CollectSphereSignal>().ToSingleton();
            injectionBinder.Bind<BossDieSignal>().ToSingleton();
            injectionBinder.Bind<BossSpawnSignal>().ToSingleton();
            injectionBinder.Bind<CollectBoosterSignal>().ToSingleton();
            injectionBinder.Bind<EnemyStepSignal>().ToSingleton();
            injectionBinder.Bind<ShowBoosterTutorialSignal>().ToSingleton();
            injectionBinder.Bind<BlockMovePlayerSignal>().ToSingleton();


            // Pool binding ==================================================================================================
            var enemyTypes = EnumTypeExt.GetEnemies();
            // One pool per enemy type, named by the type value, so DieEnemyCommand can resolve
            // GetInstance<IPool<GameObject>>(elementType). Each name gets its own singleton pool.
            foreach (var enemyType in enemyTypes)
            {
                injectionBinder.Bind<strange.extensions.pool.api.IPool<GameObject>>().To<strange.extensions.pool.impl.Pool<GameObject>>().ToSingleton()
                    .ToName(enemyType);
            }
            // Pools keyed by GameElement constants and by ElementType.BR1. The BR1 pool is the one
            // the booster spawn and die commands reach through their Type.
            injectionBinder.Bind<strange.extensions.pool.api.IPool<GameObject>>().To<strange.extensions.pool.impl.Pool<GameObject>>().ToSingleton()
                .ToName(GameElement.BOSS_BULLET);
            injectionBinder.Bind<strange.extensions.pool.api.IPool<GameObject>>().To<strange.extensions.pool.impl.Pool<GameObject>>().ToSingleton()
                .ToName(GameElement.SPHERE_ELEMENT);
            injectionBinder.Bind<strange.extensions.pool.api.IPool<GameObject>>().To<strange.extensions.pool.impl.Pool<GameObject>>().ToSingleton()
                .ToName(ElementType.BR1);
            injectionBinder.Bind<strange.extensions.pool.api.IPool<GameObject>>().To<strange.extensions.pool.impl.Pool<GameObject>>().ToSingleton()
                .ToName(GameElement.PLAYER_VIEW);
        }

        protected override void postBindings()
        {
            // INSTANTIATING MODEL & CONFIG OBJECT POST SHARED SINGLETON BINDING ==========================================
            injectionBinder.GetInstance<MainConfig>();
            injectionBinder.GetInstance<MainModel>();


            // The tweening library is initialized before any game code that animates.
            DG.Tweening.DOTween.Init();

            // The social, rate-us and IAP services are initialized in this order, before the game
            // controller.
            SocialService social = injectionBinder.GetInstance<SocialService>();
            social.Init();
            var rateUsService = injectionBinder.GetInstance<RateUsService>();
            rateUsService.Init();
            var iapService = injectionBinder.GetInstance<IAPService>();
            iapService.Init();
            // TouchInput is only created here, with no Init call; the debug handlers below reach
            // this same instance.
            injectionBinder.GetInstance<TouchInput>();
            var gameController = injectionBinder.GetInstance<GameController>();
            gameController.Init();

            // The context view must be a GameObject with a GameView among its children. Without
            // one, startup stops with the exception below.
            var gameView = (contextView as GameObject).GetComponentInChildren<GameView>();
            if (gameView == null)
            {
                throw new System.Exception("GameContext couldn't find the gameView");
            }
            // The name GAME_VIEW matches the [Inject(GameElement.GAME_VIEW)] attributes on the
            // commands, so they receive this exact scene instance.
            injectionBinder.Bind<GameView>().ToValue(gameView).ToName(GameElement.GAME_VIEW).ToSingleton();

            // This lookup needs a scene object tagged "uicamera" with a UICameraView. If the
            // component is missing, startup stops.
            var uiCameraView = GameObject.FindGameObjectWithTag("uicamera").GetComponent<UICameraView>();
            if (uiCameraView == null)
            {
                throw new System.Exception("UI Camera couldn't find the object");
            }
            injectionBinder.Bind<UICameraView>().ToValue(uiCameraView).ToName(GameElement.UI_CAMERA).ToSingleton();

            // The same pattern binds the record camera, found through the "record_camera" tag,
            // under RECORD_CAMERA.
            var recordCameraView = GameObject.FindGameObjectWithTag("record_camera").GetComponent<RecordCameraView>();
            if (recordCameraView == null)
            {
                throw new System.Exception("Game Camera couldn't find the object");
            }
            injectionBinder.Bind<RecordCameraView>().ToValue(recordCameraView).ToName(GameElement.RECORD_CAMERA).ToSingleton();

            // The main game camera is found through Unity's "MainCamera" tag and bound under
            // GAME_CAMERA.
            var gameCameraView = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameCameraView>();
            if (gameCameraView == null)
            {
                throw new System.Exception("Game Camera couldn't find the object");
            }
            injectionBinder.Bind<GameCameraView>().ToValue(gameCameraView).ToName(GameElement.GAME_CAMERA).ToSingleton();


            var shareService = injectionBinder.GetInstance<ShareService>();
            shareService.Init();
            var facebookService = injectionBinder.GetInstance<FBService>();
            // PlayFab is created and initialized inside the Facebook init callback, so its login
            // runs only after Facebook init reports back and can use facebookService.Token.
            facebookService.Init((success) =>
            {
                var playFabService = injectionBinder.GetInstance<PlayFabService>();
                playFabService.Init();
                playFabService.LoginWithFacebook(facebookService.Token);
            });

            // INIT POOLS ===================================================================================================
            var enemyTypes = EnumTypeExt.GetEnemies();
            // Each enemy pool loads its prefab from Resources by the enum value's name on the
            // Default layer. A type named BR1, for example, loads resource "BR1". INCREMENT
            // inflation adds one new instance when the pool runs empty.
            foreach (var enemyType in enemyTypes)
            {
                var enemyPool = injectionBinder.GetInstance<strange.extensions.pool.api.IPool<GameObject>>(enemyType);
                enemyPool.instanceProvider = new ResourceInstanceProvider(enemyType.ToString(),
                    LayerMask.NameToLayer("Default"));
                enemyPool.inflationType = strange.extensions.pool.api.PoolInflationType.INCREMENT;
            }
            {
                // The player, boss bullet and sphere pools load the fixed resource names "Player",
                // "BossBullet" and "Sphere".
                var playerPool = injectionBinder.GetInstance<strange.extensions.pool.api.IPool<GameObject>>(GameElement.PLAYER_VIEW);
                playerPool.instanceProvider = new ResourceInstanceProvider("Player",
                    LayerMask.NameToLayer("Default"));
                playerPool.inflationType = strange.extensions.pool.api.PoolInflationType.INCREMENT;
            }
            {
                var bossBulletPool = injectionBinder.GetInstance<strange.extensions.pool.api.IPool<GameObject>>(GameElement.BOSS_BULLET);
                bossBulletPool.instanceProvider = new ResourceInstanceProvider("BossBullet",
                    LayerMask.NameToLayer("Default"));
                bossBulletPool.inflationType = strange.extensions.pool.api.PoolInflationType.INCREMENT;
            }
            {
                var spherePool = injectionBinder.GetInstance<strange.extensions.pool.api.IPool<GameObject>>(GameElement.SPHERE_ELEMENT);
                spherePool.instanceProvider = new ResourceInstanceProvider("Sphere",
                    LayerMask.NameToLayer("Default"));
                spherePool.inflationType = strange.extensions.pool.api.PoolInflationType.INCREMENT;
            }
            {
                // The booster pool loads the resource named after ElementType.BR1, matching the
                // key it was bound under.
                var boosterPool = injectionBinder.GetInstance<strange.extensions.pool.api.IPool<GameObject>>(ElementType.BR1);
                boosterPool.instanceProvider = new ResourceInstanceProvider(ElementType.BR1.ToString(),
                    LayerMask.NameToLayer("Default"));
                boosterPool.inflationType = strange.extensions.pool.api.PoolInflationType.INCREMENT;
            }

            // MonoBehaviour.Invoke schedules the current EventSystem's Update method with zero
            // delay; this requires an active EventSystem at this point.
            UnityEngine.EventSystems.EventSystem.current.Invoke("Update", 0);
            // The base post-binding step runs only after all named scene bindings and pool
            // providers above are in place.
            base.postBindings();

            // A context that is not the first created disables its own audio listener and all
            // lights under its view. This step expects an AudioListener among the view's children.
            if (Context.firstContext != this)
            {
                var audioListener = (contextView as GameObject).GetComponentInChildren<AudioListener>();
                audioListener.enabled = false;

                var lights = (contextView as GameObject).GetComponentsInChildren<Light>();
                foreach (var light in lights)
                {
                    light.enabled = false;

                }

            }

            // Debug-only panel setup. While the panel is open, touch input and the UI event system
            // are switched off, and hiding the panel switches them back on.
            if (UnityEngine.Debug.isDebugBuild)
            {
                // The event system is looked up once here, and both handlers below use this
                // captured reference.
                var eventSystem = UnityEngine.Object.FindObjectOfType<UnityEngine.EventSystems.EventSystem>();

                DBMain.OnOpen(() =>
                {
                    injectionBinder.GetInstance<TouchInput>().IsActive = false;
                    eventSystem.enabled = false;
                });
                DBMain.OnHide(() =>
                {
                    injectionBinder.GetInstance<TouchInput>().IsActive = true;
                    eventSystem.enabled = true;
                });

                // Clears every Prime31 preference and flushes the PreviewLabs PlayerPrefs, wiping
                // saved progress.
                DBMain.AddButton("Clear data", () =>
                {
                    Prime31.P31Prefs.removeAll();
                    PreviewLabs.PlayerPrefs.Flush();
                });
                DBMain.AddButton("Unlock levels", () =>
                {
                    // Marks every level as unlocked by setting the count to the total number from
                    // LevelsConfig.
                    MainModel.I.UnlockedLevels = LevelsConfig.GetLevelsCount();
                });
            }
        }
    }
}
