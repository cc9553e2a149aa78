// Placeholder for the outside namespace DarkTonic.MasterAudio (Master Audio): the game only
// imports it (LevelController.cs) and uses nothing from it, so it holds one empty type.
namespace DarkTonic.MasterAudio
{
    public static class MasterAudioPlaceholder
    {
    }
}
