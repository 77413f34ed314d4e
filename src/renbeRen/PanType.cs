namespace renbeRen
{
    /// <summary>
    /// 相机拖动的平面
    /// </summary>
    public enum PanType
    {
        XY,
        XZ
    }
}
