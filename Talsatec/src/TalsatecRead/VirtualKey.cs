/*
 * Windows virtual-key codes as the viewer reports them in its keyboard notifications.
 */
namespace Talsatec.TalsatecRead.Hooks
{
    public enum VirtualKey
    {
        TAB = 0x09,
        CLEAR = 0x0C,
        RETURN = 0x0D,
        MENU = 0x12,
        ESCAPE = 0x1B,
        LEFT = 0x25,
        RIGHT = 0x27,
        INSERT = 0x2D,
        NUM0 = 0x30,
        NUMPAD0 = 0x60,
        NUMPAD2 = 0x62,
        NUMPAD4 = 0x64,
        NUMPAD5 = 0x65,
        NUMPAD6 = 0x66,
        NUMPAD8 = 0x68,
        F1 = 0x70,
        F13 = 0x7C,
        F14 = 0x7D,
        F15 = 0x7E
    }
}
