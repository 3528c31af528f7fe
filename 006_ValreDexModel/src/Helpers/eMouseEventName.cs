/*
 * Eight mouse event names numbered 0 to 7, with PreviewMouseDown as the default value.
 */
namespace ValreDex.Model.Helpers
{
    public enum eMouseEventName
    {
        PreviewMouseDown = 0,
        PreviewMouseUp = 1,
        PreviewMouseLeftButtonDown = 2,
        PreviewMouseLeftButtonUp = 3,
        PreviewMouseRightButtonDown = 4,
        PreviewMouseRightButtonUp = 5,
        MouseEnter = 6,
        MouseLeave = 7,
    }
}
