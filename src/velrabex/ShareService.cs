using StandIn;
using UnityEngine;

namespace velrabex
{
    /// <summary>
    /// Sharing a win: StartLevel begins a level's take, Shot captures the record camera's view at
    /// the moment the last crystal is taken, and Share opens the share sheet with that shot.
    /// </summary>
    public class ShareService
    {
        [Inject(GameElement.RECORD_CAMERA)]
        public RecordCameraView RecordCameraView { get; private set; }

        private int _level;

        // Null until this level's shot is taken.
        private string _shotFileName;

        public void Init()
        {
            Debug.Log("ShareService available: " + ShareSheet.IsAvailable);
        }

        public void StartLevel(int level)
        {
            _level = level;
            _shotFileName = null;
        }

        public void Shot()
        {
            _shotFileName = "level_" + _level + ".png";
            ShareSheet.Capture(RecordCameraView.Camera, _shotFileName);
        }

        public void Share()
        {
            if (!ShareSheet.IsAvailable)
            {
                Debug.LogWarning("Sharing is not available");
                return;
            }
            ShareSheet.Share("Level " + _level, _shotFileName);
        }
    }
}
