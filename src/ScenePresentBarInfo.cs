using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen element for one gift entry; it only holds the data it is given and draws nothing itself.
/// </summary>
public class ScenePresentBarInfo : ProjectBehaviour{

	private UserPresentOneData data;
	
	
	public UserPresentOneData DATA {
		get{return data;}
		set{data = value;}
	}
	
    // override func
    // --------------------------------------------------
    public override void Initialize()
    {
    }
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
    /// データセット
    public void SetPresentData(UserPresentOneData presentData)
    {
        // Stores the same reference as the DATA setter; either route replaces the previous entry.
        data = presentData;
    }
}
