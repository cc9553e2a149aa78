// Stands in for the platform's screen capture and share sheet. Nothing is drawn here, so a capture
// writes no image: both calls are only written to the log.
using UnityEngine;

namespace StandIn
{
    public static class ShareSheet
    {
        public static bool IsAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// Captures what the camera shows as an image named fileName.
        /// </summary>
        public static void Capture(Camera camera, string fileName)
        {
            Debug.Log("[ShareSheet] asked to capture camera " + (camera != null ? camera.name : "(none)") + " as " + fileName);
        }

        /// <summary>
        /// Opens the share sheet with a text and, if not null, a captured image.
        /// </summary>
        public static void Share(string text, string imageFileName)
        {
            Debug.Log("[ShareSheet] asked to share \"" + text + "\"" + (imageFileName != null ? " with " + imageFileName : " without an image"));
        }
    }
}
