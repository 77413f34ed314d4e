namespace RBUtil
{
    /// <summary>
    /// 状态机的回调：状态每帧的更新、转换时与进入时的处理
    /// </summary>
    public delegate void SMDelegate();
}
