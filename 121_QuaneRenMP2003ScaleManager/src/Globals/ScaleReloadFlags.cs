namespace QuaneRen.MP2003.ScaleManager.Globals
{
    /// <summary>
    /// SCALESDEPT.RELOADDATA as the department settings write it: REOnly asks for the whole reload.
    /// </summary>
    public enum SDeptReloadType { None = (int)ReloadType.None, REOnly = (int)ReloadType.Reload }

    /// <summary>
    /// SCALESDEPT.RELOADDATA as the pump's post parser writes it: nothing, the prices of the area,
    /// the whole department, a department whose delete flag changed (or a new one).
    /// </summary>
    public enum IsNeedToReloadFlags { OK = (int)ReloadType.None, Common = (int)ReloadType.Price, Reload = (int)ReloadType.Reload, DelFlagModified = (int)ReloadType.Nulling }

    /// <summary>
    /// SCALESDEPT.RELOADDATA once the parser has loaded all of it.
    /// </summary>
    public enum DataLoadStatus { All_Info_Loaded = (int)ReloadType.None }

    /// <summary>
    /// Where a new department's numbering comes from: after the keys are loaded, the goods code.
    /// </summary>
    public enum KeysLoadSource { AfterLoadKeys = (int)ForceNum.artCode }

    /// <summary>
    /// SCALE.SCALESTATUS of a scale switched off with its area or department: its maps go.
    /// </summary>
    public enum ScaleState { ScaleOffline = (int)ScaleStatus.Removed }
}
