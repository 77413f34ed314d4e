/*
 * Holds a 2048 tile's grid position and value. UpgradeTile doubles the value and refreshes the
 * tile's label and material, and MoveTo slides the tile over 0.1 seconds while keeping its height.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 2048 的方块：所在格子、数值，合并时升级，移动到新格子
/// </summary>
public class TileBehavior : MonoBehaviour
{
    public int tileID;
    public int currentCol;
    public int currentRow;
    public int tileAmount;
    public bool hasMerged;

    void Start()
    {
        ShowAmount();
    }

    public void UpgradeTile()
    {
        tileAmount *= 2;
        ShowAmount();
    }

    public void MoveTo(float x, float z)
    {
        transform.DOMove(new Vector3(x, transform.position.y, z), 0.1f);
    }

    void ShowAmount()
    {
        GetComponentInChildren<TextMesh>().text = tileAmount.ToString();
        GetComponent<Renderer>().material = MaterialManager.Instance.GetMaterial(tileAmount);
    }
}
