namespace Model
{
    // GetVideoDetailResult.BodyBean.series_type: one video, or a series of episodes.
    public enum VrSeriesType
    {
        Single = 1,
        Series = 2
    }

    // GetVideoDetailResult.BodyBean.series_module: how a series shows its episodes.
    public enum VrSeriesModuleType
    {
        list = 1,
        grid = 2
    }
}
