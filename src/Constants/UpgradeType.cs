namespace Constants {
    /// <summary>
    /// Implicit values 0 to 2 follow declaration order, so reordering renumbers them.
    /// </summary>
    public enum UpgradeType {
        UpgradeArk,//更换方舟
        UpgradeFarm,//升级农场
        UpgradePet,//获得动物
    }
}
