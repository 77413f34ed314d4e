using UnityEngine;

/// <summary>
/// 控制器基类
/// </summary>
public class BaseController : MonoBehaviour
{
}
