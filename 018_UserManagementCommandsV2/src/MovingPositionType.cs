/*
 * Gives the target position of a move as a signed value: Before is -1, Inner is 0 and After is 1.
 */
namespace UserManagementCommandsV2;

public enum MovingPositionType
{
    Before = -1,
    Inner = 0,
    After = 1
}
