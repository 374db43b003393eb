namespace FENVALIX.ExhibitionHall {
    /// <summary>
    /// Image means the backend image is already cropped, so it must not be cropped again.
    /// </summary>
    public enum ImgBackType {
        Default = 0,//默认
        File = 1,//本地文件
        Image = 2,//后台图片,图片后台已经裁剪
    }
}
