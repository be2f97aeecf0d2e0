namespace QuaneRen.MP2003.ScaleManager.Globals
{
    /// <summary>
    /// Amount of data to reload: none, prices only, or everything.
    /// </summary>
    public enum ReloadType
    {
        None = 0, Price = 1, Full = 2,
        // The further names 120/122 use are the same SCALESDEPT.RELOADDATA values:
        // Nulling/rtDepsDelete - departments whose delete flag changed (their data is nulled),
        // OnDemand - reloaded only when asked (the form's "not selected" row).
        Nulling = 3, OnDemand = 4,
        Reload = Full, rtNone = None, rtDepsModify = Full, rtDepsDelete = Nulling
    }

    /// <summary>
    /// Selects which number is used: the goods code, the goods number, or automatic choice.
    /// </summary>
    public enum ForceNum { artCode = 1, artNum = 2, auto = 3, ArtAndETxt = artNum, WithQueryOnBarcodeIfNecessery = auto }

    /// <summary>
    /// Tells which side, back office or scale manager, sets up the keys.
    /// </summary>
    public enum KeysSetType { backOffice, scaleMgr, None }

    public struct ScaleSDept
    {
        public int sdeptID;
        public int sAreaID;
        public string sdeptName;
        public ForceNum artForceNum;
        public bool reloadData;
        public bool updateSNum;
        public KeysSetType keysSetType;
        public bool updateKeys;
        public bool delflag;
    }
}
