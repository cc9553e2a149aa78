// Stands in for Prime31's P31Prefs (the iCloud key-value store, which keeps its values in the
// local prefs where iCloud is absent). Here those local prefs are PreviewLabs.PlayerPrefs, so
// removeAll() clears everything StorageService keeps; PreviewLabs.PlayerPrefs.Flush() then writes
// the empty table to the file.
using UnityEngine;

namespace Prime31
{
    public static class P31Prefs
    {
        public static void removeAll()
        {
            Debug.Log("[P31Prefs] asked to remove all values");
            PreviewLabs.PlayerPrefs.DeleteAll();
        }
    }
}
