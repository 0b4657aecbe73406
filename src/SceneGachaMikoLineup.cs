using UnityEngine;

/*
 * 巫女の選択ライン
 */
public class SceneGachaMikoLineup : MonoBehaviour {

    // 表示するID
    public UserPvpMediumData mediumData;

    // 選択中のID
    public int id;

    // Use this for initialization
    void Start () {
	
	}
	
    // Update is called once per frame
	void Update () {
	
	}
}
