// Placeholder for the outside namespace Unluck: the game only imports it (B3View..B6View) and
// uses nothing from it, so it holds one empty type.
namespace Unluck
{
    public static class UnluckPlaceholder
    {
    }
}
