/// <summary>
/// Stores 100 star type slots, each set to -1 when constructed.
/// </summary>
public class SaveStarScene
{
    public int[] ArrStarsType = new int[100];
    public SaveStarScene()
    {
        for(int i = 0,j = ArrStarsType.Length; i < j; i ++)
        {
            ArrStarsType[i] = -1;
        }
    }
   
}
