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
        MapClear = 3,

        // The names 120/122 use for the same SCALE.SCALESTATUS values: synced or nothing pending (0;
        // the parsers move such scales to data to send when new data came), data to send (1), the
        // scale to clear and load whole (2), a new scale without maps (3); a new scale given its
        // maps, its data still to send (9).
        OK = None, New = None, NoStatus = 9,
        Done = HasData, Dirty = HasData,
        Error = ScaleClear, MasterListOnly = ScaleClear, ClearForced = ScaleClear, Supported = ScaleClear,
        NewScale = MapClear,
        // Scales taken off their department (their maps are deleted), imported ones, the ones
        // synced by hand only, the ones keeping their directories; Unknown is refused by the sync.
        Removed = 4, DeActivated = 5, ManualSync = 6, ScaleSyncDir = 7, Unknown = 8
    }
}
