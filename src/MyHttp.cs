using UnityEngine;

//http请求管理
public class MyHttp : MonoBehaviour
{
}
