namespace QuaneRen.MP2003.ScaleManager.Globals
{
    /// <summary>
    /// Data state of a scale; the values are explicit and 0 is None.
    /// </summary>
    public enum ScaleStatus
    {
        None = 0,
        HasData = 1,
        ScaleClear = 2,
        MapClear = 3
    }
}
