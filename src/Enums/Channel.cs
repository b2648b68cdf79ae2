/*
 * Distribution channels, where None is 0 and so the default value.
 */
namespace Enums {
    public enum Channel {
        None,
        HuaWei  //华为
    }
}
