/*
 * Sound identifiers numbered upward from 1 in declaration order, so inserting a member shifts
 * every later value.
 */
namespace Constants {
    public enum SoundId {
        /// <summary>
        /// Starting at 1 leaves 0 unused, so default(SoundId) names no sound.
        /// </summary>
        SoundMain = 1,
        SoundFalling,
        SoundBtn,
        SoundPlank0,
        SoundPlank1,
        SoundPlank2,
        SoundPlank3,
        SoundTimeBack,
        SoundUpPlate,
        SoundManDead,
        SoundUpFarm,
        SoundPetCoin,
        SoundOpenDoor,
        SoundChangeHero,
        SoundChest,
        SoundPetUp,
        SoundPlateSet,
        SoundSavePet,
        SoundUnLockMap,
        SoundBgOpenDoor,
        SoundTicketUp,
    }
}
