/*
 * Declares five controller kinds; Animation is value zero, the default.
 */
namespace GameServer
{
    public enum DuelControllerType
    {
        Animation,
        Camera,
        Effect,
        Logic,
        UI
    }
}
