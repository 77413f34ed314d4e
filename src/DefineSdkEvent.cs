/// <summary>
/// Members take implicit values from 0 in declaration order, so add new events only at the end if
/// values are stored or sent.
/// </summary>
public enum DefineSdkEvent
{
    PassLevel_PopStar,//消除通关
    PassLevel_Jump,//跳一跳通关关卡
    PassLevel_Knife,//接苹果通关关卡
    PassLevel_BallWZ,//套圈圈无尽通关关卡
    PassLevel_BallSW,//套圈圈生死关通关关卡
    PassLevel_PuzzleNum,//数独通关关卡

    Begin_BallTYT,//套圈圈挑圆桶开始
    Begin_Tower,//方块堆叠开始
    Begin_Snake,//贪吃蛇开始
    Begin_PuzzleBall,//托球动物开始
    Ad_Star_Recovery,//消除体力恢复
    Ad_Star_JiaYou,//消除通关加油
    Ad_Star_GetLooseItem,//消除获得散落物品
    Ad_Knife_Recovery,//接苹果礼包
}
