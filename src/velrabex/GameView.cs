/*
 * The root game view: it loads level prefabs, relays Unity's update callbacks as signals and
 * highlights ground boxes on request. Start dispatches ChangeSkinSignal and subscribes to the
 * boss-spawn signal and the two highlight signals. OnDestroy removes those listeners and then
 * calls GameController.DeInit. The boss-spawn handler collects and sorts every GroundBoxView, and
 * both highlight handlers index that array, so OnSpawnBoss must run before any highlight request.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace velrabex
{
    /// <summary>
    /// Carries the column and row of the ground box to blink.
    /// </summary>
    public class HilightFastGroundSignal : Signal<int,int>
    {}    
    
    /// <summary>
    /// Carries whether to show or hide, and the element whose position selects the box.
    /// </summary>
    public class HilightLongGroundSignal : Signal<bool,IGameElement>
    {}
    
    public class GameView : View
    {
        #region Exposed fileds

        public GameObject GAME_FIELD;
        public GameObject UI_FIELD;

        public LevelColorsConfig Skins;
        public Image BackImage;

        public Transform EnemysContainer;
        public Transform PlayersContainer;
        public Transform LevelContainer;

        #endregion Exposed fileds

        #region Injects

        [Inject]
        public HilightFastGroundSignal HilightFastGroundSignal { get; private set; }
        
        [Inject]
        public HilightLongGroundSignal HilightLongGroundSignal { get; private set; }


        [Inject]
        public ChangeSkinSignal ChangeSkinSignal { get; private set; }


        [Inject]
        public BossSpawnSignal BossSpawnSignal { get; private set; }
        
        [Inject]
        public GameController GameController { get; private set; }

        #endregion Injects

        #region Fields

        /// <summary>
        /// Each Unity callback below dispatches its signal once per call, so listeners run on this
        /// view's Update, LateUpdate and FixedUpdate.
        /// </summary>
        public Signal UpdateSignal = new Signal();
        public Signal LateUpdateSignal = new Signal();
        public Signal FixedUpdateSignal = new Signal();

        /// <summary>
        /// Records which box each element lit, so a later hide finds that box through the element
        /// rather than through its current position.
        /// </summary>
        private Dictionary<IGameElement, GroundBoxView> _hilightedElements = new Dictionary<IGameElement, GroundBoxView>();

        public Transform CollisionPlane { get; private set; }

        #endregion Fields

        #region MonoBehaviour

        protected override void Awake()
        {
            base.Awake();
        }
        
        protected override void Start()
        {
            base.Start();
            ChangeSkinSignal.Dispatch();
                        
            BossSpawnSignal.AddListener(OnSpawnBoss);
            HilightFastGroundSignal.AddListener(OnFastHilightGround);
            HilightLongGroundSignal.AddListener(OnLongHilightGround);
        }

        protected override void OnDestroy()
        {
            BossSpawnSignal.RemoveListener(OnSpawnBoss);
            HilightFastGroundSignal.RemoveListener(OnFastHilightGround);
            HilightLongGroundSignal.RemoveListener(OnLongHilightGround);
            
            GameController.DeInit();
            
            base.OnDestroy();
        }
        
        #endregion MonoBehaviour
        private GroundBoxView[] _groundBoxes;

        private void OnSpawnBoss()
        {
            _groundBoxes = FindObjectsOfType<GroundBoxView>();
            // Sorting by z, then by x, gives rows in order, so with five boxes per row index
            // 5*row+column picks one box.
            _groundBoxes = _groundBoxes.OrderBy(p=>p.transform.localPosition.z).ThenBy(p=>p.transform.localPosition.x).ToArray();
        }

        public void LoadLevel(int level)
        {
            // Ten levels share one prefab: levels 1–10 load L1 and 11–20 load L2; e.g. level 23
            // gives 22/10+1 = 3. Integer division truncates, so level 0 gives 0+1 = 1.
            var prefabIndex = (level - 1) / 10 + 1;

            // Dispatched on every load as well as in Start.
            ChangeSkinSignal.Dispatch();

            Debug.Log("load level " + prefabIndex);

            // If no resource exists at levels/L<n>, the cast yields null and Instantiate throws.
            var prefab = (GameObject) Resources.Load("levels/L" + prefabIndex);

            var levelObject = Instantiate(prefab);
            // Looked up after the prefab is instantiated, so the new level's tagged object is
            // there to be found; BulletView reads this plane in its Start.
            CollisionPlane = GameObject.FindGameObjectWithTag("collision_plane").transform;
        
            // worldPositionStays false keeps the prefab's local transform relative to
            // LevelContainer.
            levelObject.transform.SetParent(LevelContainer, false);
        }
        
        public void UnloadLastLevel()
        {
            foreach (Transform child in LevelContainer)
            {
                // Unity defers Destroy to the end of the frame, so the old level objects still
                // exist for the rest of this frame.
                Destroy(child.gameObject);
            }
        }

        private void OnFastHilightGround(int x, int y)
        {
            // 5 - hardcoded. It number of groundBoxes on border
            int index = 5 * y + x;
            // x and y are used as 0-based column and row as given; e.g. x=2, y=3 gives 5*3+2 = 17.
            var groundBox = _groundBoxes[index];
            
            groundBox.ShowHilight();
        }
        
        private void OnLongHilightGround(bool show,IGameElement element)
        {
            if (show)
            {
                var elementPosition = element.GetPosition();
                 
                // 5 - hardcoded. It number of groundBoxes on border
                int index = 5 * (elementPosition.Y + 2) + (elementPosition.X + 2);
                // Element positions are centred, so adding 2 maps -2..2 to 0..4; position (0,0)
                // gives 5*2+2 = 12, the middle box.
                var groundBox = _groundBoxes[index];

                if (groundBox == null)
                {
                    Debug.LogWarning("ground == null");
                }
                
                // Dictionary.Add throws if the element is already recorded, so every show needs a
                // hide first; a null box is still recorded.
                _hilightedElements.Add(element,groundBox);
                
                // The box gets ShowLongHilight only when it exists and is not in a fast blink.
                if (groundBox != null && !groundBox.IsShowHilight())
                {
                    groundBox.ShowLongHilight(element);
                }
            }
            else
            {
                GroundBoxView groundBox = null;
                if (_hilightedElements.TryGetValue(element, out groundBox))
                {
                    // Only recorded elements are handled, so a hide without a matching show does
                    // nothing.
                    groundBox.HideLongHilight(element);
                    _hilightedElements.Remove(element);
                }
            }
        }

        private void Update()
        {
            UpdateSignal.Dispatch();
        }
        
        private void LateUpdate()
        {
            LateUpdateSignal.Dispatch();
        }

        private void FixedUpdate()
        {
            FixedUpdateSignal.Dispatch();
        }
    }
}
