namespace Constants {
    /// <summary>
    /// Values follow declaration order from 0, so adding or reordering members renumbers later
    /// ones.
    /// </summary>
    public enum TaskType {
        PlateCount,//盘子数量
        SavePetCount,//小动物数量
        BestScore,//最好成绩
        HeroCount,//英雄解锁数量
        UpArk//点击更换
    }
}
