using UnityEngine;

/// <summary>
/// Holds the shop data for a preset row; no display logic runs here.
/// </summary>
public class PresetBarData : ProjectBehaviour
{
    private ItemShopOneData oneData;
    
    public ItemShopOneData OneData {
        get {
            return oneData;
        }
        set {
            oneData = value;
        }
    }

    public override void Initialize()
    {
        
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
