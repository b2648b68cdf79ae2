/*
 * Dialog identifiers numbered upward from 0 in declaration order, so DlgExit is the default value.
 */
namespace Enums {
    public enum DlgId {
        DlgExit = 0,//退出对话框
        DlgOpenDoor,
        DlgRelive,
        DlgSettlement,
        DlgDaily,
        DlgRank,
        DlgSet,
        DlgShop,
        DlgTask,
        DlgMake,
        DlgChest,
        DlgPause,
        DlgTaskTip,
        DlgTip,
        DlgCoin,
        DlgPetTip,
        DlgShowPet,
        DlgUnlockHero,
        DlgPass,
        DlgTicket,
        /// <summary>
        /// A member added before this one would change the numbers of all members after it.
        /// </summary>
        DlgUpSuccess,
    }
}
