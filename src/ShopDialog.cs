/*
 * Holds ruby-count and price text arrays; OnBuyProduct ignores its index and only logs an error
 * requesting Unity IAP.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopDialog : MonoBehaviour
{
    public Text[] numRubyTexts;
    public Text[] priceTexts;
    protected void Start()
    {
        
    }
    
    public void OnBuyProduct(int index)
    {
        Debug.LogError("Please enable, import and install Unity IAP to use this function");
    }
}
