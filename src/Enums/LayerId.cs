/*
 * Layer identifiers with explicit values from 0 to 5, so reordering the members keeps each number.
 */
namespace Enums {
    public enum LayerId {
        LayerSplash = 0,
        LayerGame = 1,
        LayerMain = 2,
        LayerSign = 3,
        LayerMap = 4,
        LayerHero = 5,
    }
}
