/*
 * Runs one level of a grid game on a 5×5 field (cells -2..2 on each axis, with spawn lines at ±3)
 * and turns spawn schemes into concrete spawn positions. Start resets all per-level state,
 * subscribes Update to the game view and starts two repeaters: a level step every StepTime and an
 * enemy step three times as often. Each level step picks the current StepDesc through GetStep,
 * rolls which enemy, boss or booster entry fires and may place a crystal sphere. Collecting
 * spheres counts Score down from CRYSTALS_NEED, and reaching zero wins the level. Stop halts the
 * repeaters and clears the field in two passes, soft then forced; SpawnHelper is driven separately
 * with a LevelController to build SpawnConfig lists.
 */
using System.Collections.Generic;
using DG.Tweening;
using strange.extensions.pool.api;
using Code;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.SceneManagement;
using dorridor;
using PSUI;

public static class LCDebug
{
    /// <summary>
    /// Discards the message, so every LCDebug.Log call in this file produces no output.
    /// </summary>
    public static void Log(string message)
    {
    }
}

namespace velrabex
{
    public class LevelController
    {
        /// <summary>
        /// Tween id shared by spawn-scheme wait tweens, so Stop can kill them and Pause can pause
        /// and resume them as one group.
        /// </summary>
        public static readonly object SPAWN_SCHEME_WAIT = UniqueAnimationId.Get();

        /// <summary>
        /// Seconds between level steps, taken from LevelDesc.StepTime in Start.
        /// </summary>
        private float _stepSpeed = 1.0f;

        /// <summary>
        /// Number of enemy moves per level step; MoveSpeed is _stepSpeed divided by this.
        /// </summary>
        private int _movesInStep = 3;

       
        private InvokeRepiter _stepRepiter = new InvokeRepiter();

        private InvokeRepiter _enemyRepiter = new InvokeRepiter();

        /// <summary>
        /// Index of the step handled by the previous OnLevelStep; starting at -1 makes the first
        /// step count as new for the booster tutorial check.
        /// </summary>
        private int _lastStep = -1;

        /// <summary>
        /// Index into LevelDesc.Steps; only OnPrepareNextStep advances it.
        /// </summary>
        private int _curStep = 0;
        /// <summary>
        /// How many times GetStep has returned the current step; a non-collect step with Count &gt;
        /// 0 repeats until this reaches Count.
        /// </summary>
        private int _sequenceStepCount = 0;

        /// <summary>
        /// Per-type collection counts for the current step, filled by Collect and cleared whenever
        /// the step advances.
        /// </summary>
        private Dictionary<ElementType, int> _collectOnStep = new Dictionary<ElementType, int>();

        private bool _isTimeCounterActive;
        public List<PSScreenType> DoneTutorials = new List<PSScreenType>();
        private readonly List<PlayerView> _spawnedPlayers = new List<PlayerView>();

        /// <summary>
        /// Set once ClearForce has run so later calls return at once; Start resets it for the next
        /// level.
        /// </summary>
        private bool _isClearedForce;
        public int MaxCompletedLevel;

        public LevelController()
        {

        }

        #region Injects

        [Inject(GameElement.GAME_VIEW)]
        public GameView GameView { get; private set; }

        [Inject(GameElement.SPHERE_ELEMENT)]
        public IPool<GameObject> SpherePool { get; set; }

        [Inject]
        public ShareService ShareService { get; private set; }

        [Inject]
        public TouchInput TouchInput { get; private set; }

        [Inject]
        public EnemySpawnSignal EnemySpawnSignal { get; private set; }

        [Inject]
        public StopLevelSignal StopLevelSignal { get; private set; }

        [Inject]
        public ShowLevelMessageSignal ShowLevelMessageSignal { get; private set; }

        [Inject]
        public ShowScoreSignal ShowScoreSignal { get; private set; }

        [Inject]
        public CollectSphereSignal CollectSphereSignal { get; private set; }

        [Inject]
        public BossDieSignal BossDieSignal { get; private set; }

        [Inject]
        public PlayerDieSignal PlayerDieSignal { get; private set; }

        [Inject]
        public EnemyStepSignal EnemyStepSignal { get; private set; }

        [Inject]
        public GameController GameController { get; private set; }
        [Inject]
        public BoosterEndUseSignal BoosterEndUseSignal { get; private set; }
        [Inject]
        public SocialService SocialService { get; private set; }
        [Inject]
        public ShowBoosterTutorialSignal ShowBoosterTutorialSignal { get; private set; }
        [Inject]
        public ApplicationPauseSignal ApplicationPauseSignal { get; private set; }
        [Inject]
        public ShowTutorialSignal ShowTutorialSignal { get; private set; }
        #endregion

