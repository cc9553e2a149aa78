// Replaces the publisher SDK's NoodleCloudSave: Save() uploads the saved game through the cloud
// save stand-in (StandIn.CloudSave).
using StandIn;

public static class NoodleCloudSave
{
    public static void Save()
    {
        CloudSave.Upload();
    }
}
