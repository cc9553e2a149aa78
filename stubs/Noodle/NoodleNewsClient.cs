// Replaces the publisher SDK's NoodleNewsClient, which shows the publisher's "more games" page.
// There is no such page here: the request is only written to the log.
using UnityEngine;

public static class NoodleNewsClient
{
    public static void ShowMoreGames()
    {
        Debug.Log("[NoodleNewsClient] asked to show the publisher's more games page");
    }
}
