/*
 * Builds and updates one entry in a level-selection scroll list. Init compares the level with
 * MainModel's unlocked count to pick the locked or unlocked look. It loads a boss model on every
 * tenth level, adds a cage over that boss for levels already passed, and shows the medals earned
 * from the best time. When a boss exists, the item follows its scroll view's enable signal to show
 * or hide the boss and cage. Select then switches sizes, transparency and boss pose between the
 * focused and unfocused looks.
 */
using System.Collections.Generic;
using dorridor;
using DG.Tweening;
using TMPro;
using velrabex;
using UnityEngine;

public class LevelItemState : MonoBehaviour
{
    [SerializeField]
    public TextMeshProUGUI _levelNumber;
    [SerializeField]
    public TextMeshProUGUI _levelNumberSmall;
    [SerializeField]
    public Transform _lockTransform;
    [SerializeField]
    private SelectedScrollItemView2 _scrollItem;
    [SerializeField]
    private Transform _medalsContainer;
    [SerializeField]
    private List<Transform> _medals;
    [SerializeField]
    private CanvasGroup _canvasGroup;
    [SerializeField]
    private Animation _animation;
    [SerializeField]
    private ParticleSystem _unlockParticle;

    private bool _isLocked;
    private BossView _boss;
    private ParticleSystem[] _bossParticles;
    private CageBehaviour _cage;
    private bool _isForceUnlock;

    public int LevelNumber { get; private set; }
    public Animation Animation { get { return _animation; } }

    void InitMaterials()
    {

    }

    public void Init(int level, bool isLoadCage, bool isForceUnlock)
    {
        var unlockedLevels = MainModel.I.UnlockedLevels;
        // A level equal to UnlockedLevels counts as unlocked; only higher numbers are locked.
        var isLocked = level > unlockedLevels;

        _isForceUnlock = isForceUnlock;
        _isLocked = isLocked;

        InitMaterials();

        // Force unlock shows the lock and small number and hides the large number, even when the
        // level is not locked.
        if (isForceUnlock) {
            Debug.Log("isForceUnlock");
            _lockTransform.gameObject.SetActive(true);
            _levelNumber.enabled = false;
            _levelNumberSmall.gameObject.SetActive(true);
        } else {
            _lockTransform.gameObject.SetActive(_isLocked);
            _levelNumberSmall.gameObject.SetActive(_isLocked);
        }

        if (_isLocked) {
            _levelNumber.enabled = false;
        }

        LevelNumber = level;

        _levelNumber.text = level.ToString();
        _levelNumberSmall.text = level.ToString();

        // LoadBoss reads LevelNumber, so LevelNumber must be set before this call.
        LoadBoss();

        // Only levels strictly below the unlocked count get a cage, so the newest unlocked level
        // has none; LoadCage also returns early when no boss was loaded.
        if (level < unlockedLevels) {
            LoadCage(isLoadCage);
        }

        // The listener is added only when a boss exists, which is the same condition OnDestroy
        // checks before removing it.
        if (_boss != null)
            _scrollItem.EnableSignal.AddListener(OnEnableItem);

        UpdateMedals(LevelNumber);
    }

    private void LoadBoss()
    {
        // Only multiples of ten get a boss: level 30 loads resource "B3", while level 35 returns
        // without one.
        int i = LevelNumber % 10;
        if (i != 0)
            return;

        var prefabAddress = "B" + (LevelNumber / 10);
        var prefab = Resources.Load<BossView>(prefabAddress);

        var bossView = Instantiate<BossView>(prefab);

        bossView.SpawnOnScreen();

        SimpleUtils.SetLayerRecursively(bossView.gameObject, LayerMask.NameToLayer("UI"));
        // Parenting with worldPositionStays false makes the following local position, scale and
        // rotation relative to this item.
        bossView.transform.SetParent(transform, false);
        bossView.transform.localPosition = new Vector3(0, 230, -200);
        bossView.transform.localScale = new Vector3(20, 20, 20);
        bossView.View.localEulerAngles = new Vector3(-20, 20, 0);
        bossView.View.localPosition = new Vector3(0, 1, 0);

        _bossParticles = bossView.View.GetComponentsInChildren<ParticleSystem>();

        // Speeds and lifetimes are cut to a third, and local simulation makes the particles move
        // with the item.
        foreach (var item in _bossParticles)
        {
            item.startSpeed = item.startSpeed / 3f;
            item.simulationSpace = ParticleSystemSimulationSpace.Local;
            item.startLifetime = item.startLifetime / 3f;
            item.scalingMode = ParticleSystemScalingMode.Local;
        }

        _boss = bossView;
    }

