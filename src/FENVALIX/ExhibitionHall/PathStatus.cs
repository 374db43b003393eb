namespace FENVALIX.ExhibitionHall {
    /// <summary>
    /// Play is 0, so a default-initialised path reads as playing.
    /// </summary>
    public enum PathStatus {
        Play = 0, //播放
        Stop = 1,  //停止
        Pause = 2  //暂停
    }
}