        /// <summary>
        /// Seconds between enemy steps, for example StepTime 1.5 gives 0.5.
        /// </summary>
        public float MoveSpeed { get; private set; }

        public LevelDesc LevelDesc { get; private set; }

        /// <summary>
        /// Crystals still needed: starts at MainConfig.CRYSTALS_NEED and drops by one for each
        /// sphere the player collects.
        /// </summary>
        public int Score { get; private set; }
        public float Time { get; private set; }
        public bool InGame { get; private set; }
        public bool IsWin { get; private set; }
        public bool IsBossSpawned { get; private set; }

        public bool IsCancel { get; private set; }

        /// <summary>
        /// True while a crystal sphere is on the field; blocks spawning another until
        /// OnCollectSphere clears it.
        /// </summary>
        public bool IsSpawnedSphere { get; private set; }

        public bool IsPause { get; private set; }
        public bool IsSpawnSphereWait { get; set; }
        public StepDesc CurrentStepDesc { get; private set; }
        public BossView CurrentBoss { get; set; }

        public IEnumerable<PlayerView> SpawnedPlayers { get { return _spawnedPlayers; } }

        /// <summary>
        /// Elements currently on the field, used by the occupancy checks; spheres are added in
        /// SpawnSphere and removed in OnCollectSphere.
        /// </summary>
        public List<IGameElement> Elements = new List<IGameElement>();
        public ElementType CurrentBooster { get; set; }
        public float BoosterSeconds { get; set; }
        public bool IsBlockSpawnEnemy { get; set; }

        public void Start(LevelDesc levelDesc)
        {
            // A second Start while a level runs is ignored, so the repeaters and the Update
            // listener are never registered twice.
            if (InGame)
            {
                Debug.LogWarning("Double level start");
                return;
            }
            
            _isClearedForce = false;
            this.LevelDesc = levelDesc;
            LCDebug.Log("Start level:" + this.LevelDesc.LevelNumber + " steps:" + this.LevelDesc.Steps.Count);
            
            CurrentBooster = ElementType.NONE;
            BoosterSeconds = 0;
            _collectOnStep.Clear();
            DoneTutorials.Clear();
            Elements.Clear();
            _curStep = 0;
            _lastStep = -1;
            _sequenceStepCount = 0;
            IsSpawnedSphere = false;
            IsSpawnSphereWait = false;
            IsBossSpawned = false;
            _isTimeCounterActive = true;
            this.Time = 0;
            // Score counts down: it begins at the full crystal requirement and the level is won at
            // zero.
            this.Score = MainConfig.CRYSTALS_NEED;
            IsWin = false;
            IsCancel = false;
            CurrentBoss = null;
            IsPause = false;
            IsBlockSpawnEnemy = false;
            this.InGame = true;

            // Paired with RemoveListener in Stop; the level clock and booster timer only advance
            // while this listener is attached.
            this.GameView.UpdateSignal.AddListener(this.Update);

            _stepSpeed = levelDesc.StepTime;
            // Enemy steps run _movesInStep times per level step, e.g. StepTime 0.9 with 3 moves
            // gives an enemy step every 0.3.
            this.MoveSpeed = _stepSpeed / _movesInStep;

            _stepRepiter.Start(this.OnLevelStep, _stepSpeed);
            _enemyRepiter.Start(this.OnEnemyStep, MoveSpeed);
            
            SoundManager.Play(Music.Back1, 0.5f, 0.5f);

            // Level 1 starts with touch disabled and without the HUD screen; every other level
            // enables touch and shows the HUD.
            if (this.LevelDesc.LevelNumber == 1)
            {
                this.TouchInput.IsTouchActive = false;
            }
            else
            {
                this.TouchInput.IsTouchActive = true;
                PSManager.I.ShowScreen(PSScreenType.HUDScreen);
            }

            this.ShowScoreSignal.Dispatch(Score);
            
        }

        /// <summary>
        /// Marks the level as cancelled and reports it as a loss through StopLevelSignal.
        /// </summary>
        public void Cancel()
        {
            this.IsCancel = true;
            this.StopLevelSignal.Dispatch(StopLevelType.Lose);
        }

        /// <summary>
        /// Ends the level: stops music, repeaters and scheme tweens, detaches Update, then asks
        /// every element under EnemysContainer to die through ClearSoft.
        /// </summary>
        public void Stop()
        {
            SoundManager.Stop(Music.Back1, 0.5f);
            CurrentBooster = ElementType.NONE;
            BoosterSeconds = 0;
            _isTimeCounterActive = false;
            this.TouchInput.IsTouchActive = false;
            this.InGame = false;
            _stepRepiter.Stop();
            _enemyRepiter.Stop();
            DOTween.Kill(SPAWN_SCHEME_WAIT);
            LCDebug.Log("Stop");
            this.GameView.UpdateSignal.RemoveListener(this.Update);
            ClearSoft();
        }


