// Stands in for the cloud save service behind the publisher's cloud-save helper. Nothing leaves
// this machine: the upload is only written to the log.
using UnityEngine;

namespace StandIn
{
    public static class CloudSave
    {
        public static void Upload()
        {
            Debug.Log("[CloudSave] asked to upload the saved game");
        }
    }
}
