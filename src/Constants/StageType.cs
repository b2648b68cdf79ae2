namespace Constants {
    /// <summary>
    /// Values follow declaration order (0, 1, 2), so reordering changes each stage's number.
    /// </summary>
    public enum StageType {
        StageSmall,//小关
        StageMiddle,//中关
        StageLarge//大关
    }
}
