/*
 * Lifecycle hooks an object pool calls on create, use and delete.
 */
namespace SeldeNex
{
    /// <summary>
    /// 对象池中的对象
    /// </summary>
    public interface IPool
    {
        void OnCreate(SimplePool poolMgr, PrefabPool prefabPool);

        void OnUse();

        void OnDelete();
    }
}