    public void UpdateMedals(int level)
    {
        var levelDesc = LevelsConfig.GetLevelDesc(level);
        var bestTime = MainModel.I.GetLevelBestTime(level);

        // The loops assume the medal count is 0 to 3 and that _medals holds at least three
        // entries; a count of 2 turns on medals 0 and 1 and turns off medal 2.
        var medalCount = MainModel.I.GetMedalCount(bestTime, levelDesc.Time);

        for (int i = 0; i < medalCount; i++)
        {
            var medal = _medals[i];
            medal.gameObject.SetActive(true);
        }

        for (int i = medalCount; i < 3; i++)
        {
            var medal = _medals[i];
            medal.gameObject.SetActive(false);
        }
    }

    public void LoadCage(bool isUnlockedNow)
    {
        // Unity's object boolean check also treats a destroyed boss as missing.
        if (!_boss)
        {
            return;
        }

        var prefab = Resources.Load<CageBehaviour>("Cage");

        _cage = Instantiate<CageBehaviour>(prefab);
        // The cage is parented to the boss root but placed at the world position of the boss's
        // inner view.
        _cage.transform.SetParent(_boss.transform, false);
        _cage.transform.position = _boss.View.transform.position;
        SimpleUtils.SetLayerRecursively(_cage.gameObject, LayerMask.NameToLayer("UI"));
        _cage.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
        _cage.transform.localEulerAngles = new Vector3(-7.35f, 5.8f, 0);

        // The cage's Init animates only when isUnlockedNow is true; otherwise the cage keeps its
        // prefab pose.
        _cage.Init(isUnlockedNow);
    }

    private void OnEnableItem(bool enable)
    {
        _boss.gameObject.SetActive(enable);
        // A cage exists only for boss levels already passed, so it is checked separately from the
        // boss.
        if (_cage)
            _cage.gameObject.SetActive(enable);
    }

    public void Select(bool select) {

        // Items without a canvas group ignore selection entirely, including the boss pose.
        if(_canvasGroup == null) {
            return;
        }

        if (select)
        {
            if (_boss != null)
            {
                _boss.View.localEulerAngles = new Vector3(-20, 20, 0);
                _boss.transform.localPosition = new Vector3(0, 260, -200);
                _boss.transform.localScale = new Vector3(30, 30, 30);

                _boss.AnimateLaughter(999);
                // Clearing before changing the simulation space drops particles already emitted
                // rather than carrying them into the new space.
                foreach (var item in _bossParticles)
                {
                    item.Clear();
                    item.simulationSpace = ParticleSystemSimulationSpace.World;
                    item.scalingMode = ParticleSystemScalingMode.Local;
                    item.transform.localScale = new Vector3(.7f, .7f, .7f);
                }
            }
        }
        else
        {
            if (_boss != null)
            {
                // The unselected boss sits at height 210, lower than both its load height of 230
                // and its selected height of 260, and is turned the opposite way around its
                // vertical axis.
                _boss.transform.localPosition = new Vector3(0, 210, -200);
                _boss.transform.localScale = new Vector3(20, 20, 20);
                _boss.StopAnimation();
                _boss.View.localEulerAngles = new Vector3(-20, -20, 0);

                foreach (var item in _bossParticles)
                {
                    item.Clear();
                    item.simulationSpace = ParticleSystemSimulationSpace.Local;
                    item.scalingMode = ParticleSystemScalingMode.Local;
                    item.transform.localScale = new Vector3(.4f, .4f, .4f);
                }
            }
        }

        // Locked items scale the lock icon, while unlocked items resize the large number and move
        // and shrink the medals; both fade to 0.3 alpha when unselected.
        if (_isLocked)
        {
            if (select)
            {
                _canvasGroup.alpha = 1;
                _lockTransform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
                _levelNumberSmall.fontSize = 58;
            }
            else
            {
                _canvasGroup.alpha = .3f;
                _lockTransform.localScale = Vector3.one;
                _levelNumberSmall.fontSize = 30;
            }
        }
        else
        {
            if (select)
            {
                _canvasGroup.alpha = 1;
                _levelNumber.fontSize = 180;
                _levelNumberSmall.fontSize = 58;

                _medalsContainer.localPosition = new Vector2(0, -22);
                _medalsContainer.localScale = Vector3.one;
            }
            else
            {
                _canvasGroup.alpha = .3f;
                _levelNumber.fontSize = 133;
                _levelNumberSmall.fontSize = 30;

                _medalsContainer.localPosition = new Vector2(0, -2);
                _medalsContainer.localScale = new Vector3(.5f, .5f, .5f);
            }
        }
    }

    public void PlayUnlockParticle() {
        _unlockParticle.Play(true);
    }

    void OnDestroy()
    {
        if(_boss != null)
            _scrollItem.EnableSignal.RemoveListener(OnEnableItem);
    }
}
