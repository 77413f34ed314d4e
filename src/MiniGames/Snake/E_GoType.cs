/*
 * Object kinds: snake, block, food, wall, or empty.
 */
namespace MiniGames.Snake
{
    public enum E_GoType
    {
        Snake,
        Block,
        Food,
        Wall,
        Empty
    }
}