        /// <summary>
        /// Adds one to the current step's count for this element type; GetStep sums these counts to
        /// decide when a collect-wait step is done.
        /// </summary>
        public void Collect(ElementType type)
        {
            int elementQuantity = 0;
            if (_collectOnStep.TryGetValue(type, out elementQuantity))
            {
                _collectOnStep[type] = elementQuantity + 1;
            }
            else
            {
                _collectOnStep.Add(type, 1);
            }
        }

        /// <summary>
        /// Linear scan over Elements comparing grid coordinates; true if any element sits on (x,
        /// y).
        /// </summary>
        public bool IsPositionTaken(int x, int y)
        {
            foreach (var e in Elements)
            {
                var index = e.GetPosition();
                if (index.X == x && index.Y == y)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans all 25 field cells, x outer and y inner, and returns those no element occupies;
        /// the result is empty when every cell is taken.
        /// </summary>
        public List<dorridor.Index2D> GetFreePositions()
        {
            var res = new List<Index2D>();

            for (int x = -2; x <= 2; x++)
            {
                for (int y = -2; y <= 2; y++)
                {
                    bool isPositionTaken = Elements.Exists(e => e.GetPosition().X == x && e.GetPosition().Y == y);
                    if (!isPositionTaken)
                    {
                        res.Add(new Index2D(x, y));
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Returns free cells on the spawn line just outside the field: row y = 3 for Top, y = -3
        /// for Bottom, column x = -3 for Left, x = 3 for Right, each along -2..2. Any other side
        /// yields an empty list.
        /// </summary>
        public List<dorridor.Index2D> GetFreeSidePositions(Side2D side)
        {
            var res = new List<Index2D>();

            if (side == Side2D.Top || side == Side2D.Bottom)
            {
                int y = 3;
                if (side == Side2D.Bottom)
                {
                    y = -3;
                }

                for (int i = -2; i <= 2; i++)
                {
                    bool isPositionTaken = Elements.Exists(t => t.GetPosition().X == i && t.GetPosition().Y == y);
                    if (!isPositionTaken)
                    {
                        res.Add(new Index2D(i, y));
                    }
                }

            }else if (side == Side2D.Left || side == Side2D.Right)
            {
                int x = -3;
                if (side == Side2D.Right)
                {
                    x = 3;
                }

                for (int i = -2; i <= 2; i++)
                {
                    bool isPositionTaken = Elements.Exists(t => t.GetPosition().X == x && t.GetPosition().Y == i);
                    if (!isPositionTaken)
                    {
                        res.Add(new Index2D(x, i));
                    }
                }
            }

            

            return res;
        }

        private void Update()
        {
            // While paused neither the level clock nor the booster timer advances.
            if (IsPause)
                return;

            this.Time += UnityEngine.Time.deltaTime;

            // The booster countdown fires BoosterEndUseSignal once when it crosses zero, then
            // clamps to 0 so the > 0 check keeps it from firing again.
            if (BoosterSeconds > 0)
            {
                BoosterSeconds -= UnityEngine.Time.deltaTime;
                if (BoosterSeconds <= 0)
                {
                    BoosterEndUseSignal.Dispatch();
                    BoosterSeconds = 0;
                }
            }
        }

        private int GetRandomPosition()
        {
            // Random.Range with int arguments excludes the upper bound, so adding 1 gives a value
            // in -2..2 inclusive.
            return UnityEngine.Random.Range(-2, 2 + 1);
        }

        /// <summary>
        /// Handles a sphere leaving the field; only a player collection lowers Score, but any
        /// removal frees the crystal slot so the next level step can spawn a new one.
        /// </summary>
        public void OnCollectSphere(IGameElement sphere, bool isPlayerCollect)
        {
            LCDebug.Log("OnCollectSphere");

            if (isPlayerCollect)
                this.Score--;

            SoundManager.Play(FX.Cristal, false);

            this.ShowScoreSignal.Dispatch(Score);
            IsSpawnedSphere = false;
            this.CollectSphereSignal.Dispatch(isPlayerCollect);
            this.Elements.Remove(sphere);

            if (Score == 0)
            {
                // The log text means "Moves are over!".
                LCDebug.Log("Ходы закончились!");

                ShareService.Shot();

                // Dispatches PlayerDieSignal for every entry of _spawnedPlayers except the last
                // one.
                for (int i = 0; i < _spawnedPlayers.Count - 1; i++)
                {
                    //Делаем смерть игроков, которые могли остаться в игре, когда заспавнился босс.
                    PlayerDieSignal.Dispatch(_spawnedPlayers[i]);
                }

                IsWin = true;

                // The stop type tells listeners whether the win came on a boss level.
                if (IsBossSpawned)
                    this.StopLevelSignal.Dispatch(StopLevelType.WinBoss);
                else
                    this.StopLevelSignal.Dispatch(StopLevelType.Win);
            }
        }

        public void AddPlayer(PlayerView player)
        {
            _spawnedPlayers.Add(player);
        }

        /// <summary>
        /// Forgets a player; losing the last one ends the level as a loss, unless force is set or
        /// the level is no longer running.
        /// </summary>
        public void RemovePlayer(PlayerView player, bool force = false)
        {
            _spawnedPlayers.Remove(player);

            if (!force)
            {
                if (_spawnedPlayers.Count == 0)
                {
                    if(InGame)
                        StopLevelSignal.Dispatch(StopLevelType.Lose);
                }
            }
        }

        private bool TryGetPlayer(out PlayerView playerView)
        {
            playerView = null;
            if (_spawnedPlayers.Count > 0)
            {
                playerView = _spawnedPlayers[0];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Takes a sphere from the pool, parents it under EnemysContainer so the clear passes find
        /// it, registers it in Elements and spawns it at pos with the pool passed along.
        /// </summary>
        public void SpawnSphere(dorridor.Index2D pos)
        {
            IsSpawnedSphere = true;

            var sphere = SpherePool.GetInstance().GetComponent<SphereView>();
            sphere.transform.SetParent(GameView.EnemysContainer);
            Elements.Add(sphere);
            sphere.Spawn(pos,SpherePool);
        }

        /// <summary>
        /// Runs every MoveSpeed seconds. For once-only wait-loop enemies that already made their
        /// first spawn, WaitBeforeSpawn counts down by one per enemy step; e.g. 3 gives dispatches
        /// on the third tick if the entry is not currently spawned. ClearForce sets it to -1, which
        /// the &gt; 0 test skips.
        /// </summary>
        private void OnEnemyStep()
        {
            //Узнаем, нужно ли спавнить энемьи этого шага

            if (CurrentStepDesc != null)
            {
                foreach (var desc in CurrentStepDesc.EnemyList)
                {
                    if (desc.Type.IsEnemy() && !IsBlockSpawnEnemy &&  desc.IsWaitLoop && desc.Once && desc.IsFirstSpawnded && desc.WaitBeforeSpawn > 0)
                    {
                        desc.WaitBeforeSpawn--;
                        if (desc.WaitBeforeSpawn == 0 && !desc.IsSpawned) 
                        {
                            this.EnemySpawnSignal.Dispatch(desc, CurrentStepDesc);
                        }
                    }

                }
            }

            
            // Dispatched on every enemy step, even when no level step has been chosen yet.
            this.EnemyStepSignal.Dispatch();
        }

        /// <summary>
        /// Runs every level step: resolves the current step, may show its tutorial, picks at most
        /// one weighted enemy entry plus any reset-chance entries, spawns a crystal if allowed and
        /// may ask the step repeater to wait.
        /// </summary>
        private void OnLevelStep()
        {
            LCDebug.Log("OnLevelStep");

            var step = this.GetStep();

            // Null means all steps are used up, so no more spawns happen.
            if (step == null)
            {
                
                return;
            }

            CurrentStepDesc = step;


            if (_curStep == 1)
            {
                _isTimeCounterActive = true;
            }
            LCDebug.Log("Ход! " + _curStep);
            // Int Range excludes the upper bound, so the roll is 0..100 inclusive.
            int randomValueForSpawn = UnityEngine.Random.Range(0, 101);
            int chance = 0;

            if(step.Tutorial != PSUI.PSScreenType.NONE)
            {
                Debug.Log("ShowTutorialSignal " + step.Tutorial);
                ShowTutorialSignal.Dispatch(step.Tutorial);
            }
            

            //спавлю энеми
            foreach (var desc in step.EnemyList)
            {
                // Chances accumulate into a running total; the first ordinary entry whose total
                // reaches the roll is taken and ends the loop. Example: chances 30 and 50 with
                // roll 60 give 30 < 60, then 80 >= 60, so the second entry fires. Reset-chance
                // entries always fire, add nothing and do not stop the loop.
                if(!desc.IsResetChance)
                    chance += desc.SpawnChance;

                if (chance >= randomValueForSpawn || desc.IsResetChance)
                {
                    if (desc.Type.IsBooster())
                    {
                        // Shows the booster tutorial only the first time this step index is
                        // handled, since _lastStep equals _curStep when the same step repeats.
                        if (_lastStep < _curStep)
                        {
                            ApplicationPauseSignal.Dispatch(PauseState.PauseWithoutScreen);
                            PSManager.I.ShowScreen(PSScreenType.Tutorial2Screen);
                        }
                    }
                    else if (!IsBossSpawned && desc.Type.IsBoss())
                    {
                        // A boss spawns at most once per level; it blocks further ordinary enemies
                        // and this step's crystal, and OnBossDie is subscribed to report the kill.
                        IsBlockSpawnEnemy = true;
                        IsBossSpawned = true;
                        step.CristalSpawnBlocked = true;
                        EnemySpawnSignal.Dispatch(desc, step);
                        BossDieSignal.AddListener(OnBossDie);
                    }
                    else if (desc.Type.IsEnemy() && !IsBlockSpawnEnemy)
                    {
                        // Once without wait-loop spawns only while not spawned; once with
                        // wait-loop makes only its first spawn here, later ones come from the
                        // countdown in OnEnemyStep; non-once entries spawn every time they are
                        // chosen.
                        if (desc.Once && !desc.IsWaitLoop)
                        {
                            if (!desc.IsSpawned)
                            {
                                this.EnemySpawnSignal.Dispatch(desc, CurrentStepDesc);
                            }

                        }
                        else if (desc.Once && desc.IsWaitLoop)
                        {
                            if (!desc.IsFirstSpawnded)
                            {
                                this.EnemySpawnSignal.Dispatch(desc, CurrentStepDesc);
                            }
                        }
                        else if (!desc.Once)
                        {
                            this.EnemySpawnSignal.Dispatch(desc, step);
                        }
                    }

                    if (!desc.IsResetChance)
                        break;
                }
            }
            //спавлю кристалл
            if (!IsSpawnSphereWait && !step.IsCollectWait && !IsSpawnedSphere && !step.CristalSpawnBlocked)
            {
                var pos = new Index2D(0, 0);

                if (step.CristalPosRand)
                {
                    pos = GetFreePositions().Random();
                }
                else
                {
                    pos = step.CristalPos;
                }

                Debug.Log("CristalPos " + step.CristalPos + " step.CristalPosRand " + step.CristalPosRand);

                SpawnSphere(pos);
            }

            // Recorded after the booster check so the next call on the same step sees it as
            // already visited.
            _lastStep = _curStep;

            //следующий шаг
            if (!IsBossSpawned)
            {
                if (step.StepWait > 0)
                {
                    _stepRepiter.WaitStep(step.StepWait);
                }
            }

        }

        /// <summary>
        /// Unsubscribes first so one boss death reports once. Levels 10, 20 … 100 map to their own
        /// achievement; any other level number reports the first boss achievement key.
        /// </summary>
        private void OnBossDie()
        {
            BossDieSignal.RemoveListener(OnBossDie);

            var level = this.LevelDesc.LevelNumber;

            var key = SocialService.IdKey.ACHIEVEMENT_KILL_1_BOSS;
            if (level == 10)
                key = SocialService.IdKey.ACHIEVEMENT_KILL_1_BOSS;
            else if (level == 20)
                key = SocialService.IdKey.ACHIEVEMENT_KILL_2_BOSS;
            else if (level == 30)
                key = SocialService.IdKey.ACHIEVEMENT_KILL_3_BOSS;
            else if (level == 40)
                key = SocialService.IdKey.ACHIEVEMENT_KILL_4_BOSS;
            else if (level == 50)
                key = SocialService.IdKey.ACHIEVEMENT_KILL_5_BOSS;
            else if (level == 60)
                key = SocialService.IdKey.ACHIEVEMENT_KILL_6_BOSS;
            else if (level == 70)
                key = SocialService.IdKey.ACHIEVEMENT_KILL_7_BOSS;
            else if (level == 80)
                key = SocialService.IdKey.ACHIEVEMENT_KILL_8_BOSS;
            else if (level == 90)
                key = SocialService.IdKey.ACHIEVEMENT_KILL_9_BOSS;
            else if (level == 100)
                key = SocialService.IdKey.ACHIEVEMENT_KILL_10_BOSS;

            SocialService.ReportProgress(key);

        }

        /// <summary>
        /// Returns the step to run now, recursing past steps whose end condition is already met;
        /// each returned step increments _sequenceStepCount and null is returned past the last
        /// step.
        /// </summary>
        private StepDesc GetStep()
        {
            if (_curStep >= LevelDesc.Steps.Count)
            {
                return null;
            }

            var step = LevelDesc.Steps[_curStep];

            LCDebug.Log("IsCollectWait " + step.IsCollectWait + " step.Count " + step.Count + " step.ScoreCount " + step.ScoreCount + " step.Tutorial " + step.Tutorial);

            // A tutorial step is returned until its screen is in DoneTutorials and is skipped
            // after that; the empty-list branch gives the same answer as the Contains check.
            if(step.Tutorial != PSUI.PSScreenType.NONE)
            {
                if (DoneTutorials.Count == 0)
                {
                    _sequenceStepCount++;
                    return step;
                }
                else if (!DoneTutorials.Contains(step.Tutorial))
                {
                    _sequenceStepCount++;
                    return step;
                }
                else
                {
                    OnPrepareNextStep();
                    return GetStep();
                }
            }

            int collectQuantity = 0;

            // Only counts collections of types the step lists; with Count 0 nothing is summed and
            // the 0 >= 0 test below passes.
            if (step.IsCollectWait && step.Count > 0)
            {
                foreach (var collected in _collectOnStep)
                {
                    if (step.IsExistType(collected.Key))
                    {
                        collectQuantity += collected.Value;
                    }
                }
            }

            // A collect-wait step ends once enough of its element types have been collected and
            // the score has dropped by at least ScoreCount. Score starts at CRYSTALS_NEED, so
            // CRYSTALS_NEED - Score is the number of crystals taken so far.
            if (step.IsCollectWait && collectQuantity >= step.Count && step.ScoreCount <= MainConfig.CRYSTALS_NEED - Score)
            {
                OnPrepareNextStep();
                return GetStep();
            }
            // Repeats a plain counted step Count times: with Count 3 it is returned while the
            // counter is 0, 1 and 2, and the fourth call advances.
            if (!step.IsCollectWait && step.Count > 0 && _sequenceStepCount >= step.Count)
            {
                OnPrepareNextStep();
                return GetStep();
            }
            // Score never rises above CRYSTALS_NEED, so a step with Count 0 and ScoreCount 0 is
            // skipped without ever being returned.
            if (!step.IsCollectWait && step.Count == 0 && step.ScoreCount <= MainConfig.CRYSTALS_NEED - Score)
            {
                OnPrepareNextStep();
                return GetStep();
            }
            _sequenceStepCount++;
            return step;
        }

        /// <summary>
        /// Moves to the next step and resets the per-step repeat counter and collection counts.
        /// </summary>
        private void OnPrepareNextStep()
        {
            _curStep++;
            _sequenceStepCount = 0;
            _collectOnStep.Clear();
        }

        /// <summary>
        /// First cleanup pass: active elements under EnemysContainer die with false, then
        /// ClearForce is passed to CoroutineExecuter.Execute together with 2.
        /// </summary>
        private void ClearSoft()
        {
            var elements = GameView.EnemysContainer.GetComponentsInChildren<IGameElement>();
            foreach (var element in elements)
            {
                element.Die(false);
            }

            CoroutineExecuter.Execute(ClearForce, 2);
        }

        /// <summary>
        /// Second cleanup pass, run at most once per level and doing nothing before any level has
        /// started; includes inactive children, then warns with the name of each element still in
        /// Elements.
        /// </summary>
        public void ClearForce()
        {
            if(this.LevelDesc == null)
                return;

            if(_isClearedForce)
                return;

            var elements = GameView.EnemysContainer.GetComponentsInChildren<IGameElement>(true);
            foreach (var element in elements)
            {
                element.Die(true);
            }

            if (Elements.Count > 0)
            {
                Debug.LogWarning("Elements still are not died after cleaning");
                foreach (var element in Elements)
                {
                    Debug.LogWarning(element.GetTransform().name, element.GetTransform().gameObject);
                }
            }

            // Ends only when Die(true) takes the player out of _spawnedPlayers, for example
            // through RemovePlayer.
            while (_spawnedPlayers.Count > 0)
            {
                _spawnedPlayers[0].Die(true);
            }

            // Resets spawn bookkeeping on the shared step descriptors so the level can run again;
            // WaitBeforeSpawn -1 keeps OnEnemyStep from counting down.
            foreach (var step in LevelDesc.Steps)
            {
                foreach (var desc in step.EnemyList)
                {
                    desc.IsSpawned = false;
                    desc.IsFirstSpawnded = false;
                    desc.WaitBeforeSpawn = -1;
                }
            }

            _isClearedForce = true;
        }

        /// <summary>
        /// Pauses or resumes timers, scheme tweens, elements, boss and players together;
        /// PauseWithoutInputLock passes false as the second OnPause argument, other pause states
        /// pass true.
        /// </summary>
        public void Pause(PauseState state)
        {
            if (state.IsPause())
            {
                SoundManager.Stop(Music.Back1, 0.5f);
                SoundManager.Play(FX.Pause, false);
                _stepRepiter.Pause();
                _enemyRepiter.Pause();
                DOTween.Pause(SPAWN_SCHEME_WAIT);
                Elements.ForEach(e => { e.OnPause(true, state != PauseState.PauseWithoutInputLock); });
                if (CurrentBoss != null)
                {
                    CurrentBoss.OnPause(true, state != PauseState.PauseWithoutInputLock);
                }
                _spawnedPlayers.ForEach(e => { e.OnPause(true, state != PauseState.PauseWithoutInputLock); });
                IsPause = true;
            }
            else
            {
                // Music resumes only while a level runs, so resuming after Stop stays silent.
                if (InGame)
                {
                    SoundManager.Play(Music.Back1, 0.5f, 0.5f);
                }
                Elements.ForEach(e => { e.OnPause(false, false); });
                _stepRepiter.UnPause();
                _enemyRepiter.UnPause();
                DOTween.Play(SPAWN_SCHEME_WAIT);
                if (CurrentBoss != null)
                {
                    CurrentBoss.OnPause(false, false);
                }
                _spawnedPlayers.ForEach(e => { e.OnPause(false, false); });

                IsPause = false;
            }
        }
    }
}

/// <summary>
/// Builds SpawnConfig lists from a SpawnDesc using static state shared by every caller.
/// </summary>
public class SpawnHelper
{
    private static velrabex.LevelController _levelController;

    /// <summary>
    /// One list reused by every SpawnExecute call: it is cleared at the start and returned itself,
    /// so a caller's previous result is emptied by the next call.
    /// </summary>
    private static List<SpawnConfig> _spawnConfigs = new List<SpawnConfig>();

    /// <summary>
    /// Each construction appends the four sides to the static _types list that random schemes draw
    /// from.
    /// </summary>
    public SpawnHelper()
    {
        _types.Add(SchemeType.Up);
        _types.Add(SchemeType.Bottom);
        _types.Add(SchemeType.Left);
        _types.Add(SchemeType.Right);
    }

    private static List<SchemeType> _types = new List<SchemeType>();

    /// <summary>
    /// For each scheme, a random-position scheme adds a single config on a free field cell; other
    /// schemes go through SpawnSideBinded, with random ones first given a concrete side. Configs
    /// from all schemes end up in the same returned list.
    /// </summary>
    public static List<SpawnConfig> SpawnExecute(SpawnDesc spawnDesc, velrabex.LevelController levelController)
    {
        _levelController = levelController;
        _spawnConfigs.Clear();

        LCDebug.Log("SpawnEnemyCommand");
        foreach (var scheme in spawnDesc.Schemes)
        {
            object spawnGroupId = UniqueAnimationId.Get();
            if (scheme.IsRandomPosition)
            {
                var freePositions = _levelController.GetFreePositions();
                var position = freePositions.Random();

                var schemeType = scheme.Type;

                // Int Range excludes 4, so one of the enum values 0..3 is picked; its name is then
                // parsed into Side2D.
                if (scheme.Type == SchemeType.Random)
                    schemeType = (SchemeType)UnityEngine.Random.Range(0, 4);

                var spawnSide = schemeType.ToString().ParseEnum<Side2D>();

                _spawnConfigs.Add(new SpawnConfig()
                {
                    position = position,
                    direction = spawnSide.Invert(),
                    spawnGroupId = spawnGroupId
                });
            }
            else if (scheme.Type == SchemeType.Random)
            {
                var randomScheme = SchemeType.Bottom;

                // Picks one of the sides still in the remaining list.
                if (_types.Count > 0)
                    randomScheme = _types[UnityEngine.Random.Range(0, _types.Count)];
                else
                    randomScheme = (SchemeType)UnityEngine.Random.Range(0, 4);

                // SpawnSideBinded removes the chosen side from _types, so later random schemes
                // prefer sides not used yet; once the list is empty any of the values 0..3 may be
                // picked.
                SpawnSideBinded(spawnDesc, scheme, _types, randomScheme);
            }
            else
            {
                SpawnSideBinded(spawnDesc, scheme, _types);
            }
        }

        return _spawnConfigs;
    }

    /// <summary>
    /// Lays a scheme's strings out as successive waves on a spawn line; newType equal to Random
    /// means keep scheme.Type. Each config's wait is its string index, so string 0 has wait 0,
    /// string 1 wait 1, and so on.
    /// </summary>
    private static void SpawnSideBinded(SpawnDesc desc, SchemeDesc scheme, List<SchemeType> types, SchemeType newType = SchemeType.Random)
    {
        object spawnGroupId = UniqueAnimationId.Get();

        var schemeType = scheme.Type;

        if (newType != SchemeType.Random)
        {
            schemeType = newType;
        }

        if (types.Contains(schemeType))
        {
            types.Remove(schemeType);
        }

        if (schemeType == SchemeType.Up || schemeType == SchemeType.Bottom)
        {
            int y = 3;

            if (schemeType == SchemeType.Bottom)
            {
                y = -3;
            }

            Side2D spawnSide = schemeType.ToString().ParseEnum<Side2D>();

            //если первоначальная позиция задана, то используем ее как значение y
            if (scheme.IsExistY)
            {
                // An explicit Y moves the spawn row off the default ±3 line.
                y = scheme.Position.Y;
            }

            int maxLenght = scheme.GetMaxLenght();

            int firstPosition = 0;

            int firstPositionItem = 0;

            //идем по всем сформированым схемам
            for (int i = 0; i < scheme.Schemes.Length; i++)
            {
                string item = scheme.Schemes[i];

                List<int> positions = null;

                // An explicit X fixes where every string starts; otherwise string 0 gets a random
                // start and later strings reuse its first cell, so all waves line up.
                if (scheme.IsExistX)
                {
                    positions = GetSchemePositions(item, maxLenght, out firstPosition, scheme.Position.X);
                }
                else if (i == 0)
                {
                    positions = GetSchemePositions(item, maxLenght, out firstPositionItem);
                }
                else
                {
                    positions = GetSchemePositions(item, maxLenght, out firstPosition, firstPositionItem);
                }

                foreach (var position in positions)
                {

                    var config = new SpawnConfig();
                    config.position = new Index2D(position, y);
                    config.direction = spawnSide.Invert();
                    config.wait = i;
                    config.schemeLenght = scheme.Schemes.Length;
                    config.spawnGroupId = spawnGroupId;

                    _spawnConfigs.Add(config);
                }
            }

        }
        else if (schemeType == SchemeType.Left || schemeType == SchemeType.Right)
        {
            int x = -3;

            if (schemeType == SchemeType.Right)
            {
                x = 3;
            }

            Side2D spawnSide = schemeType.ToString().ParseEnum<Side2D>();

            // Mirrors the Up/Bottom branch with the axes swapped: the column is fixed and the
            // strings run along Y.
            if (scheme.IsExistX)
            {
                x = scheme.Position.X;
            }

            int maxLenght = scheme.GetMaxLenght();

            int firstPosition = 0;

            int firstPositionItem = 0;

            for (int i = 0; i < scheme.Schemes.Length; i++)
            {
                string item = scheme.Schemes[i];

                List<int> positions = null;

                if (scheme.IsExistY)
                {
                    positions = GetSchemePositions(item, maxLenght, out firstPosition, scheme.Position.Y);
                }
                else if (i == 0)
                {
                    positions = GetSchemePositions(item, maxLenght, out firstPositionItem);
                }
                else
                {
                    positions = GetSchemePositions(item, maxLenght, out firstPosition, firstPositionItem);
                }

                foreach (var position in positions)
                {
                    var pos = new Index2D(x, position);
                    var config = new SpawnConfig();
                    config.position = pos;
                    config.direction = spawnSide.Invert();
                    config.wait = i;
                    config.schemeLenght = scheme.Schemes.Length;
                    config.spawnGroupId = spawnGroupId;
                    

                    _spawnConfigs.Add(config);
                }
            }
        }
    }

    /// <summary>
    /// Maps a '1'/'0' pattern to grid coordinates; 999 means choose a random start. A random start
    /// lies in 0..5-maxLenght so the longest string fits in -2..2; a given start s yields cells s,
    /// s+1, …. Example: "101" with maxLenght 3 and random start 1 gives cells -1 and 1, with
    /// firstPos -1.
    /// </summary>
    private static List<int> GetSchemePositions(string scheme, int maxLenght, out int firstPos, int startPos = 999)
    {
        var schemeLenght = scheme.Length;
        int randStart;

        if (startPos == 999)
        {
            randStart = UnityEngine.Random.Range(0, 5 - maxLenght + 1);
        }
        else
        {
            randStart = startPos + 2;
        }

        // Stays -2 only for an empty pattern; otherwise it becomes the cell of index 0.
        firstPos = -2;

        List<int> positions = new List<int>();

        for (var i = 0; i < schemeLenght; i++)
        {
            var cell = scheme[i];
            int pos = -2 + randStart + i;
            if (i == 0)
            {
                firstPos = pos;
            }
            if (cell == '1')
            {
                positions.Add(pos);
            }
        }

        return positions;
    }
}

/// <summary>
/// One planned spawn: cell, travel direction, wave index, group id shared by one scheme, and the
/// number of waves in that scheme.
/// </summary>
public class SpawnConfig
{
    public Index2D position;
    public Side2D direction;
    public int wait;
    public object spawnGroupId;

    /// <summary>
    /// Stays 1 for random-position configs, which also keep wait 0.
    /// </summary>
    public int schemeLenght = 1;
}
