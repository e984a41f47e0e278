/*
 * Declares controller event kinds, several as paired outcomes; Wait is the zero value, so an unset
 * field defaults to Wait.
 */
namespace GameServer
{
    public enum ControllerEventType
    {
        Wait,
        AnimationFinished,
        UserInputFinished,
        GameFinished,
        GameNotFinished,
        EnoughCard,
        NotEnoughCard,
        NotificationOver,
        ApplyingEffectFinished,
        None
    }
}
